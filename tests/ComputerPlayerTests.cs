/*
 * Plays practice matches through Match to check the Architect's extra cards and three builds, and
 * the computer's choices of a role to put aside and a building to add. Computer is the server's
 * record for actor 1. The tests compare it with the role picker's list and with GAI's remembered
 * dropped roles.
 */
using System.Linq;
using Xunit;
using C = GCard.eCARD;
using R = GRole.eTYPE;

/// <summary>The Architect and the computer player's choices, in practice matches.</summary>
public class ComputerPlayerTests
{
    static GServerPlayer Computer { get { return GServer.Instance.m_Players[1]; } }

    [Fact]
    public void ArchitectDrawsTwoCardsAndBuildsThreeTimes()
    {
        Match.Start(0, 1);
        Match.Until(() => Match.User.m_Card.Count == 4);
        int before = 0;
        // Runs on every frame, so before ends up as the hand size on the last frame before the
        // Architect's turn.
        Match.Watch = () => { if (GOrder.Instance.currentRole != R._7_ARCHITECT) before = Match.User.m_Card.Count; };
        Match.UntilIncome(R._7_ARCHITECT);
        Assert.Equal(before + 2, Match.User.m_Card.Count);
        // The client's hand must match the server's record.
        Assert.Equal(GServer.Instance.m_Players[0].m_Card.Select(c => (C)c), Match.User.m_Card);
        Match.Tap("Game/SelectGet/Choice/Button_Gold", "OnClick_GoldOrCard", "true");
        Match.Give(Match.User, 9, new[] { C.BAR, C.SHRINE, C.GUARD_TOWER, C.PRISON });
        // Each build removes the tapped card, so Card0 is the next card on each tap. With 9 gold,
        // the first three cards all build.
        for (int i = 0; i < 3; i++) Match.Tap("Game/MyCard/Cards/Card0", "OnClick_Card");
        Assert.Equal(new byte[] { (byte)C.BAR, (byte)C.SHRINE, (byte)C.GUARD_TOWER }, Match.User.m_Build);
        Match.Tap("Game/MyCard/Cards/Card0", "OnClick_Card");
        Assert.Equal("You've already built building", Match.Text("Game/Warning/Text"));
    }

    [Fact]
    public void ComputerPutsAsideTheOpponentsBestIncomeRoleAndRemembersIt()
    {
        Match.Start(1, 5);
        Match.Until(() => Match.Shown("Game/SelectChar"));
        Match.Give(Match.User, 2, new[] { C.BAR, C.SHRINE }, C.PALACE, C.PENTHOUSE, C.COUNTRY_HOUSE);
        Match.Give(Match.Game.pOpponent, 2, new[] { C.CATHEDRAL, C.CITY_HALL, C.FORTRESS });
        Match.PickRole(R._1_ASSASSIN);
        Match.Until(() => Computer.m_Role.Count == 1);
        // The user's King buildings make King the opponent's best income role, so the computer
        // puts it aside: it is gone from the picker and from the computer's own roles.
        Assert.DoesNotContain((byte)R._4_KING, GServer.Instance.m_RoleSelector.list);
        Assert.DoesNotContain((byte)R._4_KING, Computer.m_Role);
        Assert.Equal(new[] { (byte)R._4_KING }, GAI.Instance.droppedRole);
    }

    [Fact]
    public void WithFourTypesTheComputerBuildsTheMissingOne()
    {
        Match.Start(1, 1);
        // A role that builds at once, without an ability first.
        Match.PlayUntil(() => GOrder.Instance.currentRole >= R._4_KING && GOrder.Instance.currentRole <= R._7_ARCHITECT && Computer.m_Role.Contains((byte)GOrder.Instance.currentRole));
        Match.Give(Match.Game.pOpponent, 10, new[] { C.CATHEDRAL, C.PALACE }, C.SHRINE, C.BAR, C.GUARD_TOWER, C.GRAVES);
        Match.Until(() => Computer.m_Build.Count == 5);
        Assert.Equal((byte)C.PALACE, Computer.m_Build[4]);
    }
}
