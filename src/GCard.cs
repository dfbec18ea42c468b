/*
 * Models a shuffled deck of building cards split into a draw pile and a discard pile, together
 * with static rules for each card's point value, buy price, destroy cost, copies in the deck and
 * category. The constructor deals Count copies of each card into the draw pile in random order.
 * Pop draws a card and, once the draw pile runs out, turns the discard pile over into it; Drop,
 * LookCard and Push build on Pop and the two stacks. The static helpers take lists of bytes
 * holding eCARD values, such as a player's buildings or hand, and count categories, compute scores
 * and pick the cheapest building to destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class GCard
{
    /// <summary>
    /// Draw pile; the top of the stack is the next card drawn.
    /// </summary>
    private Stack<eCARD> m_CardList = new Stack<eCARD>();
    /// <summary>
    /// Discard pile; it is not reshuffled, only turned over into the draw pile by Pop.
    /// </summary>
    private Stack<eCARD> m_CardDropList = new Stack<eCARD>();
    public enum eCARD
    {
        CATHEDRAL,
        SHRINE,
        CHURCH,
        MONASTERY,
        BAR,
        MARKET,
        TRADING_POST,
        WHARF,
        HARBOR,
        CITY_HALL,
        GUARD_TOWER,
        PRISON,
        WEAPON_FACTORY,
        FORTRESS,
        COUNTRY_HOUSE,
        PENTHOUSE,
        PALACE,

        SCHOOLOFMECHANIC,
        BLACKSMITHY,
        GRAVES,
        OBSERVATORY,
        ALCHEMIST_LAB,
        LIBRARY,
        MECHANIC_BARRIER,
        UNIVERSITY,
        MOVING_FORTRESS,

        BATTLE_CRUISER,
        TOWER,

        /// <summary>
        /// NUM ends the real cards, so loops run from CATHEDRAL up to but not including NUM; NONE
        /// stands for no card.
        /// </summary>
        NUM,
        NONE,
    };

    public enum eTYPE
    {
        BISHOP,
        MERCHANT,
        WARLORD,
        KING,
        SPECIAL,
        /// <summary>
        /// Category loops stop at NUM, so they visit BISHOP, MERCHANT, WARLORD, KING and SPECIAL.
        /// </summary>
        NUM,
        NONE,
    };

    public GCard()
    {
        List<eCARD> cards = new List<eCARD>();
        // With the counts below the deck holds 66 cards: 54 coloured buildings, nine single
        // special cards, one BATTLE_CRUISER and two TOWER.
        for (eCARD ca = GCard.eCARD.CATHEDRAL; ca < GCard.eCARD.NUM; ++ca)
        {
            int c = GCard.Count(ca);
            for (int i = 0; i < c; ++i)
            {
                cards.Add(ca);
            }
        }
        while (cards.Count != 0)
        {
            // Each pass moves one random remaining card onto the draw pile, so every card is
            // pushed exactly once.
            int index = Random.Range(0,1000000) % cards.Count;
            m_CardList.Push(cards[index]);
            cards.RemoveAt(index);
        }
    }
    /// <summary>
    /// Point value of a built card; NONE scores 0 and any value without a case, such as NUM, gives
    /// -1.
    /// </summary>
    public static int VALUE(eCARD e)
    {
        switch (e)
        {
        case eCARD.CATHEDRAL: return 5;
        case eCARD.SHRINE: return 1;
        case eCARD.CHURCH: return 2;
        case eCARD.MONASTERY: return 3;
        case eCARD.BAR: return 1;
        case eCARD.MARKET: return 2;
        case eCARD.TRADING_POST: return 2;
        case eCARD.WHARF: return 3;
        case eCARD.HARBOR: return 4;
        case eCARD.CITY_HALL: return 5;
        case eCARD.GUARD_TOWER: return 1;
        case eCARD.PRISON: return 2;
        case eCARD.WEAPON_FACTORY: return 3;
        case eCARD.FORTRESS: return 5;
        case eCARD.PENTHOUSE: return 3;
        case eCARD.COUNTRY_HOUSE: return 4;
        case eCARD.PALACE: return 5;
        case eCARD.BATTLE_CRUISER: return 2;
        case eCARD.TOWER: return 3;
        case eCARD.SCHOOLOFMECHANIC: return 6;
        case eCARD.BLACKSMITHY: return 5;
        case eCARD.GRAVES: return 5;
        case eCARD.OBSERVATORY: return 5;
        case eCARD.ALCHEMIST_LAB: return 5;
        case eCARD.LIBRARY: return 6;
        case eCARD.MECHANIC_BARRIER: return 6;
        case eCARD.UNIVERSITY: return 8;
        case eCARD.MOVING_FORTRESS: return 8;
        case eCARD.NONE: return 0;
        }
        return -1;
    }
    /// <summary>
    /// Only UNIVERSITY and MOVING_FORTRESS cost less than their point value (6 instead of 8).
    /// </summary>
    public static int BUY_VALUE(eCARD e)
    {
        switch (e)
        {
        case eCARD.UNIVERSITY: return 6;
        case eCARD.MOVING_FORTRESS: return 6;
        default:
            return VALUE(e);
        }
    }
    /// <summary>
    /// Gold needed to destroy e in build: TOWER gives 255, above every other result, so it loses
    /// every cheapest comparison; otherwise it is the buy price minus one, or the full price when
    /// build holds MECHANIC_BARRIER. Example: HARBOR costs 3, or 4 with MECHANIC_BARRIER.
    /// </summary>
    public static int DESTROY_GOLD(List<byte> build,eCARD e)
    {
        if (e == eCARD.TOWER)
        {
            return 255;
        }
        if (build.Contains((byte)eCARD.MECHANIC_BARRIER))
        {
            return GCard.BUY_VALUE(e);
        }
        return GCard.BUY_VALUE(e) - 1;
    }
    public static int Count(eCARD e)
    {
        switch (e)
        {
        case eCARD.CATHEDRAL: return 2;
        case eCARD.SHRINE: return 3;
        case eCARD.CHURCH: return 3;
        case eCARD.MONASTERY: return 3;
        case eCARD.BAR: return 5;
        case eCARD.MARKET: return 4;
        case eCARD.TRADING_POST: return 3;
        case eCARD.WHARF: return 3;
        case eCARD.HARBOR: return 3;
        case eCARD.CITY_HALL: return 2;
        case eCARD.GUARD_TOWER: return 3;
        case eCARD.PRISON: return 3;
        case eCARD.WEAPON_FACTORY: return 3;
        case eCARD.FORTRESS: return 2;
        case eCARD.PENTHOUSE: return 5;
        case eCARD.COUNTRY_HOUSE: return 4;
        case eCARD.PALACE: return 3;
        case eCARD.TOWER: return 2;
        // Cards without a case, including every special card, have one copy.
        default: return 1;
        }
    }
    public static eTYPE Type(eCARD e)
    {
        switch (e)
        {
        case eCARD.CATHEDRAL:
        case eCARD.SHRINE:
        case eCARD.CHURCH:
        case eCARD.MONASTERY:
            return eTYPE.BISHOP;

        case eCARD.BAR:
        case eCARD.MARKET:
        case eCARD.TRADING_POST:
        case eCARD.WHARF:
        case eCARD.HARBOR:
        case eCARD.CITY_HALL:
            return eTYPE.MERCHANT;

        case eCARD.GUARD_TOWER:
        case eCARD.PRISON:
        case eCARD.WEAPON_FACTORY:
        case eCARD.FORTRESS:
            return eTYPE.WARLORD;

        case eCARD.PENTHOUSE:
        case eCARD.COUNTRY_HOUSE:
        case eCARD.PALACE:
            return eTYPE.KING;

        }
        // Everything not listed, including NONE and NUM, falls into SPECIAL.
        return eTYPE.SPECIAL;
    }
    public int CardCount()
    {
        return m_CardList.Count + m_CardDropList.Count;
    }
    public eCARD Pop()
    {
        // Stack.Pop throws when the draw pile is already empty.
        eCARD card = m_CardList.Pop();
        
        // The refill happens right after the last card is taken, so the draw pile is only empty
        // when both piles are. The discard pile is reversed, so the card discarded first becomes
        // the next card drawn.
        if(m_CardList.Count == 0)
        {
            while(m_CardDropList.Count!= 0)
            {
                m_CardList.Push(m_CardDropList.Pop());
            }
        }
        return card;
    }
    /// <summary>
    /// Returns the top num cards without removing them; cards[0] is the next card drawn. Looking
    /// past the draw pile's last card turns the discard pile over, as Pop does.
    /// </summary>
    public byte[] LookCard(int num)
    {
        byte[] cards = new byte[num];
        for (int i = 0; i < num; ++i)
        {
            // Drawing through Pop means a refill from the discard pile can happen while looking.
            cards[i] = (byte)Pop();
        }
        for (int i = 0; i < num; ++i)
        {
            // Pushing back from the last card to the first leaves cards[0] on top again, above any
            // cards a refill brought in.
            m_CardList.Push((eCARD)cards[num - i - 1]);
        }
        return cards;
    }
    public void Drop()
    {
        // The card is put on the discard pile before Pop, so discarding the last draw card brings
        // it straight back through the refill.
        eCARD card = m_CardList.Peek();
        m_CardDropList.Push(card);
        Pop();
    }
    public void RemoveFromDroped()
    {
        // Takes back only the most recently discarded card.
        m_CardDropList.Pop();
    }
    public void Drop(byte c)
    {
        m_CardDropList.Push((eCARD)c);
    }
    public void Push(eCARD c)
    {
        m_CardList.Push(c);
    }
    /// <summary>
    /// Counts the buildings of category t; SCHOOLOFMECHANIC adds one for every category asked
    /// about. Example: CHURCH, SHRINE and SCHOOLOFMECHANIC give 3 for BISHOP.
    /// </summary>
    public static byte GoldBuildingCount(eTYPE t,List<byte> build)
    {
        byte count = 0;
        for(int i=0;i<build.Count;++i)
        {
            if (GCard.Type((GCard.eCARD)build[i]) == t)
            {
                ++count;
            }
        }
        if (build.Contains((byte)eCARD.SCHOOLOFMECHANIC))
        {
            ++count;
        }
        return count;
    }
    /// <summary>
    /// SPECIAL and anything else map to NONE.
    /// </summary>
    public static GRole.eTYPE RoleTypeByBuilding(eTYPE t)
    {
        if (t == eTYPE.BISHOP)
        {
            return GRole.eTYPE._5_BISHOP;
        }
        if (t == GCard.eTYPE.KING)
        {
            return GRole.eTYPE._4_KING;
        }
        if (t == GCard.eTYPE.MERCHANT)
        {
            return GRole.eTYPE._6_MERCHANT;
        }
        if (t == GCard.eTYPE.WARLORD)
        {
            return GRole.eTYPE._8_WARLORD;
        }
        return GRole.eTYPE.NONE;
    }
    public static GRole.eTYPE MostGoldBuilding(List<byte> roleRemain,List<byte> build,out int count)
    {
        GRole.eTYPE role = GRole.eTYPE.NONE;
        count = 0;
        // The strict comparison keeps the earlier category on a tie, in the order BISHOP,
        // MERCHANT, WARLORD, KING, SPECIAL; if none counts above zero the result is NONE with
        // count 0.
        for (GCard.eTYPE t = GCard.eTYPE.BISHOP; t < GCard.eTYPE.NUM; ++t)
        {
            GRole.eTYPE type = GCard.RoleTypeByBuilding(t);
            //Remainになければ処理をスキップ
            if (!roleRemain.Contains((byte)type))
            {
                continue;
            }
            if (GoldBuildingCount(t, build) > count)
            {
                role = type;
                count = GoldBuildingCount(t, build);
            }
        }
        return role;
    }
    public static int CardCount(List<byte> card,eTYPE t)
    {
        int count = 0;
        for (int i = 0; i < card.Count; ++i)
        {
            if (GCard.Type((GCard.eCARD)card[i]) == t)
            {
                ++count;
            }
        }
        return count;
    }
    /// <summary>
    /// Normally all five categories must be present; BATTLE_CRUISER also counts when four are
    /// present and at least two special cards are built. Example: CHURCH, BAR, PRISON,
    /// BATTLE_CRUISER and LIBRARY give four categories and two special cards, so true.
    /// </summary>
    public static bool Has5TypeBuilding(List<byte> build)
    {
        int count = TypeCount(build);
        if (count == 4 && build.Contains((byte)eCARD.BATTLE_CRUISER) && CardCount(build,eTYPE.SPECIAL) >= 2)
        {
            return true;
        }
        return (count >= 5);
    }
    public static int TypeCount(List<byte> build)
    {
        int count = 0;
        for (GCard.eTYPE t = GCard.eTYPE.BISHOP; t < GCard.eTYPE.NUM; ++t)
        {
            if (CardCount(build, t) > 0)
            {
                ++count;
            }
        }
        return count;
    }
    public static int BuildPoint(List<byte> build)
    {
        int p = 0;
        for (int i = 0; i < build.Count; ++i)
        {
            p += GCard.VALUE((GCard.eCARD) build[i]);
        }
        return p;
    }
    /// <summary>
    /// Adds 5 for all five categories, 2 for the first builder and 2 for exactly eight buildings to
    /// the point total. Example: eight buildings worth 30 with all categories as first builder give
    /// 39. Totals above 255 wrap in the byte cast.
    /// </summary>
    public static byte SCore(List<byte> build, bool bFirstBuilder = false)
    {
        int s = 0;
        if (GCard.Has5TypeBuilding(build))
        {
            s += 5;
        }
        if (bFirstBuilder)
        {
            s += 2;
        }
        if (build.Count == 8)
        {
            s += 2;
        }
        s += GCard.BuildPoint(build);

        return (byte)s;
    }
    /// <summary>
    /// Counts hand cards whose card is not yet built; repeated copies in the hand are each counted.
    /// </summary>
    public static int BuildableCount(List<byte> card, List<byte> build)
    {
        int c = 0;
        for (int i = 0; i < card.Count; ++i)
        {
            if (!build.Contains(card[i]))
            {
                ++c;
            }
        }
        return c;
    }
    /// <summary>
    /// Returns the building of category t with the lowest destroy cost, the earlier one on a tie,
    /// or NONE when build has no building of that category.
    /// </summary>
    public static eCARD CheapestBuilding(List<byte> build,eTYPE t)
    {
        eCARD c = eCARD.NONE;
        for (int i = 0; i < build.Count; ++i)
        {
            eCARD target = (eCARD)build[i];
            if (GCard.Type(target) != t)
            {
                continue;
            }
            if (c == eCARD.NONE)
            {
                c = target;
            }
            else if (GCard.DESTROY_GOLD(build, target) < GCard.DESTROY_GOLD(build, c))
            {
                c = target;
            }
        }
        return c;
    }
    /// <summary>
    /// Returns NONE unless the five-category bonus holds. Otherwise it takes each present
    /// category's cheapest building and returns the lowest-cost one affordable with gold, or NONE
    /// if none is affordable.
    /// </summary>
    public static eCARD CheapestBuidingToBreak5Type(List<byte> build ,int gold)
    {
        if (!GCard.Has5TypeBuilding(build))
        {
            return eCARD.NONE;
        }
        eCARD c = eCARD.NONE;
        for (GCard.eTYPE t = GCard.eTYPE.BISHOP; t < GCard.eTYPE.NUM; ++t)
        {
            int num = GCard.CardCount(build,t);
            if (num == 0)
            {
                continue;
            }

            eCARD card = GCard.CheapestBuilding(build, t);
            if (GCard.DESTROY_GOLD(build,card) <= gold)
            {
                if (c == eCARD.NONE)
                {
                    c = card;
                }
                else if(GCard.DESTROY_GOLD(build,card) < GCard.DESTROY_GOLD(build,c))
                {
                    c = card;
                }
            }
        }
        return c;
    }
}
