/*
 * Runs the game rules locally for two players. OpGame commands arrive in inputCMD, and Update
 * passes each one to HandleCmd, which changes player, deck and role-selector state and emits
 * events through SendServerEvt. Those events land in outputCMD, which the same Update drains into
 * GCitadel.HandleCmd; they are also sent over GNetPeer when no GAI exists. GameStart must run
 * first because it creates both players. A round runs from NewRound through SELECT_CHAR picks to
 * RoleSelectGet, which plays each remaining role until it gets NONE and then starts the next
 * round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 서버의 역할도 하고 AI의 역할도 하는 컴포넌트 
/// 서버는 유저의 정보를 모르니... 
/// </summary>
public class GServer : MonoBehaviour
{
    public static GServer Instance;

    /// <summary>
    /// Role being played at the moment, set by RoleSelectGet. It is NONE between rounds.
    /// </summary>
    public byte m_CurrentRole;
    public byte m_BuildCount; //이번 턴에 건축한 건물의 수
    /// <summary>
    /// The killed and stolen roles hold NONE until chosen. They are reset in GameStart and at every
    /// round end.
    /// </summary>
    public byte m_KilledRole = (byte)GRole.eTYPE.NONE;
    public byte m_StealedRole= (byte)GRole.eTYPE.NONE;
    /// <summary>
    /// Starts as a random 0 or 1. At each round end it moves to whichever player held the King.
    /// </summary>
    public byte m_firstActorNr;

    GCard m_Deck = new GCard();
    public GPlayers m_Players = new GPlayers();
    public GRoleSelector m_RoleSelector = new GRoleSelector();

    /// <summary>
    /// Both queues are FIFO. Commands queue here and the resulting events queue in outputCMD.
    /// </summary>
    public Queue<Dictionary<byte, object>> inputCMD = new Queue<Dictionary<byte, object>>();
    public Queue<Dictionary<byte, object>> outputCMD = new Queue<Dictionary<byte, object>>();

    public void Awake()
    {
        Instance = this;
    }

    public void OnDestroy()
    {
        Instance = null;
    }


    public void Update()
    {
        // Input is drained before output, so events produced by these commands reach GCitadel in
        // the same frame.
        while (inputCMD.Count != 0)
        {
            HandleCmd(inputCMD.Dequeue());
        }

        while (outputCMD.Count != 0)
        {
            GCitadel.Instance.HandleCmd(outputCMD.Dequeue());
        }

    }



    public void GameStart(string nick1, string nick2)
    {
        m_KilledRole = (byte)GRole.eTYPE.NONE;
        m_StealedRole = (byte)GRole.eTYPE.NONE;
        m_CurrentRole = (byte)GRole.eTYPE.NONE;

        // Each player starts with 2 gold and 4 cards, popped alternately from the deck. The actor
        // numbers match the player indexes 0 and 1.
        m_Players[0] = new GServerPlayer() { gold = 2, nick = nick1, actorNr = 0 };
        m_Players[1] = new GServerPlayer() { gold = 2, nick = nick2, actorNr = 1 };
        for (int i=0; i<4; ++i)
        {
            m_Players[0].m_Card.Add((byte)m_Deck.Pop());
            m_Players[1].m_Card.Add((byte)m_Deck.Pop());
        }
        // Range with int arguments excludes 10000, so the result modulo 2 is 0 or 1.
        m_firstActorNr = (byte)(UnityEngine.Random.Range(0 ,10000) % 2);

        SendServerEvt(eGAME_SERVER_EVT.GAME_START, m_Players[0].nick, m_Players[1].nick, 
                      m_Players[0].m_Card.ToArray(), m_Players[1].m_Card.ToArray());

        // The selector is reset before NewRound because NewRound sends m_RoleSelector.list as the
        // roles available to pick.
        m_RoleSelector.Reset();

        NewRound(m_firstActorNr);
    }

    public void HandleCmd(Dictionary<byte, object> param)
    {
        // Key 0 holds the opcode and key 1 the actor number, as OpGame builds them. The unbox
        // casts need these values boxed as byte.
        eOP_GAME opCode = (eOP_GAME)(byte)param[(byte)0];
        byte myActorNr = (byte)param[(byte)1];

        GServerPlayer sp = m_Players[myActorNr];

        switch (opCode)
        {
            case eOP_GAME.SELECT_CHAR:
                // Key 2 holds the picked role and key 3 a second value for Select. The role is
                // also recorded in the player's m_Role list.
                byte selectRole = (byte)param[(byte)2];
                sp.m_Role.Add(selectRole);
                m_RoleSelector.Select(selectRole, (byte)param[(byte)3]);

                // Turns alternate between the two actors, so 0 goes to 1 and 1 goes to 0.
                byte nextActor = (byte)((myActorNr + 1) % 2);
                SendServerEvt(eGAME_SERVER_EVT.ROLE_SELETED, selectRole, nextActor, m_RoleSelector.list.ToArray());

                if (m_RoleSelector.list.Count == 1)
                {
                    //8장 이 사용된 경우 바로 게임 스타트
                    RoleSelectGet();
                }
                else if (GAI.Instance != null && nextActor == 1)
                {
                    // On the AI's first pick of the round (no roles held yet), Action gets a wider
                    // value pair than on later picks.
                    if (GAI.Instance.AI.m_Role.Count == 0)
                        GAI.Instance.Action("AI_Select_Char", 2.0f, 8.0f);
                    else
                        GAI.Instance.Action("AI_Select_Char", 1.0f, 5.0f);
                }
                break;

            case eOP_GAME.SELECT_GET_GOLD:
                // Taking gold adds 2. The event carries the current role, true for the gold path,
                // and the new total as a byte.
                sp.gold += 2;
                SendServerEvt(eGAME_SERVER_EVT.SELECT_GET, m_CurrentRole, true, (byte)sp.gold);
                if (GAI.Instance != null && sp.actorNr==1)
                {
                    GAI.Instance.Action("AI_Play_Role", 1.0f, 5.0f);
                }
                break;

            case eOP_GAME.SELECT_GET_CARD:
                // Key 2 is how many cards were shown and key 3 the indexes the player kept. Each
                // index from 0 to count-1 either pops a card into the hand or drops one, so
                // exactly count deck cards are used. For count 2 with selectCard {1}, index 0
                // drops and index 1 pops.
                byte count = (byte)param[(byte)2];
                byte[] selectCard = param[(byte)3] as byte[]; 

                List<byte> deckDrawCard = new List<byte>();
                for (byte i = 0; i < count; i++)
                {
                    if (selectCard.Contains(i))
                    {
                        var card = (byte)m_Deck.Pop();
                        deckDrawCard.Add(card);
                        sp.m_Card.Add(card);
                    }
                    else
                    {
                        m_Deck.Drop();
                    }
                }
                // False marks the card path, and the drawn cards replace the gold total in the
                // event.
                SendServerEvt(eGAME_SERVER_EVT.SELECT_GET, m_CurrentRole, false, deckDrawCard.ToArray());
                if (GAI.Instance != null && sp.actorNr == 1)
                {
                    GAI.Instance.Action("AI_Play_Role", 1.0f, 5.0f);
                }
                break;

            case eOP_GAME.KILL:
                m_KilledRole = (byte)param[(byte)2];
                m_RoleSelector.selectedRole.Remove(m_KilledRole);
                SendServerEvt(eGAME_SERVER_EVT.KILL, m_KilledRole);
                break;

            case eOP_GAME.STEAL:
                // RoleSelectGet reads this: when the stolen role comes up, its player's gold goes
                // to the opponent.
                m_StealedRole = (byte)param[(byte)2];
                SendServerEvt(eGAME_SERVER_EVT.STEAL, m_StealedRole);
                break;

            case eOP_GAME.CHANGE:

                // True swaps whole hands with the opponent. False swaps the player's hand for new
                // deck cards.
                bool bAll = (bool)param[(byte)2];
                if (bAll)
                {
                    // Both hands are copied with ToArray before either is cleared, so neither copy
                    // is lost.
                    var myCard = sp.m_Card.ToArray();
                    var op = m_Players.Opponent(sp);
                    var opCard = op.m_Card.ToArray();

                    sp.m_Card.Clear();
                    op.m_Card.Clear();

                    sp.m_Card.AddRange(opCard);
                    op.m_Card.AddRange(myCard);

                    SendServerEvt(eGAME_SERVER_EVT.CHANGE, bAll, sp.m_Card.ToArray(), op.m_Card.ToArray());
                }
                else
                {
                    var old = sp.m_Card.ToArray();
                    sp.m_Card.Clear();

                    // Each old card is replaced by one popped card and then dropped. A hand of 3
                    // ends as 3 new cards, with 3 cards discarded.
                    for (int i = 0; i < old.Length; ++i)
                    {
                        sp.m_Card.Add((byte)m_Deck.Pop());
                        m_Deck.Drop(old[i]);
                    }
                    SendServerEvt(eGAME_SERVER_EVT.CHANGE, bAll, sp.m_Card.ToArray());
                }
                break;

            case eOP_GAME.DESTROY:
                bool isOpponent = (bool)param[(byte)2];
                byte selectedCard = (byte)param[(byte)3];

                // The destroyed card goes to the discard pile in both cases.
                m_Deck.Drop(selectedCard);

                // For the opponent's building, the opponent's built list loses the card; either way
                // this player pays the cost.
                if (isOpponent)
                {
                    //상대방이 가진 카드를 파괴 시킨 경우...
                    //상대방의 돈 정보를 바꿔줌 
                    var op = m_Players.Opponent(sp);
                    // The cost is computed before Remove, so DESTROY_GOLD still sees the card in
                    // the opponent's build list. The destroyer pays either way.
                    sp.gold -= GCard.DESTROY_GOLD(op.m_Build, (GCard.eCARD)selectedCard);

                    op.m_Build.Remove(selectedCard);
                    SendServerEvt(eGAME_SERVER_EVT.DESTROY, isOpponent, selectedCard, (byte)sp.gold);
                }
                else
                {
                    //자신의 카드를 파괴한 경우는 직영으로 건축 
                    //자신의 돈 정보를 바꿔줌 
                    sp.gold -= GCard.DESTROY_GOLD(sp.m_Build, (GCard.eCARD)selectedCard);

                    sp.m_Build.Remove(selectedCard);
                    SendServerEvt(eGAME_SERVER_EVT.DESTROY, isOpponent, selectedCard, (byte)sp.gold);
                }
                break;


            case eOP_GAME.TURN_END:
                // Ending a turn moves on to the next role in selection order.
                RoleSelectGet();
                break;

            case eOP_GAME.BUILD:
                byte buildCard = (byte)param[(byte)2];

                //플레이어의 돈 정보를 바꿔줌 
                sp.m_Card.Remove(buildCard);
                // The card moves from hand to build list and its BUY_VALUE is subtracted from
                // gold.
                sp.gold -= GCard.BUY_VALUE((GCard.eCARD)buildCard);
                sp.m_Build.Add(buildCard);

                SendServerEvt(eGAME_SERVER_EVT.BUILD, myActorNr, buildCard, (byte)sp.gold);


                // Counts builds since the last RoleSelectGet, which resets it to 0.
                m_BuildCount++;

                // A value of 255 means nobody has reached 8 buildings yet. Only the first player
                // to get there is recorded, and later builds do not overwrite it.
                if (m_Players.First8Builder == 255 &&
                    sp.m_Build.Count == 8)
                    m_Players.First8Builder = sp.actorNr;
                break;

            case eOP_GAME.GRAVES:

                // True takes gravesCard from the discard pile into the hand for 1 gold. False only
                // announces the decline.
                bool graves = (bool)param[(byte)2];
                if (graves)
                {
                    byte gravesCard = (byte)param[(byte)3];

                    //버린 카드더미에서 가져옴 
                    m_Deck.RemoveFromDroped();
                    sp.m_Card.Add(gravesCard);
                    sp.gold -= 1;


                    SendServerEvt(eGAME_SERVER_EVT.GRAVES, graves, myActorNr, gravesCard, (byte)sp.gold);
                }
                else //포기 
                {
                    SendServerEvt(eGAME_SERVER_EVT.GRAVES, graves);
                }
                break;

            case eOP_GAME.BLACKSMITHY:
                // Pays 3 gold for the top two deck cards, which are sent back in the event.
                byte[] cards = new byte[2];
                cards[0] = (byte)m_Deck.Pop();
                cards[1] = (byte)m_Deck.Pop();
                sp.m_Card.Add(cards[0]);
                sp.m_Card.Add(cards[1]);
                sp.gold -= 3;

                SendServerEvt(eGAME_SERVER_EVT.BLACKSMITHY, myActorNr, cards, (byte)sp.gold);
                break;

            case eOP_GAME.ALCHEMIST_LAB:
                // Discards the chosen hand card for 1 gold.
                byte labCard = (byte)param[(byte)2];
                sp.m_Card.Remove(labCard);
                m_Deck.Drop(labCard);
                sp.gold += 1;

                SendServerEvt(eGAME_SERVER_EVT.ALCHEMIST_LAB, myActorNr, labCard, (byte)sp.gold);
                break;

            case eOP_GAME.EMOTICON:
                // Emoticons change no state. They are relayed with the sender's actor number.
                byte emoti = (byte)param[(byte)2];
                SendServerEvt(eGAME_SERVER_EVT.EMOTICON, myActorNr, emoti);
                break;
        }
    }

    void NewRound(byte nextActor)
    {
        // The AI's droppedRole list is cleared at the start of each round.
        if (GAI.Instance != null)
        {
            //AI 에서 죽인 직업의 갯수
            GAI.Instance.droppedRole.Clear();
        }

        // With no winner, the round begins with nextActor to pick from the full role list. With a
        // winner, GAME_END carries the winner and First8Builder, which is 255 if nobody reached 8.
        if (m_Players.WinPlayer() == null)
        {
            SendServerEvt(eGAME_SERVER_EVT.NEW_ROUND, nextActor, m_RoleSelector.list.ToArray());

            if (GAI.Instance != null && nextActor == 1)
            {
                GAI.Instance.Action("AI_Select_Char", 2.0f, 8.0f);
            }
        }
        else
        {
            var winner = m_Players.WinPlayer();

            SendServerEvt(eGAME_SERVER_EVT.GAME_END, winner.actorNr, m_Players.First8Builder);
        }
    }

    void RoleSelectGet()
    {
        // NONE from the selector means every selected role has been played, so the round closes.
        // m_BuildCount restarts for each role.
        m_CurrentRole = m_RoleSelector.GetCurrentPlayRole();
        m_BuildCount = 0;
        List<byte> drawCard = new List<byte>();

        if (m_CurrentRole == (byte)GRole.eTYPE.NONE)
        {
            m_RoleSelector.Reset();         
            m_KilledRole = (byte)GRole.eTYPE.NONE;
            m_StealedRole= (byte)GRole.eTYPE.NONE;
            m_CurrentRole = (byte)GRole.eTYPE.NONE;
            
            // Whoever held the King goes first next round; if neither held it, the
            // last first actor stays.
            if (m_Players[0].m_Role.Contains((byte)GRole.eTYPE._4_KING))
                m_firstActorNr = 0;
            else if (m_Players[1].m_Role.Contains((byte)GRole.eTYPE._4_KING))
                m_firstActorNr = 1;
      

            // The King check above reads m_Role before m_Players.Reset runs.
            m_Players.Reset();
            NewRound(m_firstActorNr);
        }
        else
        {
            //맨처음 도둑 찾고... 
            var myPlayer = m_Players.Get(m_CurrentRole);
            // A stolen role loses all its gold to the opponent before its income is added, so it
            // keeps this turn's income. With 5 gold against an opponent's 3, the opponent ends on
            // 8 and the player on 0, plus any role income.
            if (m_StealedRole == m_CurrentRole)
            {
                var op = m_Players.Opponent(myPlayer);
                op.gold = op.gold + myPlayer.gold;
                myPlayer.gold = 0;
            }

            switch((GRole.eTYPE)m_CurrentRole)
            {
                case GRole.eTYPE._4_KING:
                    myPlayer.gold += GCard.GoldBuildingCount(GCard.eTYPE.KING,myPlayer.m_Build);
                    break;
                case GRole.eTYPE._5_BISHOP:
                    myPlayer.gold += GCard.GoldBuildingCount(GCard.eTYPE.BISHOP,myPlayer.m_Build);
                    break;
                case GRole.eTYPE._6_MERCHANT:
                    // The Merchant earns 1 more than the other income roles.
                    myPlayer.gold += GCard.GoldBuildingCount(GCard.eTYPE.MERCHANT,myPlayer.m_Build) + 1;
                    break;
                case GRole.eTYPE._7_ARCHITECT:
                    // The Architect draws 2 cards with fewer than 7 in hand, 1 card with exactly
                    // 7, and none with more. Hands of 6 and 7 both end at 8. Each drawn card is
                    // also copied into drawCard for the event.
                    if (myPlayer.m_Card.Count == 7)
                    {
                        myPlayer.m_Card.Add((byte)m_Deck.Pop());
                        drawCard.Add(myPlayer.m_Card[myPlayer.m_Card.Count - 1]);

                    }
                    else if (myPlayer.m_Card.Count < 7)
                    {
                        myPlayer.m_Card.Add((byte)m_Deck.Pop());
                        drawCard.Add(myPlayer.m_Card[myPlayer.m_Card.Count - 1]);
                        myPlayer.m_Card.Add((byte)m_Deck.Pop());
                        drawCard.Add(myPlayer.m_Card[myPlayer.m_Card.Count - 1]);
                    }
                    break;

                case GRole.eTYPE._8_WARLORD:
                    myPlayer.gold += GCard.GoldBuildingCount(GCard.eTYPE.WARLORD,myPlayer.m_Build);
                    break;
            }

            int showCount = 2;
            // Owning the Observatory shows three cards from the deck to choose from instead of two.
            if (myPlayer.m_Build.Contains((byte)GCard.eCARD.OBSERVATORY))
            {
                showCount = 3;
            }

            // Only the Architect's start event adds a third entry, holding the cards it drew.
            if (m_CurrentRole == (byte)GRole.eTYPE._7_ARCHITECT)
            {
                SendServerEvt(eGAME_SERVER_EVT.PLAY_ROLE_START, m_CurrentRole, m_Deck.LookCard(showCount), drawCard.ToArray() );
            }
            else
            {
                SendServerEvt(eGAME_SERVER_EVT.PLAY_ROLE_START, m_CurrentRole,m_Deck.LookCard(showCount));
            }
            
            // The AI acts when actor 1 holds the role now being played.
            if (GAI.Instance != null && m_Players[1].m_Role.Contains(m_CurrentRole))
            {
                GAI.Instance.Action("AI_Select_get", 1.0f, 5.0f);
            }
        }
    }

    void SendServerEvt(eGAME_SERVER_EVT code, params object[] parameters)
    {
        Dictionary<byte, object> param = new Dictionary<byte, object>();
        // Key 0 is the event code and keys 1 and up are the parameters in order.
        param.Add((byte)0, (byte)code);
        if (parameters != null)
        {
            byte count = 1;
            foreach (var parm in parameters)
            {
                param.Add(count, parm);
                count++;
            }
        }

        // The event goes over the network with opcode 2 when no GAI exists. It is always queued
        // locally for GCitadel.
        if(GAI.Instance == null)  GNetPeer.Instance.OpCustom((byte)2, param, true );
        outputCMD.Enqueue(param);

    }
}
