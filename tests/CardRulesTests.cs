/*
 * Checks GCard's rules directly, with no scene: the deck's draw and drop piles, build and destroy
 * costs, scoring bonuses, income counts per role, and the cheapest building that breaks a
 * five-type city. Each test builds its own deck or its own cities through City, so the tests share
 * no state.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using C = GCard.eCARD;

public class CardRulesTests
{
    /// <summary>
    /// Turns cards into the byte list that GCard takes as a city, keeping their order and any
    /// duplicates.
    /// </summary>
    static List<byte> City(params C[] cards) { return cards.Select(c => (byte)c).ToList(); }

    [Fact]
    public void DeckHoldsEveryCopyAndRefillsFromTheDropPile()
    {
        var deck = new GCard();
        int total = Enumerable.Range(0, (int)C.NUM).Sum(c => GCard.Count((C)c));
        Assert.Equal(total, deck.CardCount());
        var look = deck.LookCard(3);
        Assert.Equal(look[0], (byte)deck.Pop());
        // CardCount covers both piles, so after one card is popped and then dropped the count is
        // back to total.
        deck.Drop(look[0]);
        Assert.Equal(total, deck.CardCount());
        // Drawing the whole pile brings the dropped card back instead of running dry.
        for (int i = 0; i < total - 1; i++) deck.Pop();
        // After that pop and drop, the draw pile holds total - 1 cards. Popping all of them
        // empties it, so this pop turns the drop pile over.
        Assert.Equal(look[0], (byte)deck.Pop());
        // Looking past the draw pile's last card, or dropping it, turns the drop pile over.
        deck = new GCard();
        var first = deck.Pop();
        deck.Drop((byte)first);
        for (int i = 0; i < total - 2; i++) deck.Pop();
        // One card is left to draw, so LookCard(2) sees that card first and the turned-over drop
        // pile's only card second.
        Assert.Equal((byte)first, deck.LookCard(2)[1]);
        deck.Drop();
        deck.Drop();
        Assert.Equal(2, deck.CardCount());
        deck.Pop();
        Assert.Equal(first, deck.Pop());
    }

    [Fact]
    public void CostsOfBuildingAndDestroying()
    {
        Assert.Equal(6, GCard.BUY_VALUE(C.UNIVERSITY));
        Assert.Equal(8, GCard.VALUE(C.UNIVERSITY));
        Assert.Equal(3, GCard.DESTROY_GOLD(City(C.HARBOR), C.HARBOR));
        // A Mechanic Barrier in the city raises the Harbor's cost from 3 to 4. The Tower gives
        // 255, the byte maximum, in place of a cost.
        Assert.Equal(4, GCard.DESTROY_GOLD(City(C.HARBOR, C.MECHANIC_BARRIER), C.HARBOR));
        Assert.Equal(255, GCard.DESTROY_GOLD(City(C.TOWER), C.TOWER));
        Assert.Equal(GCard.eTYPE.SPECIAL, GCard.Type(C.GRAVES));
    }

    [Fact]
    public void ScoreAddsFiveTypesFirstBuilderAndEightBuildings()
    {
        var five = City(C.SHRINE, C.BAR, C.GUARD_TOWER, C.PENTHOUSE, C.TOWER);
        Assert.True(GCard.Has5TypeBuilding(five));
        Assert.Equal(1 + 1 + 1 + 3 + 3 + 5, GCard.SCore(five));
        var eight = City(C.SHRINE, C.CHURCH, C.MONASTERY, C.CATHEDRAL, C.BAR, C.MARKET, C.WHARF, C.HARBOR);
        // With the second argument true, this eight-building city scores two 2s above BuildPoint.
        Assert.Equal(GCard.BuildPoint(eight) + 2 + 2, GCard.SCore(eight, true));
        // The Battle Cruiser stands for the missing type only beside another special building.
        Assert.True(GCard.Has5TypeBuilding(City(C.SHRINE, C.BAR, C.GUARD_TOWER, C.BATTLE_CRUISER, C.GRAVES)));
        Assert.False(GCard.Has5TypeBuilding(City(C.SHRINE, C.BAR, C.GUARD_TOWER, C.BATTLE_CRUISER)));
    }

    [Fact]
    public void IncomeCountsTheRoleTypeAndTheSchool()
    {
        var city = City(C.PENTHOUSE, C.PALACE, C.BAR, C.SCHOOLOFMECHANIC);
        Assert.Equal(3, GCard.GoldBuildingCount(GCard.eTYPE.KING, city));
        Assert.Equal(1, GCard.GoldBuildingCount(GCard.eTYPE.BISHOP, city));
        int count;
        var roles = new List<byte> { 3, 5 };
        Assert.Equal(GRole.eTYPE._4_KING, GCard.MostGoldBuilding(roles, city, out count));
        Assert.Equal(3, count);
        // MostGoldBuilding picks the held role byte with the most income buildings and returns
        // that count through out. A list holding only 0 gives NONE.
        Assert.Equal(GRole.eTYPE.NONE, GCard.MostGoldBuilding(new List<byte> { 0 }, city, out count));
    }

    [Fact]
    public void CheapestBuildingToBreakFiveTypes()
    {
        var five = City(C.CATHEDRAL, C.BAR, C.FORTRESS, C.PALACE, C.GRAVES);
        Assert.Equal(C.BAR, GCard.CheapestBuidingToBreak5Type(five, 5));
        Assert.Equal(C.NONE, GCard.CheapestBuidingToBreak5Type(five, -1));
        Assert.Equal(C.NONE, GCard.CheapestBuidingToBreak5Type(City(C.BAR), 5));
        // Each copy in the hand counts, so both Bars count but the Shrine already built does not,
        // which makes 2.
        Assert.Equal(2, GCard.BuildableCount(City(C.BAR, C.BAR, C.SHRINE), City(C.SHRINE)));
    }
}
