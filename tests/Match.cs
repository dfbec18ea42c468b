using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A match in the example's scene, played by taps as a player would.</summary>
public static class Match
{
    public static GCitadel Game { get { return GCitadel.Instance; } }
    public static GPlayer User { get { return GCitadel.Instance.pUser; } }

    /// <summary>Game time that PlayUntil or PlayToEnd may take before the test fails.</summary>
    const float MATCH_TIME = 1500;

    /// <summary>Called on every frame that Until runs.</summary>
    public static Action Watch;

    public static void Start(int level, int seed)
    {
        Watch = null;
        GNetPeer.Instance = null;
        UnityEngine.Random.InitState(seed);
        Scene.Build("Alice");
        Engine.Printed.Clear();
        Scene.Tap("GGame/Lobby/Button_AI" + level, "OnClick_AI", level.ToString());
    }

    public static bool Shown(string path)
    {
        var go = Scene.Find(path);
        return go != null && go.activeInHierarchy;
    }

    public static string Text(string path) { return Scene.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

    /// <summary>Runs frames until cond holds; fails after max seconds of game time.</summary>
    public static void Until(Func<bool> cond, float max = 120)
    {
        for (float t = 0; !cond(); t += 0.1f)
        {
            Watch?.Invoke();
            if (GNetPeer.Instance != null) System.Threading.Thread.Sleep(1);
            Assert.True(t < max, "timed out\n" + Scene.Screen() + string.Join("\n", Engine.Printed.TakeLast(30)));
            Host.Frame(0.1f);
        }
        var error = Engine.Printed.FirstOrDefault(l => l.StartsWith("Exception"));
        Assert.True(error == null, error);
    }

    /// <summary>Runs frames until the user has something to do, and says what.</summary>
    public static string Next()
    {
        string what = null;
        Until(() => (what = Waiting()) != null, 300);
        return what;
    }

    static string Waiting()
    {
        if (Shown("Game/Result/Button_Exit")) return "result";
        if (Shown("Game/SelectChar")) return "role";
        if (Shown("Game/SelectGet/Choice")) return "income";
        if (Shown("Game/window_ChangeCard")) return "change";
        if (Shown("Game/window_Destroy")) return "destroy";
        if (Shown("Game/Graves/Panel/Buttons")) return "graves";
        if (Shown("Game/Button_TurnEnd") && !Shown("Game/SelectGet") && incomeTaken == (Game.round, GOrder.Instance.currentRole)) return "turn";
        return null;
    }

    static (int, GRole.eTYPE) incomeTaken;

    public static void Tap(string path, string method, string arg = null)
    {
        if (path.StartsWith("Game/SelectGet")) incomeTaken = (Game.round, GOrder.Instance.currentRole);
        Scene.Tap(path, method, arg);
        Host.Frame(0.1f);
    }

    /// <summary>Taps the role wanted if the picker offers it, else the first one offered; a role
    /// put aside is never the one wanted.</summary>
    public static void PickRole(GRole.eTYPE wanted = GRole.eTYPE.NONE)
    {
        var offered = Enumerable.Range(0, 8).Where(i => Scene.Find("Game/SelectChar/Roles/Role" + i).GetComponent<UnityEngine.UI.Image>().color == Color.white).ToList();
        bool drop = Text("Game/SelectChar/Exp") == GLangauge.TEXT(GLangauge.eCODE.SELECT_DROP);
        int pick = !drop && offered.Contains((int)wanted) ? (int)wanted : offered.First(i => i != (int)wanted);
        Tap("Game/SelectChar/Roles/Role" + pick, "OnClick_Select");
    }

    /// <summary>Plays plain turns, wanting the role, until done holds.</summary>
    public static void PlayUntil(Func<bool> done, GRole.eTYPE wanted = GRole.eTYPE.NONE)
    {
        float end = Time.time + MATCH_TIME;
        while (true)
        {
            Assert.True(Time.time < end, "no end in sight\n" + Scene.Screen());
            string what = null;
            Until(() => done() || (what = Waiting()) != null, 300);
            if (done()) return;
            switch (what)
            {
                case "role": PickRole(wanted); break;
                case "income": Tap("Game/SelectGet/Choice/Button_Gold", "OnClick_GoldOrCard", "true"); break;
                case "turn": Tap("Game/Button_TurnEnd", "OnClick_TurnEnd"); break;
                case "result": Assert.Fail("the match ended"); break;
                default: Cancel(); break;
            }
        }
    }

    /// <summary>Plays until the user's income choice opens for the role (any role for NONE).</summary>
    public static void UntilIncome(GRole.eTYPE role = GRole.eTYPE.NONE)
    {
        PlayUntil(() => Shown("Game/SelectGet/Choice") && (role == GRole.eTYPE.NONE || GOrder.Instance.currentRole == role), role);
    }

    /// <summary>Plays until the user's turn as the role, after taking 2 gold.</summary>
    public static void UntilUserPlays(GRole.eTYPE role)
    {
        UntilIncome(role);
        Tap("Game/SelectGet/Choice/Button_Gold", "OnClick_GoldOrCard", "true");
        Host.Frame(0.6f);
    }

    static void Cancel()
    {
        foreach (var (path, method) in new[] { ("Game/window_ChangeCard/Button_Cancel", "OnClick_Cancle"), ("Game/window_Destroy/Button_Cancel", "OnClick_Cancel"), ("Game/Graves/Panel/Buttons/Button_No", "OnClick_No") })
            if (Shown(path)) Tap(path, method);
    }

    /// <summary>Sets what the user holds, on the server and on the screen alike.</summary>
    public static void Give(GPlayer p, int gold, GCard.eCARD[] hand, params GCard.eCARD[] built)
    {
        var sp = GServer.Instance.m_Players[p.actorNr];
        sp.gold = gold;
        sp.m_Card.Clear();
        sp.m_Card.AddRange(hand.Select(c => (byte)c));
        sp.m_Build.Clear();
        sp.m_Build.AddRange(built.Select(c => (byte)c));
        p.m_Build.Clear();
        p.m_Build.AddRange(built.Select(c => (byte)c));
        p.UpdateBuilding();
        p.SetCard(hand.Select(c => (byte)c).ToArray());
        p.SetGold(gold);
    }

    /// <summary>Plays the user's side with plain choices until the result shows.</summary>
    public static void PlayToEnd()
    {
        float end = Time.time + MATCH_TIME;
        while (true)
        {
            Assert.True(Time.time < end, "no end in sight\n" + Scene.Screen());
            switch (Next())
            {
                case "result": return;
                case "role": PickRole(); break;
                case "income": Tap("Game/SelectGet/Choice/Button_Gold", "OnClick_GoldOrCard", "true"); break;
                case "turn":
                    int card = User.m_Card.FindIndex(c => !User.m_Build.Contains((byte)c) && GCard.BUY_VALUE(c) <= User.gold);
                    if (card >= 0 && GMyCard.Instance.buildCount == 0 && User.m_Build.Count < 8)
                    {
                        Tap("Game/MyCard/Cards/Card" + card, "OnClick_Card");
                        if (Shown("Game/MyCard/Special/Button_Build")) Tap("Game/MyCard/Special/Button_Build", "OnClick_BuildSpecial");
                        else if (Shown("Game/MyCard/Special")) Tap("Game/MyCard/Special/Button_Cancel", "OnClick_Cancel");
                    }
                    Tap("Game/Button_TurnEnd", "OnClick_TurnEnd");
                    break;
                default: Cancel(); break;
            }
        }
    }
}
