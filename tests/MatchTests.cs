/*
 * Plays practice matches against the computer by tapping through the scene. It checks the lobby
 * start, role picking, income, building, each role's ability, the special buildings, the match
 * end, ads, emoticon and warning timing, the UI language and the rule window. Started begins a
 * match at a level and seed, then waits until the user holds four cards. Tests then use Match to
 * play ahead to a role's turn, and Give to set gold, hand and city on server and client together
 * before tapping. Assertions read both the client's GPlayer and the server's player record, so the
 * two must stay in step.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using C = GCard.eCARD;
using R = GRole.eTYPE;

/// <summary>Practice matches against the computer, tapped through the example's scene.</summary>
public class MatchTests
{
    /// <summary>
    /// Null while the warning panel is hidden, so a test can check that a warning has gone away.
    /// </summary>
    static string Warning { get { return Match.Shown("Game/Warning") ? Match.Text("Game/Warning/Text") : null; } }

    static void Started(int level = 0, int seed = 1)
    {
        Match.Start(level, seed);
        // Four cards in the user's hand mark the deal as done.
        Match.Until(() => Match.User.m_Card.Count == 4);
    }

    [Fact]
    public void TheLobbyStartsAMatchAgainstTheComputer()
    {
        Started();
        Assert.False(Match.Shown("GGame/Lobby"));
        Assert.Equal("1st Round", Match.Text("Game/RoundStart/Banner/Text"));
        Assert.Equal(("Alice", "Computer", "2", "2"), (Match.Text("Game/User/Nick"), Match.Text("Game/Opponent/Nick"), Match.Text("Game/User/Gold"), Match.Text("Game/Opponent/Gold")));
        // Card3 shown and Card4 hidden means each hand holds four cards.
        Assert.True(Match.Shown("Game/MyCard/Cards/Card3") && !Match.Shown("Game/MyCard/Cards/Card4"));
        Assert.True(Match.Shown("Game/Opponent/Cards/Card3") && !Match.Shown("Game/Opponent/Cards/Card4"));
        Assert.True(Match.Shown("Game/Button_Rule"));
        Assert.Contains("Ad: banner shown", Engine.Printed);
    }

    [Fact]
    public void EachPlayerPicksTwoRolesAndTheComputersStayHidden()
    {
        Started();
        Assert.Equal("role", Match.Next());
        var selector = GServer.Instance.m_RoleSelector;
        int left = selector.list.Count;
        Match.PickRole();
        // With seven roles left the user only picks. Otherwise the picker then asks for a role to
        // put aside.
        if (left != 7)
        {
            Assert.Equal(GLangauge.TEXT(GLangauge.eCODE.SELECT_DROP), Match.Text("Game/SelectChar/Exp"));
            Match.PickRole();
        }
        // So 7 roles become 6, while 6 roles become 4.
        Assert.Equal(left == 7 ? 6 : left - 2, selector.list.Count);
        // The role image is named after the role's number.
        Assert.Equal("Role/" + Match.User.m_Role[0], Scene.Find("Game/User/Role0").GetComponent<UnityEngine.UI.Image>().sprite.name);
        while (Match.User.m_Role.Count < 2)
        {
            Assert.Equal("role", Match.Next());
            Match.PickRole();
        }
        Match.Until(() => Match.Game.pOpponent.m_Role.Count == 2);
        Assert.True(Match.Shown("Game/Opponent/Role0") && Match.Shown("Game/Opponent/Role1"));
        // The computer's roles show only as card backs.
        Assert.All(new[] { "Role0", "Role1" }, r => Assert.Equal("CardBack", Scene.Find("Game/Opponent/" + r).GetComponent<UnityEngine.UI.Image>().sprite.name));
        // Once both players hold two roles, one role is left in the picker.
        Assert.Single(selector.list);
    }

    [Fact]
    public void IncomeIsTwoGoldOrACardKeptFromTheDeck()
    {
        Started();
        Match.UntilIncome();
        Match.Give(Match.User, 2, Enumerable.Repeat(C.BAR, 8).ToArray());
        Match.Tap("Game/SelectGet/Choice/Button_Card", "OnClick_GoldOrCard", "false");
        // A full hand of eight cards blocks taking a card.
        Assert.Equal("Maximum card is 8", Warning);
        Match.Give(Match.User, 2, new[] { C.BAR });
        // The offered cards are set before Button_Card shows them, so shown already holds them.
        var shown = GCitadel.Instance.ui_SelectGet.card;
        Match.Tap("Game/SelectGet/Choice/Button_Card", "OnClick_GoldOrCard", "false");
        // Two cards are offered: Card1 is shown and Card2 is hidden.
        Assert.True(Match.Shown("Game/SelectGet/Card1") && !Match.Shown("Game/SelectGet/Card2"));
        Match.Tap("Game/SelectGet/Card1", "OnClick_SelectCard", "1");
        Assert.Equal(new[] { C.BAR, (C)shown[1] }, Match.User.m_Card);
        // Card sprites are named Card/<type number>/<card name>.
        Assert.Equal("Card/" + (int)GCard.Type((C)shown[1]) + "/" + (C)shown[1], Scene.Find("Game/MyCard/Cards/Card1").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Match.UntilIncome();
        string gold = Match.Text("Game/User/Gold");
        Match.Tap("Game/SelectGet/Choice/Button_Gold", "OnClick_GoldOrCard", "true");
        // The gold choice adds 2 to the shown gold.
        Assert.Equal(int.Parse(gold) + 2, int.Parse(Match.Text("Game/User/Gold")));
    }

    [Fact]
    public void BuildingOncePerTurnWithGoldAndNoSecondCopy()
    {
        Started();
        Match.UntilUserPlays(R._5_BISHOP);
        Match.Give(Match.User, 9, new[] { C.PALACE }, C.SHRINE, C.CHURCH, C.MONASTERY, C.CATHEDRAL, C.BAR, C.MARKET, C.WHARF, C.HARBOR);
        Match.Tap("Game/MyCard/Cards/Card0", "OnClick_Card");
        // Eight buildings already in the city stop any further build.
        Assert.Equal("Maximum building is 8", Warning);
        Match.Give(Match.User, 4, new[] { C.BAR, C.CATHEDRAL, C.MARKET }, C.BAR);
        Match.Tap("Game/MyCard/Cards/Card0", "OnClick_Card");
        // The Bar is already in the city.
        Assert.Equal("You can't built same building", Warning);
        Match.Tap("Game/MyCard/Cards/Card1", "OnClick_Card");
        // The Cathedral costs more than the 4 gold held.
        Assert.Equal("Not enough gold", Warning);
        Match.Tap("Game/MyCard/Cards/Card2", "OnClick_Card");
        // The Market builds and 4 gold falls to 2, so it cost 2.
        Assert.Equal(new byte[] { (byte)C.BAR, (byte)C.MARKET }, Match.User.m_Build);
        Assert.Equal("2", Match.Text("Game/User/Gold"));
        // The building image appears some frames later, so the test waits for it.
        Match.Until(() => Match.Shown("Game/User/Build/Build1"));
        Assert.Equal("Card/1/MARKET", Scene.Find("Game/User/Build/Build1").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Match.Tap("Game/MyCard/Cards/Card0", "OnClick_Card");
        // Only one build is allowed per turn, so the next tap is refused.
        Assert.Equal("You've already built building", Warning);
    }

    [Fact]
    public void AssassinKillsARoleThatThenNeverPlays()
    {
        Started();
        Match.UntilUserPlays(R._1_ASSASSIN);
        Assert.Equal(GLangauge.TEXT(GLangauge.eCODE.SELECT_KILL), Match.Text("Game/SelectChar/Exp"));
        var target = Match.Game.pOpponent.m_Role.First();
        Match.Tap("Game/SelectChar/Roles/Role" + (int)target, "OnClick_Select");
        Assert.True(Match.Shown("Game/Killed"));
        // The killed role is recorded on both client and server and taken out of the selected
        // roles, so it never gets a turn.
        Assert.Equal((byte)target, GOrder.Instance.killedRole);
        Assert.Equal((byte)target, GServer.Instance.m_KilledRole);
        Assert.DoesNotContain((byte)target, GServer.Instance.m_RoleSelector.selectedRole);
    }

    [Fact]
    public void ThiefTakesTheGoldOfTheRoleWhenItStarts()
    {
        Started(0, 2);
        Match.UntilUserPlays(R._2_THIEF);
        // The target must come after the Thief and must not be the killed role, so that it still
        // gets a turn.
        var target = Match.Game.pOpponent.m_Role.First(r => r > R._2_THIEF && (byte)r != GOrder.Instance.killedRole);
        Match.Tap("Game/SelectChar/Roles/Role" + (int)target, "OnClick_Select");
        Assert.True(Match.Shown("Game/Stealed"));
        Match.Tap("Game/Button_TurnEnd", "OnClick_TurnEnd");
        Match.PlayUntil(() => GOrder.Instance.currentRole == target);
        // When the target's turn starts, its holder's gold moves to the user: the opponent shows 0
        // and the user shows the server's total.
        Assert.Equal((GServer.Instance.m_Players[0].gold.ToString(), "0"), (Match.Text("Game/User/Gold"), Match.Text("Game/Opponent/Gold")));
        Assert.True(Match.Shown("Game/ThiefEffect/Stole") && !Match.Shown("Game/ThiefEffect/Robbed"));
    }

    [Fact]
    public void MagicianSwapsHandsWithTheOpponentOrTheDeck()
    {
        Started();
        Match.UntilUserPlays(R._3_MAGICIAN);
        Match.Give(Match.User, 2, new[] { C.BAR, C.SHRINE, C.PALACE });
        var theirs = Match.Game.pOpponent.m_Card.ToArray();
        Match.Tap("Game/window_ChangeCard/Button_Opponent", "OnClick_Opponent");
        // Swapping with the opponent exchanges the whole hands.
        Assert.Equal(theirs, Match.User.m_Card);
        Assert.Equal(new[] { C.BAR, C.SHRINE, C.PALACE }, Match.Game.pOpponent.m_Card);
        Match.Tap("Game/Button_TurnEnd", "OnClick_TurnEnd");

        Match.UntilUserPlays(R._3_MAGICIAN);
        Match.Give(Match.User, 2, new[] { C.GRAVES, C.LIBRARY, C.TOWER });
        Match.Tap("Game/window_ChangeCard/Button_Deck", "OnClikc_Deck");
        // Swapping with the deck replaces all three cards with three new ones, and the result
        // matches the server's record.
        Assert.Equal(3, Match.User.m_Card.Count);
        Assert.Empty(Match.User.m_Card.Intersect(new[] { C.GRAVES, C.LIBRARY, C.TOWER }));
        Assert.Equal(GServer.Instance.m_Players[0].m_Card.Select(c => (C)c), Match.User.m_Card);
    }

    [Fact]
    public void KingTakesTheCrownAndGoldForNobleBuildings()
    {
        Started();
        Match.Give(Match.User, 2, new C[0], C.PALACE, C.PENTHOUSE, C.BAR);
        Match.UntilIncome(R._4_KING);
        Assert.Equal(-252f, GOrder.Instance.ui_Crown.transform.localPosition.y);
        // At the King's start, the Palace and Penthouse earn +2; the Bar does not count.
        Assert.Equal("+2", Match.Text("Game/RoleStart/Count"));
        Assert.Equal(GServer.Instance.m_Players[0].gold.ToString(), Match.Text("Game/User/Gold"));
        Match.Tap("Game/SelectGet/Choice/Button_Gold", "OnClick_GoldOrCard", "true");
        Match.Tap("Game/Button_TurnEnd", "OnClick_TurnEnd");
        // The King's holder picks first in the next round.
        int round = Match.Game.round;
        Match.PlayUntil(() => Match.Game.round == round + 1);
        // Actor 0 is the user, who held the King, so the user picks first in the next round.
        Assert.Equal(0, GServer.Instance.m_firstActorNr);
    }

    [Fact]
    public void WarlordDestroysABuildingAndGravesOffersItBack()
    {
        Started();
        Match.UntilIncome(R._8_WARLORD);
        Match.Give(Match.Game.pOpponent, 0, new C[0], C.MARKET, C.PALACE);
        Match.Give(Match.User, 3, new C[0], C.BAR);
        Match.Tap("Game/SelectGet/Choice/Button_Gold", "OnClick_GoldOrCard", "true");
        Match.Until(() => Match.Shown("Game/window_Destroy"));
        // The user had 3 gold plus the 2 taken. After destroying the Market 4 remain, so it cost
        // 1, and the opponent's Palace moves up to Build0.
        Match.Tap("Game/window_Destroy/Opponent/Building0", "OnClick_Building");
        Match.Until(() => !Match.Shown("Game/Opponent/Build/Build1"));
        var palace = new byte[] { (byte)C.PALACE };
        Assert.Equal(palace, Match.Game.pOpponent.m_Build);
        Assert.Equal(palace, GServer.Instance.m_Players[1].m_Build);
        Assert.Equal("Card/" + (int)GCard.eTYPE.KING + "/PALACE", Scene.Find("Game/Opponent/Build/Build0").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal(new byte[] { (byte)C.BAR }, GServer.Instance.m_Players[0].m_Build);
        Assert.Equal(("4", 4, "0"), (Match.Text("Game/User/Gold"), (int)GServer.Instance.m_Players[0].gold, Match.Text("Game/Opponent/Gold")));
        Match.Tap("Game/Button_TurnEnd", "OnClick_TurnEnd");

        Match.UntilIncome(R._8_WARLORD);
        Match.Give(Match.User, 3, new C[0], C.GRAVES, C.MARKET);
        Match.Tap("Game/SelectGet/Choice/Button_Gold", "OnClick_GoldOrCard", "true");
        Match.Until(() => Match.Shown("Game/window_Destroy"));
        // Destroying the user's own Market at index 1 also costs 1, taking 5 gold down to 4.
        Match.Tap("Game/window_Destroy/Mine/Building1", "OnClick_Building");
        Assert.Equal(new byte[] { (byte)C.GRAVES }, Match.User.m_Build);
        Assert.Equal("4", Match.Text("Game/User/Gold"));
        // With Graves in the city, the destroyed building is offered back.
        Match.Until(() => Match.Shown("Game/Graves/Panel/Buttons"));
        Match.Give(Match.User, 0, new C[0], C.GRAVES);
        Match.Tap("Game/Graves/Panel/Buttons/Button_Yes", "OnClick_Yes");
        // Taking the building back needs gold and room in the hand.
        Assert.Equal("Not enough gold", Warning);
        Match.Give(Match.User, 4, Enumerable.Repeat(C.BAR, 8).ToArray(), C.GRAVES);
        Match.Tap("Game/Graves/Panel/Buttons/Button_Yes", "OnClick_Yes");
        Assert.Equal("Maximum card is 8", Warning);
        Match.Give(Match.User, 4, new C[0], C.GRAVES);
        Match.Tap("Game/Graves/Panel/Buttons/Button_Yes", "OnClick_Yes");
        // It returns as a card in the hand, and 4 gold falls to 3.
        Assert.Equal(new[] { C.MARKET }, Match.User.m_Card);
        Assert.Equal("3", Match.Text("Game/User/Gold"));
    }

    [Fact]
    public void BlacksmithyAndAlchemistLabTradeGoldAndCards()
    {
        Started();
        Match.UntilUserPlays(R._5_BISHOP);
        Match.Give(Match.User, 2, new[] { C.BAR, C.TOWER }, C.BLACKSMITHY, C.ALCHEMIST_LAB);
        Scene.Tap("Game/MyCard", "OnClick_MyBuild", "Game/User/Build/Build0");
        // Tapping a built building opens its special panel.
        Assert.Equal(GLangauge.TEXT(GLangauge.eCODE.CARD_BLACKSMITHY), Match.Text("Game/MyCard/Special/Text"));
        Match.Tap("Game/MyCard/Special/Button_Use", "OnClick_Use");
        // The Blacksmithy needs more than 2 gold.
        Assert.Equal("Not enough gold", Warning);
        Match.Give(Match.User, 8, Enumerable.Repeat(C.BAR, 7).ToArray(), C.BLACKSMITHY, C.ALCHEMIST_LAB);
        Match.Tap("Game/MyCard/Special/Button_Use", "OnClick_Use");
        Assert.Equal("Maximum card is 8", Warning);
        // With seven cards in hand the trade is refused and the server's hand stays at 7, so it
        // would add more than one card.
        Assert.Equal(7, GServer.Instance.m_Players[0].m_Card.Count);
        Match.Give(Match.User, 8, new[] { C.BAR, C.TOWER }, C.BLACKSMITHY, C.ALCHEMIST_LAB);
        Match.Tap("Game/MyCard/Special/Button_Use", "OnClick_Use");
        // Two cards became four and 8 gold became 5, so it traded 3 gold for 2 cards.
        Assert.Equal((4, "5"), (Match.User.m_Card.Count, Match.Text("Game/User/Gold")));
        Scene.Tap("Game/MyCard", "OnClick_MyBuild", "Game/User/Build/Build0");
        Match.Tap("Game/MyCard/Special/Button_Use", "OnClick_Use");
        // Each building works only once per turn.
        Assert.Equal("You've already used it", Warning);

        Scene.Tap("Game/MyCard", "OnClick_MyBuild", "Game/User/Build/Build1");
        Match.Tap("Game/MyCard/Special/Cards/Card1", "OnClick_Card");
        // The Alchemist Lab takes the tapped Card1, here the Tower, and pays 1 gold, taking 5 to
        // 6. The panel then closes and the hand shows again.
        Assert.Equal((3, C.BAR, "6"), (Match.User.m_Card.Count, Match.User.m_Card[0], Match.Text("Game/User/Gold")));
        Assert.True(Match.Shown("Game/MyCard/Cards") && !Match.Shown("Game/MyCard/Special"));
        Scene.Tap("Game/MyCard", "OnClick_MyBuild", "Game/User/Build/Build1");
        Match.Tap("Game/MyCard/Special/Cards/Card0", "OnClick_Card");
        Assert.Equal("You've already used it", Warning);
        // The refused second use leaves the server's hand at 3.
        Assert.Equal(3, GServer.Instance.m_Players[0].m_Card.Count);
    }

    [Fact]
    public void ASpecialCardShowsItsPanelAndBuildsFromThere()
    {
        Started();
        Match.UntilUserPlays(R._5_BISHOP);
        Match.Give(Match.User, 5, new[] { C.OBSERVATORY });
        Match.Tap("Game/MyCard/Cards/Card0", "OnClick_Card");
        // Tapping a special card opens its panel with its text instead of building it; the Build
        // button there adds it to the city.
        Assert.Equal(GLangauge.TEXT(GLangauge.eCODE.CARD_OBSERVATORY), Match.Text("Game/MyCard/Special/Text"));
        Match.Tap("Game/MyCard/Special/Button_Build", "OnClick_BuildSpecial");
        Assert.Equal(new byte[] { (byte)C.OBSERVATORY }, Match.User.m_Build);
        // The Observatory shows three cards to choose from, and the Library keeps two.
        Match.Tap("Game/Button_TurnEnd", "OnClick_TurnEnd");
        Match.UntilIncome();
        // With the Observatory built, three cards are offered.
        Assert.Equal(3, GCitadel.Instance.ui_SelectGet.card.Length);
        Match.Give(Match.User, 0, new[] { C.BAR }, C.OBSERVATORY, C.LIBRARY);
        Match.Tap("Game/SelectGet/Choice/Button_Card", "OnClick_GoldOrCard", "false");
        Assert.True(Match.Shown("Game/SelectGet/Card2"));
        Match.Tap("Game/SelectGet/Card0", "OnClick_SelectCard", "0");
        // With the Library also built, the first pick leaves the panel open for a second pick.
        Assert.True(Match.Shown("Game/SelectGet"));
        Match.Tap("Game/SelectGet/Card2", "OnClick_SelectCard", "2");
        var shown = GCitadel.Instance.ui_SelectGet.card;
        // Both picks join the hand after the Bar, in the order they were offered.
        Assert.Equal(new[] { C.BAR, (C)shown[0], (C)shown[2] }, Match.User.m_Card);
    }

    [Fact]
    public void EightBuildingsEndTheMatchAndTheResultGoesBackToTheLobby()
    {
        Started();
        Match.UntilUserPlays(R._5_BISHOP);
        var seven = new[] { C.SHRINE, C.CHURCH, C.MONASTERY, C.BAR, C.MARKET, C.WHARF, C.HARBOR };
        Match.Give(Match.User, 6, new[] { C.PALACE }, seven);
        Match.Tap("Game/MyCard/Cards/Card0", "OnClick_Card");
        // Building an eighth building announces the last round.
        Assert.Equal("Last Round!", Warning);
        Match.PlayToEnd();
        var city = seven.Append(C.PALACE).Select(c => (byte)c).ToList();
        // The user, first to reach eight, is scored with SCore's second argument true; the
        // opponent is scored without it.
        Assert.Equal(GCard.SCore(city, true).ToString(), Match.Text("Game/Result/User/Score"));
        Assert.Equal(GCard.SCore(Match.Game.pOpponent.m_Build).ToString(), Match.Text("Game/Result/Opponent/Score"));
        bool win = GCard.SCore(city, true) > GCard.SCore(Match.Game.pOpponent.m_Build);
        // A win needs a strictly higher score, so a tie shows LOSE.
        Assert.Equal(win ? "WIN" : "LOSE", Match.Text("Game/Result/WinLose"));
        Match.Tap("Game/Result/Button_Exit", "OnClick_GameEnd");
        // Leaving the result screen removes the Game object and shows the lobby.
        Assert.True(Match.Shown("GGame/Lobby") && Scene.Find("Game") == null);

        Match.Tap("GGame/Lobby/Button_AI1", "OnClick_AI", "1");
        Match.Until(() => Match.Shown("Game/SelectChar") || Match.Shown("Game/Exp"));
        // A new match starts at round 1 with four cards in hand.
        Assert.Equal((1, 4), (Match.Game.round, Match.User.m_Card.Count));
    }

    [Fact]
    public void ALostMatchShowsTheInterstitial()
    {
        var eight = new[] { C.CATHEDRAL, C.CITY_HALL, C.FORTRESS, C.PALACE, C.LIBRARY, C.UNIVERSITY, C.MOVING_FORTRESS, C.SCHOOLOFMECHANIC };
        Func<bool> exitEnabled = () => Scene.Find("Game/Result/Button_Exit").GetComponent<UnityEngine.UI.Button>().interactable;
        Started();
        // The opponent's eight buildings end the match with the user losing.
        Match.Give(Match.Game.pOpponent, 0, new C[0], eight);
        Match.PlayToEnd();
        Assert.Equal("LOSE", Match.Text("Game/Result/WinLose"));
        Assert.False(exitEnabled());
        // While the exit button is disabled, tapping it throws.
        Assert.Throws<ArgumentException>(() => Scene.Tap("Game/Result/Button_Exit", "OnClick_GameEnd"));
        Match.Until(exitEnabled);
        // Once the exit button is enabled, the interstitial has been shown.
        Assert.Contains("Ad: interstitial shown", Engine.Printed);
        Match.Tap("Game/Result/Button_Exit", "OnClick_GameEnd");
        Assert.True(Match.Shown("GGame/Lobby"));
        // The next lost match shows an interstitial again.
        Match.Tap("GGame/Lobby/Button_AI0", "OnClick_AI", "0");
        Match.Until(() => Match.User.m_Card.Count == 4);
        Match.Give(Match.Game.pOpponent, 0, new C[0], eight);
        Match.PlayToEnd();
        Match.Until(exitEnabled);
        // The second match starts from the lobby button rather than Match.Start, so Printed keeps
        // the first ad line and the count is 2.
        Assert.Equal(2, Engine.Printed.Count(l => l == "Ad: interstitial shown"));
    }

    [Theory]
    [InlineData(0, 3)]
    [InlineData(1, 4)]
    [InlineData(2, 5)]
    public void TheComputerPlaysAWholeMatchAtEachLevel(int level, int seed)
    {
        Started(level, seed);
        Match.PlayToEnd();
        // The match ends once any player has eight buildings.
        Assert.True(Match.Game.players.Any(p => p.m_Build.Count == 8));
    }

    [Fact]
    public void EmoticonsShowOnceEveryThreeSeconds()
    {
        Started();
        Host.Frame(3f);
        Match.Tap("Game/Emoticons/Emoticon2", "OnClick_Emoticon");
        Assert.Equal("Emoticon/2", Scene.Find("Game/EmoticonEffect/Image").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // A second emoticon within three seconds of the first is refused.
        Match.Tap("Game/Emoticons/Emoticon3", "OnClick_Emoticon");
        Assert.Equal("Emotion is allowed once every 3 seconds", Warning);
        Match.Until(() => Scene.Find("Game/EmoticonEffect") == null);
        // After the effect is gone and 2 more seconds pass, a new emoticon shows.
        Host.Frame(2f);
        Match.Tap("Game/Emoticons/Emoticon3", "OnClick_Emoticon");
        Assert.True(Match.Shown("Game/EmoticonEffect"));
    }

    [Fact]
    public void AWarningShownAgainStaysTwoSecondsAfterTheLastTap()
    {
        Started();
        Host.Frame(3f);
        Match.Tap("Game/Emoticons/Emoticon0", "OnClick_Emoticon");
        Match.Tap("Game/Emoticons/Emoticon1", "OnClick_Emoticon");
        Host.Frame(1.5f);
        // Showing the same warning again restarts its two seconds: it still shows 1.5 seconds
        // after this tap, and 0.5 seconds more removes it.
        Match.Tap("Game/Emoticons/Emoticon1", "OnClick_Emoticon");
        Host.Frame(1.5f);
        Assert.Equal("Emotion is allowed once every 3 seconds", Warning);
        Host.Frame(0.5f);
        Assert.Null(Warning);
    }

    [Fact]
    public void TheTextsFollowTheMachinesLanguage()
    {
        var culture = CultureInfo.CurrentUICulture;
        // The texts follow CurrentUICulture, which is set to Korean here and restored in finally
        // so other tests keep English.
        CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
        try
        {
            Started();
            Assert.Equal("규칙", Match.Text("Game/Button_Rule"));
            Match.UntilUserPlays(R._5_BISHOP);
            Match.Give(Match.User, 0, new[] { C.MOVING_FORTRESS, C.BAR });
            Match.Tap("Game/MyCard/Cards/Card0", "OnClick_Card");
            Assert.StartsWith("움직이는요새", Match.Text("Game/MyCard/Special/Text"));
            Match.Tap("Game/MyCard/Cards/Card1", "OnClick_Card");
            // The not-enough-gold warning is in Korean too.
            Assert.Equal("골드가 부족합니다", Warning);
        }
        finally { CultureInfo.CurrentUICulture = culture; }
    }

    [Fact]
    public void TheRuleButtonOpensTheRuleWindow()
    {
        Started();
        Match.Tap("Game/Button_Rule", "OnClick_Rule");
        Assert.True(Match.Shown("GGame/window_Rule"));
        // The window closes by having Tap call SetActive(false) on it.
        Match.Tap("GGame/window_Rule", "SetActive", "false");
        Assert.False(Match.Shown("GGame/window_Rule"));
    }
}
