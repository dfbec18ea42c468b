/*
 * Drives the match screen by applying server events to two GPlayer objects and shared board state.
 * HandleCmd reads the event code from key 0 of each packet and lifts the turn timer. It then
 * updates the players, GOrder and GMyCard and spawns effect prefabs. Some steps are deferred
 * through Invoke to RoleSelect, SelectGet and RoleActiveAbility so the effects play first.
 * GAME_START fills the seat array that later packets index by seat number, and the round counter
 * and the saved NEW_ROUND packet persist between events.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class GCitadel : MonoBehaviour {
	// ---------------------------------------
	// Main
	// ---------------------------------------
	public static GCitadel Instance;

	public Object rescBuildEffect;
	public Object rescRoundStart;
	public Object rescRoleStart;
	public Object rescThief;
	public Object rescDestroy;
	public Object rescResult;
	public Object rescEmoticon;

	public GUI_Notice ui_Warning;
	public GameObject ui_Exp;
	public GSelectChar ui_SelectRole;
	public GSelectGet ui_SelectGet;

	/// <summary>
	/// Indexed by server seat, 0 or 1, and filled at GAME_START so packets carrying a seat byte can
	/// pick the player directly.
	/// </summary>
	public GPlayer[] players = new GPlayer[2];
	public GPlayer pUser;
	public GPlayer pOpponent;
	/// <summary>
	/// The player whose role turn is running; it is null after NEW_ROUND until PLAY_ROLE_START, and
	/// GMyCard.Build refuses to build while it is null.
	/// </summary>
	public GPlayer pCurrentUser;

	public eGAME_TYPE gameType;
	/// <summary>
	/// Counts NEW_ROUND events from 0, so the first round is 1; GMyCard compares its once-per-round
	/// stamps against this value.
	/// </summary>
	public int round = 0;

	public enum eTURN_STATE {
		SELECT_CHAR,
		PLAY,
		END,
	}

	// ---------------------------------------
	// GameMoudule
	// ---------------------------------------
	public void Awake() {
		Instance = this;
	}

	// Use this for initialization
	public void Start() {
		if (Instance.gameType != eGAME_TYPE.AI) { // PVP
			transform.FindChild("Button_Rule").gameObject.SetActive(false);
		}
	}

	public void OnDestroy () {

		Instance = null;
	}

	/// <summary>
	/// Checks only the user's roles, so any role the user does not hold resolves to the opponent.
	/// </summary>
	GPlayer GetByRole(GRole.eTYPE r) {
		if (pUser.m_Role.Contains(r)) {
			 return pUser;
		}
		return pOpponent;
	}

	/// <summary>
	/// Two-player swap: the user maps to the opponent, and anything else maps to the user.
	/// </summary>
	GPlayer GetOpponent(GPlayer p) {
		if (p.IsUser) {
			return pOpponent;
		}
		return pUser;
	}

	// ---------------------------------------
	// Packet
	// ---------------------------------------
	public void HandleCmd(Dictionary<byte, object> param) {
		// 새로운 이벤트가 들어오면 타이머 리셋
		GTimeLimit.Instance.Lift();
		// Key 0 holds the event code; what the remaining keys mean differs per event.
		eGAME_SERVER_EVT evt = (eGAME_SERVER_EVT)(byte)param[(byte)0];
		switch(evt) {
		case eGAME_SERVER_EVT.GAME_START: {
			string seat0Name = (string)param[(byte)1];
			string seat1Name = (string)param[(byte)2];

			byte[] seat0Card = param[(byte)3] as byte[];
			byte[] seat1Card = param[(byte)4] as byte[];

			// Seats are assigned by matching seat 0's name against the local nickname, so
			// players[seat] maps server seat numbers onto the user or the opponent.
			if (seat0Name == GWin_Lobby.Instance.m_strNickName) {
				pUser.Init(seat0Name, 0, seat0Card);
				pOpponent.Init(seat1Name, 1, seat1Card);
				players[0] = pUser;
				players[1] = pOpponent;
			} else {
				pOpponent.Init(seat0Name, 0, seat0Card);
				pUser.Init(seat1Name, 1, seat1Card);
				players[0] = pOpponent;
				players[1] = pUser;
			}

		} break;
		case eGAME_SERVER_EVT.NEW_ROUND: {
			round++;
			// Saved for RoleSelect, which runs one second later and reads key 1 (seat of the first
			// picker) and key 2 (selectable roles).
			roleSelectParam = param;
			pCurrentUser = null;

			Transform T = GResource.CreateEffect(rescRoundStart);
			// Picks the ordinal suffix for the banner; round 4 falls to the default case and shows
			// "4th Round".
			switch(round) {
				case 1: T.GetChild(0).GetChild(0).GetComponent<Text>().text = "1st Round"; break;
				case 2: T.GetChild(0).GetChild(0).GetComponent<Text>().text = "2nd Round"; break;
				case 3: T.GetChild(0).GetChild(0).GetComponent<Text>().text = "3rd Round"; break;
				default: T.GetChild(0).GetChild(0).GetComponent<Text>().text = round + "th Round"; break;
			}

			// 시작
			pUser.Reset();
			pOpponent.Reset();

			GOrder.Instance.InitRound();

			if (round == 1) { // 첫 라운드 왕관 배치
				// In the first round the first picker's seat also gets the crown; in later rounds
				// it moves when the king's turn starts.
				GPlayer p = players[(byte)roleSelectParam[(byte)1]];
				GOrder.Instance.CrownIsMine(p.IsUser);
			}

			Invoke("RoleSelect", 1f);
		} break;
		case eGAME_SERVER_EVT.ROLE_SELETED: {
			GSound.Instance.Play(eSOUND._6_BUILD);

			// 선택된 역할 보여줌
			byte role = (byte)param[(byte)1];
			// Key 2 is the seat that picks next, so the role just chosen is credited to the other
			// seat, found with GetOpponent.
			int idx = (byte)param[(byte)2];
			GPlayer p = players[idx];

			// 그 다음 선타 유저가 선택함
			GPlayer op = GetOpponent(p);

			// The role count before Add serves as the slot index, so a first role fills slot 0 and
			// a second fills slot 1.
			op.ui_role[op.m_Role.Count].gameObject.SetActive(true);

			// Only the user's slot shows the role picture; the opponent's stays hidden until that
			// role's turn reveals it in PLAY_ROLE_START.
			if (op.IsUser) op.ui_role[op.m_Role.Count].sprite = GResource.Instance.m_Role[role];
			op.m_Role.Add((GRole.eTYPE)role);

			// 제거된 역할은 지움
			ui_Exp.SetActive(!p.IsUser);

			byte[] roles = param[(byte)3] as byte[];
			// The next picker gets the choice window only while more than one role remains in key
			// 3.
			if (roles.Length > 1 && p.IsUser) {
				ui_SelectRole.Init(GSelectChar.eSTATE.SELECT_ROLE, roles);
			}
		} break;
		case eGAME_SERVER_EVT.PLAY_ROLE_START: {
			ui_Exp.SetActive(false);

			// 역할 시작됨 누구
			byte role = (byte)param[(byte)1];

			GOrder.Instance.CurrentOrder((GRole.eTYPE)role);

			GPlayer p = GetByRole((GRole.eTYPE)role);
			pCurrentUser = p;

			GMyCard.Instance.buildCount = 0;

			// The king's turn moves the crown to whoever plays it.
			if (role == (byte)GRole.eTYPE._4_KING) {
				GOrder.Instance.CrownIsMine(p.IsUser);
			}

			Transform T = GResource.CreateEffect(Instance.rescRoleStart);

			// 도둑 효과
			if (GOrder.Instance.stealedRole == role) {
				// A stolen role's holder loses all gold to the thief before acting: a holder with
				// 5 and a thief with 2 end at 0 and 7.
				GPlayer thief = GetByRole(GRole.eTYPE._2_THIEF);
				thief.SetGold(thief.gold + p.gold);
				p.SetGold(0);

				Transform Tf = GResource.CreateEffect(rescThief);
				if (p.IsUser) Tf.GetChild(1).gameObject.SetActive(false);
				else Tf.GetChild(2).gameObject.SetActive(false);
			}

			p.RolePassiveAbility(T, role, param);

			// The user gets the gold-or-cards choice from key 2 after 1.5 seconds; for the
			// opponent, the played role's picture is revealed in whichever of its two slots holds
			// it.
			if (p.IsUser) {
				ui_SelectGet.card = param[(byte)2] as byte[];
				Invoke("SelectGet", 1.5f);
			} else {
				if ((int)p.m_Role[0] == role) {
					p.ui_role[0].sprite = GResource.Instance.m_Role[role];
				} else {
					p.ui_role[1].sprite = GResource.Instance.m_Role[role];
				}
			}

		} break;
		case eGAME_SERVER_EVT.SELECT_GET: {
			byte role = (byte)param[(byte)1];
			GPlayer p = GetByRole((GRole.eTYPE)role);

			bool gold = (bool)param[(byte)2];
			// SetGold takes a new total, so key 3 is gold after income, not the amount gained;
			// otherwise key 3 lists the cards added one by one.
			if (gold) {
				p.SetGold((byte)param[(byte)3]);
			} else {
				byte[] cards = param[(byte)3] as byte[];
				for(int i = 0;  i < cards.Length; i++) {
					p.AddCard(cards[i]);
				}
			}

			// Only the user moves on to the role's active ability, half a second later.
			if (p.IsUser) {
				Invoke("RoleActiveAbility", 0.5f);
			}
		} break;
		case eGAME_SERVER_EVT.KILL: {
			GSound.Instance.Play(eSOUND._2_ASSASSIN);
			GOrder.Instance.SetKill((byte)param[(byte)1]);
		} break;
		case eGAME_SERVER_EVT.STEAL: {
			GSound.Instance.Play(eSOUND._3_THEIF);
			GOrder.Instance.SetSteal((byte)param[(byte)1]);
		} break;
		case eGAME_SERVER_EVT.CHANGE: {
			GPlayer p = GetByRole(GRole.eTYPE._3_MAGICIAN);
			// The magician's hand is replaced from key 2; when key 1 is true the hands were
			// swapped, so the opponent's hand is also replaced from key 3.
			bool isChange = (bool)param[(byte)1];
			p.SetCard(param[(byte)2] as byte[]);
			if (isChange) GetOpponent(p).SetCard(param[(byte)3] as byte[]);
		} break;
		case eGAME_SERVER_EVT.DESTROY: {
			GSound.Instance.Play(eSOUND._5_EXPLODE);
			// Key 1 tells whether the warlord hit the other player's building or its own; key 3 is
			// the warlord's gold after paying.
			bool isOpponent = (bool)param[(byte)1];
			byte destroyedCard = (byte)param[(byte)2];

			GPlayer warlord = GetByRole(GRole.eTYPE._8_WARLORD);
			warlord.SetGold((byte)param[(byte)3]);
			GPlayer owner;
			if (isOpponent) {
				owner = GetOpponent(warlord);
			} else {
				owner = warlord;
			}

			owner.DestroyBuilding(destroyedCard);
			if (owner.m_Build.Contains((byte)GCard.eCARD.GRAVES)) {
				// The graves prompt opens for the user's own graves, or for either owner when
				// GAI.Instance is null.
				if(owner.IsUser ||  GAI.Instance == null) {
					GGraves.Instance.Init(owner, destroyedCard);
				}
			}
			// 파괴된 카드
			Transform T = GResource.CreateEffect(rescDestroy);
			T.GetChild(0).GetComponent<Image>().sprite = GResource.Instance.Card(destroyedCard);
		} break;
		case eGAME_SERVER_EVT.BUILD: {
			GSound.Instance.Play(eSOUND._6_BUILD);

			int player = (byte)param[(byte)1];
			byte card = (byte)param[(byte)2];

			GPlayer p = players[player];
			p.RemoveCard(card);

			Transform T = GResource.CreateEffect(rescBuildEffect);
			T.GetChild(0).GetComponent<Image>().sprite = GResource.Instance.Card(card);

			// Places the effect over the next free building slot, counted before Add: with 3
			// buildings x is -100, and the opponent's row sits at y 800.
			float x = -400 + 100 * p.m_Build.Count;
			if (!p.IsUser) {
				T.localPosition = new Vector3(x, 800f, 0f);
			} else {
				T.localPosition = new Vector3(x, 0f, 0f);
			}

			p.m_Build.Add(card);
			p.Invoke("UpdateBuilding", 0.2f);
			p.SetGold((byte)param[(byte)3]);

			// The exact check fires the last-round warning on the build that makes the eighth.
			if (p.m_Build.Count == 8) {
				p.ui_Build.GetComponent<SM_ScaleAni>().Pumping(true);
				ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.LAST_ROUND));
			}
		} break;
		case eGAME_SERVER_EVT.GRAVES: {
			// When key 1 is false the owner declined; the panel closes in both cases.
			bool isUsed = (bool)param[(byte)1];
			if (isUsed) {
				GPlayer owner = players[(byte)param[(byte)2]];
				byte destroyedCard = (byte)param[(byte)3];
				owner.AddCard(destroyedCard);
				// Key 4 is the owner's gold after paying for the card.
				owner.SetGold((byte)param[(byte)4]);

				if (!owner.IsUser) {
					Instance.ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.USE_GRAVES));
				}
			}
			// Close Graves
			GGraves.Instance.transform.GetChild(0).gameObject.SetActive(false);
		} break;
		case eGAME_SERVER_EVT.BLACKSMITHY: {
			// Stamps the round so GMyCard.OnClick_Use refuses a second use in the same round; key
			// 2 must hold at least two cards.
			GMyCard.Instance.bBLACKSMITHY = round;
			GPlayer p = players[(byte)param[(byte)1]];
			byte[] cards = param[(byte)2] as byte[];
			p.AddCard(cards[0]);
			p.AddCard(cards[1]);
			p.SetGold((byte)param[(byte)3]);

			if (!p.IsUser) {
				ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.USE_BLACKSMITHY));
			}
		} break;
		case eGAME_SERVER_EVT.ALCHEMIST_LAB: {
			// The same once-per-round stamp, checked by GMyCard.OnClick_Card; the spent card
			// leaves the hand and key 3 gives the new gold.
			GMyCard.Instance.bALCHEMIST_LAB = round;
			GPlayer p = players[(byte)param[(byte)1]];
			byte card = (byte)param[(byte)2];
			p.RemoveCard(card);
			p.SetGold((byte)param[(byte)3]);

			if (!p.IsUser) {
				ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.USE_ALCHEMIST_LAB));
			}			
		} break;
		case eGAME_SERVER_EVT.GAME_END: {
			Transform T = GResource.CreateEffect(rescResult);
			T.GetComponent<GResult>().SetResult(param);
		} break;
		case eGAME_SERVER_EVT.GAME_DISCONNECTED: {
			Transform T = GResource.CreateEffect(rescResult);
			T.GetComponent<GResult>().SetDisconnected();
		} break;
		case eGAME_SERVER_EVT.EMOTICON: {
			Transform T = GResource.CreateEffect(rescEmoticon);
			GPlayer p = players[(byte)param[(byte)1]];
			T.GetChild(0).GetComponent<Image>().sprite = GResource.Instance.Emoticon((byte)param[(byte)2]);

			// The emoticon appears below for the user and above for the opponent.
			if (p.IsUser) T.localPosition = new Vector3(0f, -400f, 0f);
			else T.localPosition = new Vector3(0f, 700f, 0f);
		} break;
		}
	}

	Dictionary<byte, object> roleSelectParam;
	void RoleSelect() {
		// Reads the packet saved at NEW_ROUND; the first picker gets the role window, and the
		// other player sees the waiting panel.
		GPlayer p = players[(byte)roleSelectParam[(byte)1]];
		byte[] roles = roleSelectParam[(byte)2] as byte[];
		ui_Exp.SetActive(!p.IsUser);
		if (p.IsUser) {
			ui_SelectRole.Init(GSelectChar.eSTATE.SELECT_ROLE, roles);
		}
	}

	void SelectGet() {
		ui_SelectGet.Init();
	}

	void RoleActiveAbility() {
		// Roles without a case here have no active step.
		switch(GOrder.Instance.currentRole) {
		case GRole.eTYPE._1_ASSASSIN: ui_SelectRole.Init(GSelectChar.eSTATE.KILL_ROLE, null); break;
		case GRole.eTYPE._2_THIEF: ui_SelectRole.Init(GSelectChar.eSTATE.STEAL_ROLE, null); break;
		case GRole.eTYPE._3_MAGICIAN:
			transform.FindChild("window_ChangeCard").gameObject.SetActive(true);
			GTimeLimit.Instance.Init(GTimeLimit.eTYPE.SELECT_CHANGE);
			break;
		case GRole.eTYPE._8_WARLORD:
			transform.FindChild("window_Destroy").gameObject.SetActive(true);
			GTimeLimit.Instance.Init(GTimeLimit.eTYPE.SELECT_DISTROY);
			break;
		}
	}

	void RoleStart() {
	}
}
