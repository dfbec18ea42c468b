/*
 * Drives the computer player in role selection, gold or card choice, role powers and building,
 * always seated at index 1 of GServer's players. Each decision reads both players' hands,
 * buildings, gold and roles from GServer, then sends a command dictionary through AICommand to
 * GServer.HandleCmd. Actions that keep the turn going use AICommandNotFinish, which reschedules
 * AI_Build with Invoke, so building repeats until AI_Build's end checks send TURN_END. At BASIC
 * level choices stay random; higher levels run ordered rule chains where the first matching rule
 * wins. droppedRole carries roles put aside during selection over to the Assassin and Thief target
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class GAI : MonoBehaviour {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null while no GAI component is alive.
    /// </summary>
    public static GAI Instance;
    public enum eTYPE { BASIC, NORMAL, EXPERT, }
    
    /// <summary>
    /// Roles this player put aside during role selection; AI_Play_Role leaves them out of the
    /// Assassin's and Thief's target lists.
    /// </summary>
    public List<byte> droppedRole = new List<byte>();

    /// <summary>
    /// BASIC keeps the random role, put-aside and target choices and builds the most valuable
    /// affordable card; any higher level runs the rule chains below, and EXPERT also raises
    /// SelectTarget's chance of aiming at an opponent role from 0.85 to 0.95.
    /// </summary>
    public eTYPE m_Type;

    public void Awake()
    {
        Instance = this;
    }

    public void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// The computer is always index 1 of GServer's player array and its opponent index 0; every
    /// decision below reads both through these two properties.
    /// </summary>
    public GServerPlayer AI
    {
        get { return GServer.Instance.m_Players[1]; }
    }
    public GServerPlayer Opponent
    {
        get { return GServer.Instance.m_Players[0]; }
    }

    /// <summary>
    /// Calls the named method of this component after a random delay. In an AI game the upper bound
    /// is fixed at 2 seconds and max is ignored: Action("AI_Build", 1, 5) waits 1 to 2 seconds
    /// there, otherwise 1 to 5.
    /// </summary>
    public void Action(string func, float min, float max)
    {
        if (GCitadel.Instance.gameType == eGAME_TYPE.AI)
            Invoke(func, UnityEngine.Random.Range(min, 2.0f));
        else
            Invoke(func, UnityEngine.Random.Range(min, max));
    }

    /// <summary>
    /// Chooses the role to keep and, when needed, one to put aside from the roles still offered. A
    /// random pick is made first; above BASIC a chain of checks on buildings, gold, cards and score
    /// replaces it, and the first check that matches wins, so branch order sets priority.
    /// </summary>
    public void AI_Select_Char()
    {
        List<byte> list = new List<byte>();
        // Works on a copy, so removing the pick further down leaves the selector's own list
        // untouched.
        list.AddRange(GServer.Instance.m_RoleSelector.list.ToArray());
        byte pick = list[Random.Range(0, list.Count)];

        // Passing 0 gold finds a building that can be destroyed at no cost; NONE means there is
        // none. my_cheapest does the same for this side's own buildings.
        GCard.eCARD cheapest = CheapestBuildingToDestroy(Opponent.m_Build, 0);
        GCard.eCARD my_cheapest = CheapestBuildingToDestroy(AI.m_Build, 0);
        int income_count;
        int op_income_count;
        // MostGoldBuilding picks an offered role for the given buildings and reports a count
        // through the out parameter; branches below treat NONE as no candidate and compare the
        // count against 0 or 1.
        GRole.eTYPE income_role = GCard.MostGoldBuilding(list, AI.m_Build, out income_count);
        GRole.eTYPE op_income_role = GCard.MostGoldBuilding(list, Opponent.m_Build, out op_income_count);

        if (m_Type > eTYPE.BASIC)
        {
            // With 7 buildings, something buildable at gold + 2, and a higher score, the
            // Assassin is taken.
            if (list.Contains((byte)GRole.eTYPE._1_ASSASSIN) && AI.m_Build.Count == 7 && HasCardToBuild(AI.m_Card, AI.m_Build, AI.gold + 2) && GCard.SCore(AI.m_Build) > GCard.SCore(Opponent.m_Build))
            {
                pick = (byte)GRole.eTYPE._1_ASSASSIN;
                Debug.Log("내가 이기고 있다. 바로 끝내버린다.");
            }
            else if (list.Contains((byte)GRole.eTYPE._1_ASSASSIN) && op_income_count > 0 && Opponent.m_Role.Contains((byte)op_income_role))
            {
                pick = (byte)GRole.eTYPE._1_ASSASSIN;
                Debug.Log("상대가 최대영지를 가지고있으면암살");
            }
            else if(list.Contains((byte)GRole.eTYPE._8_WARLORD) && cheapest != GCard.eCARD.NONE && GCard.GoldBuildingCount(GCard.eTYPE.WARLORD, AI.m_Build) > 0 && Opponent.IsDistructable())
            {
                pick = (byte)GRole.eTYPE._8_WARLORD;
                Debug.Log("쉽게 부실 영지가 있으면서 나는 영지를 가지고 있다");
            }
            else if (list.Contains((byte)GRole.eTYPE._7_ARCHITECT) && AI.gold > 4)
            {
                pick = (byte)GRole.eTYPE._7_ARCHITECT;
                Debug.Log("돈이 엄청 많다.");
            }
            else if (list.Contains((byte)GRole.eTYPE._8_WARLORD) && AI.gold > 6 && Opponent.IsDistructable())
            {
                pick = (byte)GRole.eTYPE._8_WARLORD;
                Debug.Log("돈이 엄청 많으니 부신다.");
            }
            else if (list.Contains((byte)GRole.eTYPE._2_THIEF) && Random.value < 0.8f && Opponent.gold > AI.gold + 2 && AI.gold <= 2)
            {
                pick = (byte)GRole.eTYPE._2_THIEF;
                Debug.Log("상대돈이 많으면 훔친다");
            }
            else if(income_count > 1 && income_role != GRole.eTYPE.NONE)
            {
                pick = (byte)income_role;
                Debug.Log("영지 많은 수");
            }
            else if (list.Contains((byte)GRole.eTYPE._5_BISHOP) && my_cheapest != GCard.eCARD.NONE && GCard.GoldBuildingCount(GCard.eTYPE.BISHOP, AI.m_Build) > 0)
            {
                pick = (byte)GRole.eTYPE._5_BISHOP;
                Debug.Log("쉽게 부서질 영지가 있으면서 나는 영지를 가지고 있다");
            }
            else if(list.Contains((byte)GRole.eTYPE._3_MAGICIAN) && (BuildibleCount(AI.m_Card, AI.m_Build, AI.gold + 2) == 0 && Opponent.m_Card.Count > 1 || Opponent.m_Card.Count >= AI.m_Card.Count + 2 && AI.m_Card.Count < 4))
            {
                pick = (byte)GRole.eTYPE._3_MAGICIAN;
                Debug.Log("상대가 나보다 카드가 2장이상 많으면");
            }
            else if(list.Contains((byte)GRole.eTYPE._8_WARLORD) && cheapest != GCard.eCARD.NONE && Opponent.IsDistructable())
            {
                pick = (byte)GRole.eTYPE._8_WARLORD;
                Debug.Log("상대카드중 0로 부실수있다");
            }
            else if (income_role != GRole.eTYPE.NONE)
            {
                pick = (byte)income_role;
                Debug.Log("영지 1개 이상");
            }
            else if(list.Contains((byte)GRole.eTYPE._7_ARCHITECT) && AI.m_Card.Count < 3)
            {
                pick = (byte)GRole.eTYPE._7_ARCHITECT;
                Debug.Log("지을 건물카드가 없다");
            }
            else if (list.Contains((byte)GRole.eTYPE._1_ASSASSIN) && Opponent.m_Role.Contains((byte)GRole.eTYPE._3_MAGICIAN))
            {
                pick = (byte)GRole.eTYPE._1_ASSASSIN;
                Debug.Log("상대편이 카드바꾸려는거 방어");
            }
            else if (list.Contains((byte)GRole.eTYPE._1_ASSASSIN) && Random.value < 0.2f)
            {
                pick = (byte)GRole.eTYPE._1_ASSASSIN;
                Debug.Log("20% 확률로 암살");
            }
            else if(list.Contains((byte)GRole.eTYPE._5_BISHOP) && my_cheapest != GCard.eCARD.NONE && Opponent.m_Role.Contains((byte)GRole.eTYPE._8_WARLORD))
            {
                pick = (byte)GRole.eTYPE._5_BISHOP;
                Debug.Log("비숍 방어");
            }
            else if(list.Contains((byte)GRole.eTYPE._7_ARCHITECT) && AI.m_Card.Count < 2)
            {
                pick = (byte)GRole.eTYPE._7_ARCHITECT;
                Debug.Log("지을 건물카드가 1장");
            }
            else
            {
                Debug.Log("그냥 선택");
                // The fallback prefers the King only when actor 0 goes first, then the Merchant,
                // Assassin, Thief and Warlord; if none remain, the random pick stands.
                if (list.Contains((byte)GRole.eTYPE._4_KING) && GServer.Instance.m_firstActorNr == 0)
                    pick = (byte)GRole.eTYPE._4_KING;
                else if (list.Contains((byte)GRole.eTYPE._6_MERCHANT))
                    pick = (byte)GRole.eTYPE._6_MERCHANT;
                else if (list.Contains((byte)GRole.eTYPE._1_ASSASSIN))
                    pick = (byte)GRole.eTYPE._1_ASSASSIN;
                else if (list.Contains((byte)GRole.eTYPE._2_THIEF))
                    pick = (byte)GRole.eTYPE._2_THIEF;
                else if (list.Contains((byte)GRole.eTYPE._8_WARLORD))
                    pick = (byte)GRole.eTYPE._8_WARLORD;
            }
        }

        // With 7 or 2 roles left only a pick is sent and NONE is passed as the put-aside slot;
        // otherwise a second role is chosen from what remains.
        if(list.Count == 7 || list.Count == 2)
            AICommand(eOP_GAME.SELECT_CHAR, pick, (byte)GRole.eTYPE.NONE);
        else
        {
            // The pick is removed first, and every later choice checks list.Contains, so the
            // put-aside role always differs from the kept one.
            list.Remove(pick);
            byte pop = list[Random.Range(0, list.Count)];
            if (m_Type > eTYPE.BASIC)
            {
                // my_role_check holds this side's roles after the pick; a count of 2 means one
                // role was already held before this pick.
                List<byte> my_role_check = new List<byte>();
                my_role_check.AddRange(AI.m_Role.ToArray());
                my_role_check.Add(pick);
                // The role that pays the opponent most is put aside first, provided it pays for 2
                // or more of their buildings.
                if (list.Contains((byte)op_income_role) && op_income_count >=2)
                {
                    pop = (byte)op_income_role;
                    Debug.Log("DROP: 상대편 모스트 영지");
                }
                else if(list.Contains((byte)GRole.eTYPE._5_BISHOP) && my_role_check.Contains((byte)GRole.eTYPE._8_WARLORD) && cheapest != GCard.eCARD.NONE)
                {
                    pop = (byte)GRole.eTYPE._5_BISHOP;
                    Debug.Log("DROP: 상대편이 내 공격을 비숍방어");
                }
                else if(list.Contains((byte)GRole.eTYPE._3_MAGICIAN) && AI.m_Card.Count >= Opponent.m_Card.Count + 2)
                {
                    pop = (byte)GRole.eTYPE._3_MAGICIAN;
                    Debug.Log("DROP: 매지션");
                }
                else if(list.Contains((byte)GRole.eTYPE._8_WARLORD) && my_cheapest != GCard.eCARD.NONE && my_role_check.Count == 2)
                {
                    pop = (byte)GRole.eTYPE._8_WARLORD;
                    Debug.Log("DROP: 워로드");
                }
                else if(list.Contains((byte)income_role) && income_role != GRole.eTYPE.NONE)
                {
                    pop = (byte)income_role;
                    Debug.Log("DROP: 영지");
                }
                else if(list.Contains((byte)GRole.eTYPE._7_ARCHITECT) && AI.m_Card.Count > 2 && Opponent.m_Card.Count <= 2)
                {
                    pop = (byte)GRole.eTYPE._7_ARCHITECT;
                    Debug.Log("DROP: 건축가");
                }
                else if(list.Contains((byte)GRole.eTYPE._2_THIEF) && AI.gold > 2)
                {
                    pop = (byte)GRole.eTYPE._2_THIEF;
                }
                else if(list.Contains((byte)GRole.eTYPE._8_WARLORD) && my_cheapest != GCard.eCARD.NONE)
                {
                    pop = (byte)GRole.eTYPE._8_WARLORD;
                    Debug.Log("DROP: 워로드2");
                }
                else if(my_role_check.Count == 2)
                {
                    if (list.Contains((byte)GRole.eTYPE._5_BISHOP) && my_role_check.Contains((byte)GRole.eTYPE._8_WARLORD))
                        pop = (byte)GRole.eTYPE._5_BISHOP;
                    else if (list.Contains((byte)GRole.eTYPE._4_KING) && GServer.Instance.m_firstActorNr == 1)
                        pop = (byte)GRole.eTYPE._4_KING;
                    else if (list.Contains((byte)GRole.eTYPE._1_ASSASSIN))
                        pop = (byte)GRole.eTYPE._1_ASSASSIN;
                    else if (list.Contains((byte)GRole.eTYPE._2_THIEF))
                        pop = (byte)GRole.eTYPE._2_THIEF;
                }
                else if (list.Contains((byte)GRole.eTYPE._4_KING) && GServer.Instance.m_firstActorNr == 1)
                    pop = (byte)GRole.eTYPE._4_KING;
            }
            // Recorded before sending so AI_Play_Role can later leave this role out of Assassin
            // and Thief targets.
            droppedRole.Add(pop);
            AICommand(eOP_GAME.SELECT_CHAR, pick, pop);
        }
    }

    /// <summary>
    /// Picks only a role to put aside, using one random draw: below 0.5 the first chain runs, from
    /// 0.5 to 0.95 a second chain that tries the opponent's income role only last, and from 0.95 up
    /// the random role stands. Example: rand 0.3 with an opponent count of 3 gives op_income_role.
    /// </summary>
    public byte Drop()
    {
        List<byte> list = new List<byte>();
        list.AddRange(GServer.Instance.m_RoleSelector.list.ToArray());

        int op_income_count;
        GCard.eCARD my_cheapest = CheapestBuildingToDestroy(AI.m_Build, 0);
        GRole.eTYPE op_income_role = GCard.MostGoldBuilding(list, Opponent.m_Build, out op_income_count);
        byte pop = list[Random.Range(0, list.Count)];

        float rand = Random.value;
        if (rand < 0.5f)
        {
            if (op_income_count >= 2)
                pop = (byte)op_income_role;
            else if (AI.m_Card.Count >= Opponent.m_Card.Count + 2)
                pop = (byte)GRole.eTYPE._3_MAGICIAN;
            else if (my_cheapest != GCard.eCARD.NONE && GCard.GoldBuildingCount(GCard.eTYPE.WARLORD, AI.m_Build) == 0)
                pop = (byte)GRole.eTYPE._8_WARLORD;
            else if (op_income_role != GRole.eTYPE.NONE)
                pop = (byte)op_income_role;
            else if (AI.m_Card.Count > 2 && Opponent.m_Card.Count <= 2)
                pop = (byte)GRole.eTYPE._7_ARCHITECT;
            else if (AI.gold > Opponent.gold + 2)
                pop = (byte)GRole.eTYPE._2_THIEF;
            else if (my_cheapest != GCard.eCARD.NONE && GCard.GoldBuildingCount(GCard.eTYPE.WARLORD, AI.m_Build) == 0)
                pop = (byte)GRole.eTYPE._8_WARLORD;
        }
        else if(rand < 0.95)
        {
            if(AI.m_Card.Count >= Opponent.m_Card.Count + 2)
                pop = (byte)GRole.eTYPE._3_MAGICIAN;
            else if (my_cheapest != GCard.eCARD.NONE && GCard.GoldBuildingCount(GCard.eTYPE.WARLORD, AI.m_Build) == 0)
                pop = (byte)GRole.eTYPE._8_WARLORD;
            else if (AI.m_Card.Count > 2 && Opponent.m_Card.Count <= 2)
                pop = (byte)GRole.eTYPE._7_ARCHITECT;
            else if (AI.gold > Opponent.gold + 2)
                pop = (byte)GRole.eTYPE._2_THIEF;
            else
            {
                // Half the time the random role stands here; otherwise the Warlord or the
                // opponent's income role replaces it when available.
                if (Random.value < 0.5f) return pop;
                if (my_cheapest != GCard.eCARD.NONE)
                    pop = (byte)GRole.eTYPE._8_WARLORD;
                else if (op_income_role != GRole.eTYPE.NONE)
                    pop = (byte)op_income_role;
            }
        }

        return pop;
    }

    public void AI_Select_get()//gold, card
    {
        // Gold is taken when the hand has more than 2 cards or some unbuilt card costs at most
        // gold + 2; otherwise cards are drawn. Example: one card costing 5 with 2 gold gives 5 >
        // 4, so cards are drawn.
        if (AI.m_Card.Count == 8 || AI.m_Card.Count > 2 || HasCardToBuild(AI.m_Card, AI.m_Build, AI.gold + 2))
        {
            AICommand(eOP_GAME.SELECT_GET_GOLD);
        }
        else
        {
            // Owning the Observatory raises the number of cards drawn from 2 to 3.
            byte Count = 2;
            if(AI.m_Build.Contains((byte)GCard.eCARD.OBSERVATORY))
            {
                Count = 3;
            }
            
            // The byte array lists indices of drawn cards to keep: only the first, or the first
            // two when GetCardCount allows 2.
            if (GetCardCount() == 1)
                AICommand(eOP_GAME.SELECT_GET_CARD, Count, new byte[] { 0 });
            else
                AICommand(eOP_GAME.SELECT_GET_CARD, Count, new byte[] { 0, 1 });
        }
    }
    
    /// <summary>
    /// Owning the Library lets two cards be kept, except with 7 cards in hand, where only one is
    /// kept.
    /// </summary>
    public int GetCardCount()
    {
        if (AI.m_Card.Count == 7)
            return 1;
        if (AI.m_Build.Contains((byte)GCard.eCARD.LIBRARY))
            return 2;

        return 1;
    }

    /// <summary>
    /// Uses the power of GServer.m_CurrentRole. Power commands go through AICommandNotFinish, which
    /// schedules AI_Build afterwards; branches with no power to use call AI_Build at once.
    /// </summary>
    public void AI_Play_Role()
    {
        switch ((GRole.eTYPE)GServer.Instance.m_CurrentRole)
        {
            case GRole.eTYPE._1_ASSASSIN:
                {
                    List<byte> list = new List<byte>();
                    // Candidates are role ids 1 to 7 that this side neither holds nor put aside.
                    for (byte i = 1; i < 8; i++)
                    {
                        if (AI.m_Role.Contains(i)) continue;
                        if (droppedRole.Contains(i)) continue;
                        list.Add(i);
                    }
                    byte selectedRole = SelectTarget(list);
                    AICommandNotFinish(eOP_GAME.KILL, selectedRole);
                }
                break;
            case GRole.eTYPE._2_THIEF:
                {
                    List<byte> list = new List<byte>();
                    // Thief candidates start at 2 and also skip the role stored in
                    // GServer.m_KilledRole.
                    for (byte i = 2; i < 8; i++)
                    {
                        if (AI.m_Role.Contains(i)) continue;
                        if (GServer.Instance.m_KilledRole == i) continue;
                        if (droppedRole.Contains(i)) continue;
                        list.Add(i);
                    }
                    byte selectedRole = SelectTarget(list);
                    AICommandNotFinish(eOP_GAME.STEAL, selectedRole);
                }
                break;
            case GRole.eTYPE._3_MAGICIAN:
                {
                    // Hands are swapped when the opponent holds more cards than this side, or more
                    // than GCard.BuildableCount reports for this side's hand; otherwise building
                    // goes ahead.
                    if (Opponent.m_Card.Count > AI.m_Card.Count || Opponent.m_Card.Count > GCard.BuildableCount(AI.m_Card, AI.m_Build))
                        AICommandNotFinish(eOP_GAME.CHANGE, true);
                    else
                        AI_Build();
                }
                break;
            case GRole.eTYPE._8_WARLORD:
                // Skips destruction when the rival has 8 buildings, or holds the Bishop and it was
                // not killed.
                if (Opponent.m_Build.Count == 8 || Opponent.m_Role.Contains((byte)GRole.eTYPE._5_BISHOP) && GServer.Instance.m_KilledRole != (byte)GRole.eTYPE._5_BISHOP)
                {
                    AI_Build();
                }
                else
                {
                    // First tries a building the opponent loses at no cost.
                    GCard.eCARD selected_card = CheapestBuildingToDestroy(Opponent.m_Build, 0);
                    if (selected_card != GCard.eCARD.NONE)
                        AICommandNotFinish(eOP_GAME.DESTROY, true, (byte)selected_card);
                    else
                    {
                        //부술게 없는데 내 점수가 낮을 때
                        if (GCard.SCore(AI.m_Build) < GCard.SCore(Opponent.m_Build) && GCard.Has5TypeBuilding(Opponent.m_Build))
                        {
                            // When behind on score and Has5TypeBuilding is true for the opponent,
                            // the building CheapestBuidingToBreak5Type finds within this side's
                            // gold is tried next.
                            selected_card = GCard.CheapestBuidingToBreak5Type(Opponent.m_Build, AI.gold);
                            if (selected_card != GCard.eCARD.NONE)
                            {
                                AICommandNotFinish(eOP_GAME.DESTROY, true, (byte)selected_card);
                                // break leaves the whole switch, so AI_Build is not called here;
                                // AICommandNotFinish has already scheduled it.
                                break;
                            }
                        }
                        // Owning the Mechanic Barrier skips the paid destruction.
                        if (!AI.m_Build.Contains((byte)GCard.eCARD.MECHANIC_BARRIER))//용이 있으면 패스
                        {
                            // Last attempt: any opponent building destroyable with the gold on
                            // hand, lowest value first.
                            selected_card = CheapestBuildingToDestroy(Opponent.m_Build, AI.gold);
                            if (selected_card != GCard.eCARD.NONE)
                            {
                                AICommandNotFinish(eOP_GAME.DESTROY, true, (byte)selected_card);
                                break;
                            }
                        }
                        AI_Build();
                    }
                }
                break;
            default:
                AI_Build();
                break;
        }
    }

    /// <summary>
    /// Picks the Assassin or Thief target. BASIC keeps a random candidate; above it, with chance
    /// 0.85 (0.95 for EXPERT), the opponent's first role is taken if it is a candidate, otherwise
    /// the opponent's second role.
    /// </summary>
    byte SelectTarget(List<byte> list)
    {
        byte target = list[Random.Range(0, list.Count)];
        if (m_Type > eTYPE.BASIC)
        {
            float chance = 0.85f;
            if (m_Type == eTYPE.EXPERT)
                chance = 0.95f;

            if (Random.value <= chance)
            {
                if (list.Contains(Opponent.m_Role[0]))
                    target = Opponent.m_Role[0];
                else
                    target = Opponent.m_Role[1];
            }
        }

        return target;
    }

    /// <summary>
    /// Builds one card per call; AICommandNotFinish reschedules this method after each BUILD
    /// command, so it repeats until one of the end checks sends TURN_END.
    /// </summary>
    public void AI_Build()
    {
        // The default is the most valuable affordable unbuilt card; NONE here ends the turn before
        // the level-based choices are tried.
        GCard.eCARD card_to_build = BiggestCardToBuild(GCard.eTYPE.NONE);
        // The turn ends at 8 buildings, after 3 builds, with nothing affordable, or after 1 build
        // unless the Architect is current.
        if (AI.m_Build.Count == 8 || GServer.Instance.m_BuildCount == 3 || card_to_build == GCard.eCARD.NONE || GServer.Instance.m_CurrentRole != (byte)GRole.eTYPE._7_ARCHITECT && GServer.Instance.m_BuildCount == 1)
        {
            AICommand(eOP_GAME.TURN_END);
        }
        else
        {
            // Above BASIC, a card completing a fifth type wins, then a card of the type whose gold
            // buildings this side owns most.
            if (m_Type > eTYPE.BASIC)
            {
                if (SelectCardToComplete5Type() != GCard.eCARD.NONE)
                    card_to_build = SelectCardToComplete5Type();
                else if (SelectSameBuilding() != GCard.eCARD.NONE)
                    card_to_build = SelectSameBuilding();
            }
            AICommandNotFinish(eOP_GAME.BUILD, (byte)card_to_build);
        }
    }
    
    /// <summary>
    /// Packs a command for GServer.HandleCmd: key 0 holds the command as a byte, key 1 always holds
    /// 1, and parameters follow at keys 2, 3 and on in call order. Example: AICommand(SELECT_CHAR,
    /// pick, pop) gives {0: SELECT_CHAR, 1: 1, 2: pick, 3: pop}.
    /// </summary>
    public void AICommand(eOP_GAME cmd, params object[] parameters)
	{
		Dictionary<byte, object> ht = new Dictionary<byte, object>();
		ht.Add((byte)0, (byte)cmd);
		ht.Add((byte)1, (byte)1);

		if (parameters != null)
		{
			byte i = 2;
			foreach (var item in parameters)
			{
				ht.Add(i, item);
				i++;
			}
		}
		GServer.Instance.HandleCmd(ht);
    }

    /// <summary>
    /// Sends the command, then schedules AI_Build so the turn goes on: after 2 seconds in an AI
    /// game, otherwise after the integer Random.Range result, 2 to 5 seconds.
    /// </summary>
    public void AICommandNotFinish(eOP_GAME cmd, params object[] parameters)
    {
        AICommand(cmd, parameters);
        if(GCitadel.Instance.gameType == eGAME_TYPE.AI)
            Invoke("AI_Build", 2.0f);
        else
            Invoke("AI_Build", Random.Range(2, 6));
    }

    /// <summary>
    /// Returns the highest-value card in hand that is not already built and whose BUY_VALUE fits
    /// this side's gold, limited to type t unless t is NONE. Only a strictly greater value replaces
    /// the choice, so ties keep the earlier card, a value of 0 is never chosen, and NONE means
    /// nothing qualifies.
    /// </summary>
    public GCard.eCARD BiggestCardToBuild(GCard.eTYPE t)//가장 높은 가치 카드
    {
        GCard.eCARD result = GCard.eCARD.NONE;
        int MaxValue = 0;
        for (int i = 0; i < AI.m_Card.Count; i++)
        {
            GCard.eCARD card = (GCard.eCARD)AI.m_Card[i];
            int value = GCard.VALUE(card);

            if (t != GCard.eTYPE.NONE)
            {
                if (GCard.Type(card) != t)
                    continue;
            }
            if (AI.m_Build.Contains(AI.m_Card[i])) continue;
            if (GCard.BUY_VALUE(card) > AI.gold) continue;
            if (value > MaxValue)
            {
                result = card;
                MaxValue = value;
            }
        }
        return result;
    }

    /// <summary>
    /// With four types built, the first loop type the computer does not have yet gets the biggest
    /// card. Only types 0..4 are checked.
    /// </summary>
    public GCard.eCARD SelectCardToComplete5Type()
    {
        // The first type with no building decides the result, so if no affordable card of that
        // type is in hand NONE comes back and AI_Build moves on to SelectSameBuilding.
        if(GCard.TypeCount(AI.m_Build) == 4)
        {
            for (GCard.eTYPE i = GCard.eTYPE.BISHOP; i < GCard.eTYPE.NUM; i++)
            {
                if(GCard.CardCount(AI.m_Build, i) == 0)
                {
                    return BiggestCardToBuild(i);
                }
            }
        }
        return GCard.eCARD.NONE;
    }

    /// <summary>
    /// Picks the biggest affordable card of the type, among types present in hand, with the most
    /// gold buildings; with more than 6 buildings it gives NONE.
    /// </summary>
    public GCard.eCARD SelectSameBuilding()
    {
        if (AI.m_Build.Count > 6) return GCard.eCARD.NONE;
        GCard.eCARD result = GCard.eCARD.NONE;
        int max_count = 0;
        for (GCard.eTYPE i = GCard.eTYPE.BISHOP; i < GCard.eTYPE.NUM; i++)
        {
            if (GCard.CardCount(AI.m_Card, i) == 0) continue;
            // Strict > with max_count starting at 0 means a type needs at least one gold building,
            // and ties keep the earlier type.
            if (GCard.GoldBuildingCount(i, AI.m_Build) > max_count)
            {
                result = BiggestCardToBuild(i);
                max_count = GCard.GoldBuildingCount(i, AI.m_Build);
            }
        }
        // Holding the Architect always keeps the type-matching choice.
        if (AI.m_Role.Contains((byte)GRole.eTYPE._7_ARCHITECT)) return result;

        // Without the Architect, the overall biggest card wins only when its value beats the type
        // card's by more than 1: values 3 and 5 take the overall card, 3 and 4 keep the type card.
        GCard.eCARD result2 = BiggestCardToBuild(GCard.eTYPE.NONE);
        if (result2 == result)
            return result;
        if (GCard.VALUE(result2) > GCard.VALUE(result) + 1)
            return result2;

        return result;
    }

    /// <summary>
    /// Among buildings whose DESTROY_GOLD is within gold, returns the one with the lowest VALUE,
    /// the first one on ties, or NONE; called with 0 it tells whether a free destruction exists.
    /// </summary>
    public static GCard.eCARD CheapestBuildingToDestroy(List<byte> build, int gold)
    {
        GCard.eCARD result = GCard.eCARD.NONE;
        for (int i = 0; i < build.Count; i++)
        {
            GCard.eCARD d = (GCard.eCARD)build[i];

            if (GCard.DESTROY_GOLD(build, d) > gold)
                continue;

            if (result == GCard.eCARD.NONE)
                result = d;

            if (GCard.VALUE(d) < GCard.VALUE(result))
                result = d;
        }
        return result;
    }

    /// <summary>
    /// Returns the non-SPECIAL type with the most buildings, ties going to the earlier type, or NUM
    /// when every count is 0.
    /// </summary>
    public static GCard.eTYPE Most(List<byte> build)
    {
        GCard.eTYPE selected_type = GCard.eTYPE.NUM;
        int MaxCount = 0;
        for (GCard.eTYPE t = GCard.eTYPE.BISHOP; t < GCard.eTYPE.NUM; t++)//모든 카드 색상
        {
            if (t == GCard.eTYPE.SPECIAL) continue;
            int count = GCard.CardCount(build, t);
            if (count > MaxCount)
            {
                MaxCount = count;
                selected_type = t;
            }
        }
        return selected_type;
    }

    /// <summary>
    /// True as soon as one unbuilt card in hand costs at most gold; callers in this class pass gold
    /// + 2.
    /// </summary>
    public static bool HasCardToBuild(List<byte> card, List<byte> build, int gold) {
		for (int i = 0; i < card.Count; i++)
		{
			if (build.Contains(card[i]))
				continue;
			if (GCard.BUY_VALUE((GCard.eCARD)card[i]) <= gold)
				return true;
		}
		return false;
	}
    /// <summary>
    /// Counts the cards HasCardToBuild would accept; two copies of the same unbuilt card each
    /// count.
    /// </summary>
    public static int BuildibleCount(List<byte> card, List<byte> build, int gold)
    {
        int ret = 0;
        for (int i = 0; i < card.Count; i++)
        {
            if (build.Contains(card[i])) continue;
            if (GCard.BUY_VALUE((GCard.eCARD)card[i]) <= gold)
                ret++;
        }
        return ret;
    }
}
