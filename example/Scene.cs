/*
 * Builds the app's object tree by hand, as a loaded scene would, and gives the host a text
 * interface to it. Build makes the GGame root with its managers, lobby, rule window, loading label
 * and notice. It then builds the match view once as a prefab, stored in GResource.rescGame. The
 * helpers Obj, Label, Localised and Img create named, parented objects, and those names form the
 * paths that Find, Tap and Screen use: Find walks them, Tap calls a public method by reflection,
 * and Screen prints every visible text and sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the engine does when the app's scene loads: the objects, components and inspector values of
/// the scene and its prefabs. Taps, paths and the printed screen are the host's part.
/// </summary>
public static class Scene
{
    public static void Build(string playerName)
    {
        Host.Clear();
        // The same name becomes the lobby's m_strNickName, which OnClick_Match sends to the server
        // and OnMatch compares with the host's name, so two clients need different names.
        PlayGamesPlatform.PlayerName = playerName;
        Host.BeginScene();

        var root = new GameObject("GGame");
        var game = root.AddComponent<GGame>();
        var resource = root.AddComponent<GResource>();
        root.AddComponent<GPGSMgr>();
        root.AddComponent<GADmob>();
        root.AddComponent<GSound>();
        for (int i = 0; i < 5; i++) Obj("soundFx" + i, root.transform).AddComponent<AudioSource>();

        // The lobby's button labels carry no handler of their own; Tap reaches GWin_Lobby by
        // walking up the parents, so "GGame/Lobby/Button_AI1 OnClick_AI 1" starts a NORMAL
        // practice.
        var lobby = Obj("Lobby", root.transform).AddComponent<GWin_Lobby>();
        lobby.m_strNickName = playerName;
        Label("Nick", lobby.transform, playerName);
        lobby.ui_RP = Label("RP", lobby.transform, "0");
        Label("Button_AI0", lobby.transform, "Practice: Basic");
        Label("Button_AI1", lobby.transform, "Practice: Normal");
        Label("Button_AI2", lobby.transform, "Practice: Expert");
        Label("Button_Login", lobby.transform, "Sign in");
        Label("Button_Normal", lobby.transform, "Match: Normal");
        Label("Button_Expert", lobby.transform, "Match: Expert");
        lobby.ui_Matching = Label("Matching", lobby.transform, "Matching...").gameObject;
        lobby.ui_Matching.SetActive(false);

        // window_Rule starts inactive, so Screen skips it and Tap refuses it until something
        // activates it.
        var rule = Localised("window_Rule", root.transform, "Each round both players pick two roles; the roles play in order: " +
            "take 2 gold or a card, use the role, build. Eight buildings end the game after the round; the higher score wins.",
            "毎ラウンド、両プレイヤーが役職を2つずつ選びます。役職は順番に行動します：2ゴールドかカード1枚を取り、役職の能力を使い、" +
            "建物を建てます。建物が8つになるとそのラウンドの後にゲームが終わり、得点の高い方が勝ちます。",
            "매 라운드 두 플레이어가 캐릭터를 두 개씩 고릅니다. 캐릭터는 순서대로 진행합니다: 2골드나 카드 한 장을 받고, 캐릭터의 능력을 쓰고, " +
            "건물을 짓습니다. 건물이 8개가 되면 그 라운드가 끝난 뒤 게임이 끝나고, 점수가 높은 쪽이 이깁니다.");
        rule.gameObject.SetActive(false);
        game.ui_Loading = Label("Loading", root.transform, "Loading...").gameObject;
        game.ui_Loading.SetActive(false);
        game.ui_Notice = Notice("Notice", root.transform);

        resource.spCardBack = Resources.Load<Sprite>("CardBack");
        resource.spCardIcon = Resources.Load<Sprite>("CardIcon");
        resource.spRedFrame = Resources.Load<Sprite>("RedFrame");
        resource.spGreenFrame = Resources.Load<Sprite>("GreenFrame");
        // Eight sprites indexed by GRole.eTYPE value: index 0 loads "Role/_1_ASSASSIN" and index 7
        // loads "Role/_8_WARLORD"; NONE gets none.
        resource.m_Role = Enumerable.Range(0, 8).Select(i => Resources.Load<Sprite>("Role/" + (GRole.eTYPE)i)).ToArray();
        // This comes last because GameView reads m_Role and spCardBack, which must already be
        // loaded.
        resource.rescGame = GameView(resource);

        Host.EndScene();
    }

    /// <summary>
    /// Builds the match screen under one root named Game, with GCitadel and GOrder on it, plus
    /// effect prefabs, role row, player panels, hand, timer and choice windows; the windows built
    /// with active false stay hidden.
    /// </summary>
    static GameObject GameView(GResource resource)
    {
        var view = Host.Prefab(new GameObject("Game"));
        var citadel = view.AddComponent<GCitadel>();
        var order = view.AddComponent<GOrder>();

        citadel.rescBuildEffect = Effect("BuildEffect", "Image");
        citadel.rescRoundStart = Effect("RoundStart", "Banner");
        // Effect made Banner as RoundStart's first child, so the blank Text added here sits at
        // RoundStart/Banner/Text.
        Label("Text", ((GameObject)citadel.rescRoundStart).transform.GetChild(0), "");
        citadel.rescRoleStart = Effect("RoleStart", "Role", "Icon", "Count:");
        citadel.rescThief = Effect("ThiefEffect", "Image", "Stole:You stole the gold", "Robbed:Your gold was stolen");
        citadel.rescDestroy = Effect("DestroyEffect", "Image");
        citadel.rescEmoticon = Effect("EmoticonEffect", "Image");
        citadel.rescResult = Result();
        order.effectKill = Effect("KillEffect", "Image", "Role");
        order.effectSteal = Effect("StealEffect", "Image", "Role");

        var roles = Obj("Roles", view.transform);
        // Role i sits at x = -350 + 100i, y 150: Role0 at -350, Role7 at 350.
        for (int i = 0; i < 8; i++)
            Img("Role" + i, roles.transform, resource.m_Role[i]).transform.localPosition = new Vector3(-350 + 100 * i, 150, 0);
        order.ui_Root = roles.transform;
        order.ui_Cursor = Img("Cursor", view.transform, Resources.Load<Sprite>("Cursor")).transform;
        order.ui_Killed = Img("Killed", view.transform, Resources.Load<Sprite>("Killed")).gameObject;
        order.ui_Stealed = Img("Stealed", view.transform, Resources.Load<Sprite>("Stealed")).gameObject;
        order.ui_TurnEnd = Localised("Button_TurnEnd", view.transform, "Turn End", "ターン終了", "턴 종료").gameObject;
        order.ui_TurnEnd.SetActive(false);
        order.ui_CurrentRole = Img("CurrentRole", view.transform, Resources.Load<Sprite>("CurrentRole")).transform;
        // ui_Crown holds the SM_ScaleAni added to the Crown image, not the image itself.
        order.ui_Crown = Img("Crown", view.transform, Resources.Load<Sprite>("Crown")).gameObject.AddComponent<SM_ScaleAni>();
        Localised("Button_Rule", view.transform, "Rule", "ルール", "규칙");
        var emoticons = Obj("Emoticons", view.transform);
        for (int i = 0; i < 6; i++) Img("Emoticon" + i, emoticons.transform, Resources.Load<Sprite>("Emoticon/" + i));

        // Only the opponent's panel gets face-down cards; the user's hand is MyCard below.
        citadel.pUser = Player("User", view.transform, resource, false);
        citadel.pOpponent = Player("Opponent", view.transform, resource, true);
        citadel.ui_Exp = Label("Exp", view.transform, "Opponent is choosing...").gameObject;
        citadel.ui_Exp.SetActive(false);

        var myCard = Obj("MyCard", view.transform).AddComponent<GMyCard>();
        myCard.ui_CardRoot = Obj("Cards", myCard.transform).transform;
        for (int i = 0; i < 8; i++)
            Img("Available", Img("Card" + i, myCard.ui_CardRoot, null).transform, Resources.Load<Sprite>("Available"));
        // Special starts inactive, and so do its Build, Use and Cancel labels with it.
        myCard.ui_Special = Obj("Special", myCard.transform, false);
        myCard.ui_SpecialImg = Img("Card", myCard.ui_Special.transform, null);
        myCard.ui_SpecialText = Label("Text", myCard.ui_Special.transform, "");
        myCard.ui_BtnBuild = Label("Button_Build", myCard.ui_Special.transform, "Build").gameObject;
        myCard.ui_BtnUse = Label("Button_Use", myCard.ui_Special.transform, "Use").gameObject;
        Label("Button_Cancel", myCard.ui_Special.transform, "Cancel");

        var timeLimit = Obj("TimeLimit", view.transform).AddComponent<GTimeLimit>();
        var bar = Img("TimeBar", timeLimit.transform, Resources.Load<Sprite>("TimeBar"));
        // Fill has no Image or Text, so the timer's progress never appears in the printed screen.
        timeLimit.ui_TimeBar = Obj("Fill", bar.transform).AddComponent<UIProgressBar>();

        var selectChar = Obj("SelectChar", view.transform, false).AddComponent<GSelectChar>();
        selectChar.ui_RoleRoot = Obj("Roles", selectChar.transform).transform;
        for (int i = 0; i < 8; i++) Img("Role" + i, selectChar.ui_RoleRoot, resource.m_Role[i]);
        selectChar.ui_Exp = Label("Exp", selectChar.transform, "");
        citadel.ui_SelectRole = selectChar;

        var selectGet = Obj("SelectGet", view.transform, false).AddComponent<GSelectGet>();
        selectGet.ui_SelectGet = Obj("Choice", selectGet.transform);
        Localised("Button_Gold", selectGet.ui_SelectGet.transform, "2 Gold", "2ゴールド", "2골드");
        Localised("Button_Card", selectGet.ui_SelectGet.transform, "Card", "カード", "카드");
        selectGet.ui_card = new Image[3];
        for (int i = 0; i < 3; i++)
            Img("Check", (selectGet.ui_card[i] = Img("Card" + i, selectGet.transform, null)).transform, Resources.Load<Sprite>("Check"));
        selectGet.ui_Guage = Obj("Guage", selectGet.transform).AddComponent<UIProgressBar>();
        selectGet.ui_Observatory = Label("Button_Observatory", selectGet.transform, "Observatory").gameObject;
        selectGet.ui_Library = Label("Button_Library", selectGet.transform, "Library").gameObject;
        citadel.ui_SelectGet = selectGet;

        var graves = Obj("Graves", view.transform).AddComponent<GGraves>();
        // Panel holds the whole prompt and starts inactive, while Graves itself stays active.
        var panel = Obj("Panel", graves.transform, false);
        Label("Text", panel.transform, "Take the destroyed building back for 1 gold?");
        graves.ui_card = Img("Card", panel.transform, null);
        graves.ui_ButtonRoot = Obj("Buttons", panel.transform);
        Label("Button_Yes", graves.ui_ButtonRoot.transform, "Yes");
        Label("Button_No", graves.ui_ButtonRoot.transform, "No");

        var change = Obj("window_ChangeCard", view.transform, false).AddComponent<GSelectChange>();
        Label("Button_Opponent", change.transform, "Swap with the opponent");
        Label("Button_Deck", change.transform, "Swap with the deck");
        Label("Button_Cancel", change.transform, "Cancel");

        var destroy = Obj("window_Destroy", view.transform, false).AddComponent<GDestroyBuilding>();
        Label("Title", destroy.transform, "Destroy a building");
        destroy.ui_OppoentBuilding = Obj("Opponent", destroy.transform).transform;
        destroy.ui_MyBuilding = Obj("Mine", destroy.transform).transform;
        // Both rows get Building0 to Building6, with the same names under different parents.
        for (int i = 0; i < 7; i++)
        {
            Img("Building" + i, destroy.ui_OppoentBuilding, null);
            Img("Building" + i, destroy.ui_MyBuilding, null);
        }
        Label("Button_Cancel", destroy.transform, "Cancel");

        citadel.ui_Warning = Notice("Warning", view.transform);
        return view;
    }

    /// <summary>
    /// One player panel: nick, gold with a pulse animator, eight empty Build slots that pulse as a
    /// group, and two role images that start as the card back.
    /// </summary>
    static GPlayer Player(string name, Transform parent, GResource resource, bool opponent)
    {
        var p = Obj(name, parent).AddComponent<GPlayer>();
        p.ui_Nick = Label("Nick", p.transform, "");
        p.ui_Gold = Label("Gold", p.transform, "0");
        p.ui_Gold.gameObject.AddComponent<SM_ScaleAni>();
        p.ui_Build = Obj("Build", p.transform).transform;
        p.ui_Build.gameObject.AddComponent<SM_ScaleAni>();
        for (int i = 0; i < 8; i++) Img("Build" + i, p.ui_Build, null);
        p.ui_role = new[] { Img("Role0", p.transform, resource.spCardBack), Img("Role1", p.transform, resource.spCardBack) };
        if (opponent)
        {
            p.ui_Card = Obj("Cards", p.transform).transform;
            for (int i = 0; i < 8; i++) Img("Card" + i, p.ui_Card, resource.spCardBack);
        }
        return p;
    }

    static GameObject Effect(string name, params string[] children)
    {
        var e = Host.Prefab(new GameObject(name));
        // Every effect prefab carries GDestroySelf with a 2-second delay.
        e.AddComponent<GDestroySelf>().delay = 2f;
        foreach (var c in children)
        {
            // A spec with exactly one colon becomes a label: "Stole:You stole the gold" gives a
            // Stole label, and "Count:" gives Count with empty text. Any other spec, one with two
            // colons included, becomes an empty Image of that name.
            var label = c.Split(':');
            if (label.Length == 2) Label(label[0], e.transform, label[1]);
            else Img(c, e.transform, null);
        }
        return e;
    }

    static GameObject Result()
    {
        var r = Host.Prefab(new GameObject("Result"));
        var result = r.AddComponent<GResult>();
        result.ui_WinLose = Label("WinLose", r.transform, "");
        result.ui_Rp = Label("RP", r.transform, "");
        result.ui_GetRp = Label("GetRP", r.transform, "");
        result.ui_BtnExit = Label("Button_Exit", r.transform, "Exit").gameObject.AddComponent<Button>();
        // While interactable is false, Tap rejects a tap on Button_Exit before looking up any
        // method.
        result.ui_BtnExit.interactable = false;
        foreach (var side in new[] { "User", "Opponent" })
        {
            // User and Opponent are labels themselves, each holding Score and Detail; ui_User and
            // ui_Oppoent keep their transforms.
            var t = Label(side, r.transform, "").transform;
            Label("Score", t, "");
            Label("Detail", t, "");
            if (side == "User") result.ui_User = t; else result.ui_Oppoent = t;
        }
        return r;
    }

    static GUI_Notice Notice(string name, Transform parent)
    {
        // The panel starts inactive; Set shows it and hides it after two seconds.
        var n = Obj(name, parent, false).AddComponent<GUI_Notice>();
        n.ui_Text = Label("Text", n.transform, "");
        return n;
    }

    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        // The object is parented before it is switched off. A child left active still counts as
        // hidden under an inactive ancestor, because Screen and Tap both test activeInHierarchy.
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A label in three languages: GText sets it when it shows.</summary>
    static Text Localised(string name, Transform parent, string eng, string jap, string kor)
    {
        var t = Label(name, parent, eng);
        var g = t.gameObject.AddComponent<GText>();
        g.eng = eng;
        g.jap = jap;
        g.kor = kor;
        return t;
    }

    static Image Img(string name, Transform parent, Sprite sprite)
    {
        var i = Obj(name, parent).AddComponent<Image>();
        // A null sprite is allowed: the image stays an empty slot that Screen skips.
        i.sprite = sprite;
        return i;
    }

    // ---------------------------------------
    // The host's part: paths, taps and the screen
    // ---------------------------------------

    /// <summary>The object at a path of names from a root joined by '/', or null.</summary>
    public static GameObject Find(string path)
    {
        // The first name picks the first root with that exact name, and each later name goes one
        // level down, so "GGame/Lobby/RP" is root GGame, then Lobby, then RP. A name that is not
        // found at any step gives null.
        var names = path.Split('/');
        var t = Host.Roots.FirstOrDefault(r => r.name == names[0])?.transform;
        for (int i = 1; i < names.Length && t != null; i++) t = t.FindChild(names[i]);
        return t?.gameObject;
    }

    /// <summary>
    /// A tap on the button at path: calls method on the nearest component, of the object or of an
    /// ancestor, that has it (or on the GameObject itself, such as SetActive). The argument is a
    /// whole number, true or false, or an object's path; a method that takes a Transform and gets
    /// no argument is given the tapped object.
    /// </summary>
    public static void Tap(string path, string method, string arg = null)
    {
        var go = Find(path);
        // An object that is itself inactive, or sits under an inactive parent, is refused; only
        // the tapped object's own Button can block the tap.
        if (go == null || !go.activeInHierarchy) throw new ArgumentException("no active object at " + path);
        var button = go.GetComponent<Button>();
        if (button != null && !button.interactable) throw new ArgumentException("the button at " + path + " is disabled");
        // The search climbs from the tapped object to its root, trying each object's components
        // and then the GameObject itself, so the nearest owner wins.
        for (var t = go.transform; t != null; t = t.parent)
        {
            foreach (var target in t.gameObject.GetComponents<Component>().Concat(new object[] { t.gameObject }))
            {
                // A method must match by name and parameter count: one parameter with an argument,
                // or none or a single Transform without. Pumping with no argument picks Pumping(),
                // while "Pumping true" picks Pumping(bool).
                var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(x => x.Name == method)
                    .FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1)
                        || arg == null && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(Transform));
                if (m == null) continue;
                var ps = m.GetParameters();
                m.Invoke(target, ps.Length == 0 ? null : new[] { Argument(arg, ps[0].ParameterType, go) });
                return;
            }
        }
        throw new ArgumentException("no " + method + " at " + path);
    }

    static object Argument(string arg, Type type, GameObject tapped)
    {
        // A null arg only arrives for a Transform parameter, since the search allows no other
        // one-parameter match without an argument.
        if (arg == null) return tapped.transform;
        if (type == typeof(Transform)) return (Find(arg) ?? throw new ArgumentException("no object at " + arg)).transform;
        if (type == typeof(bool)) return bool.Parse(arg);
        // Other text is parsed as an int and converted, so "2" fits an int or byte parameter.
        return Convert.ChangeType(int.Parse(arg), type);
    }

    /// <summary>Every active object that shows something: a Text's text or an Image's picture.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (var r in Host.Roots.ToArray()) Print(r, r.name, sb);
        return sb.ToString();
    }

    static void Print(GameObject go, string path, StringBuilder sb)
    {
        // An inactive object ends the walk for its whole subtree.
        if (!go.activeInHierarchy) return;
        var text = go.GetComponent<Text>();
        // Empty text is skipped and line breaks become " | ", so each entry stays on one line,
        // such as GGame/Lobby/RP "0".
        if (text != null && text.text != "") sb.Append(path).Append(" \"").Append(text.text.Replace("\n", " | ")).AppendLine("\"");
        var img = go.GetComponent<Image>();
        if (img != null && img.sprite != null)
            sb.Append(path).Append(" [").Append(img.sprite.name).Append(img.color.r < 0.5f ? "] dark" : "]").AppendLine();
        for (int i = 0; i < go.transform.childCount; i++)
        {
            var c = go.transform.GetChild(i).gameObject;
            // Paths are built as Find reads them, so a printed path can be tapped as it is.
            Print(c, path + "/" + c.name, sb);
        }
    }
}
