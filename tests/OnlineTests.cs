/*
 * Tests sign-in and online matches against a local game server that each test starts, driving the
 * program's screens through the Match helpers. SignIn restarts the server and rebuilds the scene,
 * so every test begins with it. Bob is a second Photon client whose Service is pumped through
 * Match.Watch while Match.Until waits. The first client to ask for a match hosts: StartOnlineMatch
 * lets the program ask first, while AsGuest lets Bob ask first and then plays the host's part by
 * sending code 2 events. Tests that sign in with a short match wait get no second player and play
 * the computer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Xunit;
using C = GCard.eCARD;
using R = GRole.eTYPE;

/// <summary>Sign-in and matches through the game server stand-in, started in the test.</summary>
public class OnlineTests : IDisposable
{
    /// <summary>
    /// Replaced on each SignIn and stopped by Dispose.
    /// </summary>
    GameServer server;

    /// <summary>Signs Alice in to a server stand-in that is started, or stopped at once when open
    /// is false.</summary>
    void SignIn(double matchWait, bool open = true)
    {
        // Stops a server left by an earlier SignIn in the same test, as when a test signs in
        // twice.
        server?.Stop();
        // Passes port 0 and reads the chosen port back from Port; matchWait is the seconds the
        // server waits for a second player.
        server = new GameServer(0, TimeSpan.FromSeconds(matchWait));
        // A stopped server makes the sign-in fail, which shows the disconnected notice.
        if (!open) server.Stop();
        GNetwork.ServerAddress = "127.0.0.1:" + server.Port;
        // Drops the previous peer and watch hook so nothing from an earlier sign-in or Bob is
        // reused.
        GNetPeer.Instance = null;
        Match.Watch = null;
        Scene.Build("Alice");
        // Clears the log so later checks only see output from this session.
        Engine.Printed.Clear();
        UnityEngine.Host.Frame(0.1f);
        Match.Tap("GGame/Lobby/Button_Login", "LoginGPGS");
        Assert.True(Match.Shown("GGame/Loading"));
        // Loading must appear on the tap and then close before the test goes on.
        Match.Until(() => !Match.Shown("GGame/Loading"), 300);
    }

    public void Dispose() { server?.Stop(); }

    /// <summary>The other player's network side: joins, asks for a match and keeps what reaches it.
    /// As the guest it picks the first roles offered, takes gold and ends its turns at once.</summary>
    class Bob : IPhotonPeerListener
    {
        public readonly PhotonPeer peer;
        public readonly List<EventData> events = new List<EventData>();
        /// <summary>
        /// Roles Bob picked this round, cleared on each NEW_ROUND; only their PLAY_ROLE_START gets
        /// an answer.
        /// </summary>
        readonly List<byte> roles = new List<byte>();
        readonly eGAME_TYPE type;
        /// <summary>
        /// Set once a match request is sent; AsGuest waits on it.
        /// </summary>
        public bool asked;

        public Bob(int port, eGAME_TYPE type = eGAME_TYPE.NORMAL)
        {
            this.type = type;
            // Photon delivers the callbacks below only while peer.Service is called, so the tests
            // pump it through Match.Watch.
            peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
            peer.Connect("127.0.0.1:" + port, "Game");
        }

        public void OnOperationResponse(OperationResponse r) { }

        public void OnStatusChanged(StatusCode s)
        {
            if (s != StatusCode.Connect) return;
            // Once connected, sends operation 255 with the nick under key 0, then asks for a
            // match; other status changes are ignored.
            peer.OpCustom(255, new Dictionary<byte, object> { { 0, "Bob" }, { 1, 0.04f } }, true);
            Ask(type);
        }

        public void Ask(eGAME_TYPE t)
        {
            peer.OpCustom((byte)eOPERATION_CODE.opETC, new Dictionary<byte, object> { { 0, eOP_ETC.MATCH }, { 1, (byte)t }, { 2, "Bob" } }, true);
            asked = true;
        }

        public void OnEvent(EventData e)
        {
            // Every event is kept, so tests can read both the program's commands (code 1) and the
            // game events.
            events.Add(e);
            var p = e.Parameters;
            // Only code 2 events are acted on; their first value is the event kind.
            if (e.Code != 2) return;
            switch ((eGAME_SERVER_EVT)(byte)p[0])
            {
                case eGAME_SERVER_EVT.NEW_ROUND:
                    roles.Clear();
                    // Picks only when the second value is 1, from the list in the third.
                    if ((byte)p[1] == 1) Pick((byte[])p[2]);
                    break;
                case eGAME_SERVER_EVT.ROLE_SELETED:
                    // Picks again only while more than one role is still offered.
                    if ((byte)p[2] == 1 && ((byte[])p[3]).Length > 1) Pick((byte[])p[3]);
                    break;
                case eGAME_SERVER_EVT.PLAY_ROLE_START:
                    if (!roles.Contains((byte)p[1])) break;
                    Send(1, (byte)eOP_GAME.SELECT_GET_GOLD, (byte)1);
                    Send(1, (byte)eOP_GAME.TURN_END, (byte)1);
                    break;
            }
        }

        void Pick(byte[] offered)
        {
            roles.Add(offered[0]);
            // With 7 or 2 roles offered only one is taken and 255 fills the second slot:
            // {0,1,2,3,4,5,7} sends 0 and 255, while six roles {0,1,2,4,5,7} send 0 and 1.
            bool single = offered.Length == 7 || offered.Length == 2;
            Send(1, (byte)eOP_GAME.SELECT_CHAR, (byte)1, offered[0], single ? (byte)255 : offered[1]);
        }

        /// <summary>Sends with code 1 (a command) or 2 (an event), the values from key 0 on.</summary>
        public void Send(byte code, params object[] values)
        {
            var p = new Dictionary<byte, object>();
            // Keys follow argument order: Send(1, SELECT_GET_GOLD, 1) gives {0: SELECT_GET_GOLD,
            // 1: 1}.
            for (int i = 0; i < values.Length; i++) p[(byte)i] = values[i];
            peer.OpCustom(code, p, true);
        }
    }

    /// <summary>
    /// The program asks first and becomes the host; Bob joins afterwards as the guest.
    /// </summary>
    Bob StartOnlineMatch()
    {
        SignIn(30);
        Match.Tap("GGame/Lobby/Button_Normal", "OnClick_Match", "1");
        Assert.True(Match.Shown("GGame/Lobby/Matching"));
        // Gives the program's request time to reach the server before Bob's.
        System.Threading.Thread.Sleep(300);
        var bob = new Bob(server.Port);
        Match.Watch = () => bob.peer.Service();
        // Four cards in the user's hand mark the starting deal as done.
        Match.Until(() => Match.Game != null && Match.User.m_Card.Count == 4, 300);
        return bob;
    }

    /// <summary>Bob asks first and hosts; the program asks second and gets the match as the guest.
    /// Bob's GAME_START seats Alice second.</summary>
    Bob AsGuest(eGAME_TYPE type, Bob bob = null)
    {
        if (bob == null)
        {
            bob = new Bob(server.Port, type);
            Match.Watch = () => bob.peer.Service();
            // A new Bob asks from OnStatusChanged, so the wait covers connecting and asking.
            Match.Until(() => bob.asked);
        }
        else bob.Ask(type);
        // Lets Bob's request reach the server first so that Bob hosts.
        System.Threading.Thread.Sleep(300);
        Match.Tap(type == eGAME_TYPE.EXPERT ? "GGame/Lobby/Button_Expert" : "GGame/Lobby/Button_Normal", "OnClick_Match", ((int)type).ToString());
        Match.Until(() => Match.Game != null, 300);
        // As host, Bob announces the game with both nicks and two four-card hands.
        bob.Send(2, (byte)eGAME_SERVER_EVT.GAME_START, "Bob", "Alice", new byte[] { 0, 1, 2, 3 }, new byte[] { 4, 5, 6, 7 });
        return bob;
    }

    [Fact]
    public void SignInJoinsTheGameServerOrSaysItIsDisconnected()
    {
        SignIn(5);
        Assert.True(GPGSMgr.Instance.bLogin);
        Assert.False(Match.Shown("GGame/Notice"));
        // A second sign-in against a stopped server must show the notice.
        SignIn(5, false);
        Assert.Equal("Disconnected from the game server", Match.Text("GGame/Notice/Text"));
    }

    [Fact]
    public void AsTheGuestTheProgramShowsTheHostsEventsAndSendsItsPicks()
    {
        SignIn(30);
        var bob = AsGuest(eGAME_TYPE.NORMAL);
        // Offers seven roles with 6 left out; the second value 1 makes it the program's pick.
        bob.Send(2, (byte)eGAME_SERVER_EVT.NEW_ROUND, (byte)1, new byte[] { 0, 1, 2, 3, 4, 5, 7 });
        Match.Until(() => Match.Shown("Game/SelectChar"), 300);
        // As the guest the program runs no local server.
        Assert.Null(GServer.Instance);
        Assert.Equal(("Alice", "Bob", 4), (Match.Text("Game/User/Nick"), Match.Text("Game/Opponent/Nick"), Match.User.m_Card.Count));
        Match.Tap("Game/SelectChar/Roles/Role3", "OnClick_Select");
        Match.Until(() => bob.events.Any(e => e.Code == 1), 300);
        // The tap on Role3 reaches Bob as SELECT_CHAR, 1, 3 and 255 for no second role.
        Assert.Equal(new object[] { (byte)eOP_GAME.SELECT_CHAR, (byte)1, (byte)3, (byte)255 }, bob.events.First(e => e.Code == 1).Parameters.Values);
        bob.Send(2, (byte)eGAME_SERVER_EVT.ROLE_SELETED, (byte)3, (byte)0, new byte[] { 0, 1, 2, 4, 5, 7 });
        Match.Until(() => Match.Shown("Game/Exp"), 300);
        // Role byte 3 is shown as R._4_KING.
        Assert.Equal("Role/" + R._4_KING, Scene.Find("Game/User/Role0").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void ALossLowersTheRatingButNotBelowZeroAndExpertCountsSixTimes()
    {
        SignIn(30);
        // Starts from 300 so that the loss can be checked against zero.
        GWin_Lobby.Instance.SetRP(300);
        var bob = AsGuest(eGAME_TYPE.NORMAL);
        // Result 0 is a loss for Alice, while 1 below is a win.
        bob.Send(2, (byte)eGAME_SERVER_EVT.GAME_END, (byte)0, (byte)255);
        Match.Until(() => Match.Shown("Game/Result") && !Match.Shown("GGame/Loading"), 300);
        Assert.Equal(("LOSE", "-300", "0"), (Match.Text("Game/Result/WinLose"), Match.Text("Game/Result/GetRP"), Match.Text("GGame/Lobby/RP")));
        // Exit works only once the button is interactable.
        Match.Until(() => Scene.Find("Game/Result/Button_Exit").GetComponent<UnityEngine.UI.Button>().interactable);
        Match.Tap("Game/Result/Button_Exit", "OnClick_GameEnd");

        // Reuses the same Bob, which asks again, for an expert match.
        AsGuest(eGAME_TYPE.EXPERT, bob);
        bob.Send(2, (byte)eGAME_SERVER_EVT.GAME_END, (byte)1, (byte)255);
        Match.Until(() => Match.Shown("Game/Result") && !Match.Shown("GGame/Loading"), 300);
        Assert.Equal(("WIN", "+2100"), (Match.Text("Game/Result/WinLose"), Match.Text("Game/Result/GetRP")));
    }

    [Fact]
    public void AnOnlineMatchRunsOnTheHostAndReachesTheGuest()
    {
        var bob = StartOnlineMatch();
        // No computer player exists in a match between two clients.
        Assert.Null(GAI.Instance);
        Assert.False(Match.Shown("Game/Button_Rule"));
        Assert.Equal(("Alice", "Bob"), (Match.Text("Game/User/Nick"), Match.Text("Game/Opponent/Nick")));
        Match.Until(() => Match.Game.pOpponent.m_Role.Count == 2 || Match.Shown("Game/SelectChar"), 300);
        Match.Give(Match.User, 9, new[] { C.PALACE }, C.SHRINE, C.CHURCH, C.MONASTERY, C.BAR, C.MARKET, C.WHARF, C.HARBOR);
        Match.PlayToEnd();
        Assert.Equal("WIN", Match.Text("Game/Result/WinLose"));
        Assert.Equal(2, Match.Game.pOpponent.m_Role.Count);
        Match.Until(() => !Match.Shown("GGame/Loading"), 300);
        Assert.True(GWin_Lobby.Instance.m_RP > 0);
        Assert.Equal("+" + GWin_Lobby.Instance.m_RP, Match.Text("Game/Result/GetRP"));
        // Deferred query: each Until poll sees the events received by then.
        var codes = bob.events.Select(e => (eGAME_SERVER_EVT)(byte)e.Parameters[0]);
        Match.Until(() => codes.Last() == eGAME_SERVER_EVT.GAME_END, 300);
        Assert.Equal(eGAME_SERVER_EVT.GAME_START, codes.First());
        Assert.Contains(eGAME_SERVER_EVT.BUILD, codes);
        // After an online match no interstitial ad is printed.
        UnityEngine.Host.Frame(1.5f);
        Assert.DoesNotContain("Ad: interstitial shown", Engine.Printed);
    }

    [Fact]
    public void WhenTheGuestDropsTheHostWins()
    {
        var bob = StartOnlineMatch();
        // Bob's leaving ends the match on the host with a win.
        bob.peer.Disconnect();
        Match.Until(() => Match.Shown("Game/Result"), 300);
        Assert.Equal(("WIN", "Disconnect", "+700"), (Match.Text("Game/Result/WinLose"), Match.Text("Game/Result/Opponent/Score"), Match.Text("Game/Result/GetRP")));
        Assert.Equal(700, GWin_Lobby.Instance.m_RP);
    }

    [Fact]
    public void TheRankedComputerPutsAsideTheOpponentsBestIncomeRole()
    {
        // With a 0.1 second wait no second player comes and the program plays the computer; the
        // fixed seed makes the deal repeatable.
        SignIn(0.1);
        UnityEngine.Random.InitState(1);
        Match.Tap("GGame/Lobby/Button_Normal", "OnClick_Match", "1");
        Match.Until(() => Match.Game != null && Match.User.m_Card.Count == 4, 300);
        Match.Give(Match.User, 2, new C[0], C.MARKET, C.WHARF, C.HARBOR);
        Match.Give(Match.Game.pOpponent, 2, new C[0], C.PALACE, C.PENTHOUSE, C.COUNTRY_HOUSE);
        Match.PlayUntil(() => Match.Game.round == 2);
        // By round 2 the selector holds 7 roles with the merchant set aside.
        Assert.Equal(7, GServer.Instance.m_RoleSelector.list.Count);
        Assert.DoesNotContain((byte)R._6_MERCHANT, GServer.Instance.m_RoleSelector.list);
    }

    [Fact]
    public void OutsidePracticeIncomeTheMagicianTheTurnAndTheGravesRunOutByThemselves()
    {
        SignIn(0.1);
        UnityEngine.Random.InitState(3);
        Match.Tap("GGame/Lobby/Button_Normal", "OnClick_Match", "1");
        // With seed 3 this reaches Alice's income as the magician.
        Match.UntilIncome(R._3_MAGICIAN);
        int gold = Match.User.gold;
        Match.Until(() => Match.Shown("Game/window_ChangeCard"));
        // Income adds 2 gold before the card exchange window opens.
        Assert.Equal((gold + 2).ToString(), Match.Text("Game/User/Gold"));
        Match.Until(() => !Match.Shown("Game/window_ChangeCard"));
        Assert.Equal(R._3_MAGICIAN, GOrder.Instance.currentRole);
        // The turn passes without any tap.
        Match.Until(() => GOrder.Instance.currentRole != R._3_MAGICIAN);

        Match.UntilIncome(R._8_WARLORD);
        // Alice holds GRAVES and MARKET, so destroying her own building brings up the graves
        // choice, which must close by itself.
        Match.Give(Match.User, 3, new C[0], C.GRAVES, C.MARKET);
        Match.Tap("Game/SelectGet/Choice/Button_Gold", "OnClick_GoldOrCard", "true");
        Match.Until(() => Match.Shown("Game/window_Destroy"));
        Match.Tap("Game/window_Destroy/Mine/Building1", "OnClick_Building");
        Match.Until(() => Match.Shown("Game/Graves/Panel/Buttons"));
        Match.Until(() => !Match.Shown("Game/Graves/Panel"));
        UnityEngine.Host.Frame(0.1f);
        Assert.Empty(Match.User.m_Card);
        // Alice's hand and the server's copy of player 0 both end empty.
        Assert.Empty(GServer.Instance.m_Players[0].m_Card);
    }

    [Fact]
    public void AloneTheRankedMatchIsAgainstTheComputerWithTimeLimits()
    {
        SignIn(0.5);
        Match.Tap("GGame/Lobby/Button_Normal", "OnClick_Match", "1");
        Match.Until(() => Match.Game != null && Match.User.m_Card.Count == 4, 300);
        Assert.Equal((eGAME_TYPE.NORMAL_AI, GAI.eTYPE.NORMAL), (Match.Game.gameType, GAI.Instance.m_Type));
        Match.Until(() => Match.Shown("Game/SelectChar"));
        bool bar = false;
        // Records whether the time bar ever showed while the picking screen was up.
        Match.Watch = () => bar |= Match.Shown("Game/TimeLimit/TimeBar");
        Match.Until(() => Match.User.m_Role.Count == 1 && !Match.Shown("Game/SelectChar"), 300);
        Assert.True(bar);

        Match.Give(Match.Game.pOpponent, 0, new C[0], C.CATHEDRAL, C.CITY_HALL, C.FORTRESS, C.PALACE, C.LIBRARY, C.UNIVERSITY, C.MOVING_FORTRESS, C.SCHOOLOFMECHANIC);
        bool reported = false;
        // Records that the result was shown while loading, then waits for loading to close.
        Match.Watch = () => reported |= Match.Shown("Game/Result") && Match.Shown("GGame/Loading");
        Match.PlayToEnd();
        Match.Until(() => reported && !Match.Shown("GGame/Loading"), 300);
        Assert.Equal("LOSE", Match.Text("Game/Result/WinLose"));
    }
}
