/*
 * Handles taps on the user's hand and buildings: it shows special-card details and sends build,
 * blacksmithy and alchemist-lab requests. It also marks which hand cards can be bought. Build
 * checks run locally against pUser and GOrder before any request goes out, and buildCount, which
 * GCitadel resets each role turn, caps builds per turn. Reparenting the card row under the special
 * panel switches hand taps into alchemist-lab mode, and OnClick_Cancel moves it back. bBLACKSMITHY
 * and bALCHEMIST_LAB hold the round of last use, set by GCitadel when the server confirms.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class GMyCard : MonoBehaviour {
	// ---------------------------------------
	// Main
	// ---------------------------------------
	public static GMyCard Instance;
	public int buildCount = 0;
	public GameObject ui_Special;
	public Image ui_SpecialImg;
	public Text ui_SpecialText;
	public GameObject ui_BtnBuild;
	public GameObject ui_BtnUse;
	public Transform ui_CardRoot;

	/// <summary>
	/// The card shown in the special panel; OnClick_BuildSpecial and OnClick_Use act on it.
	/// </summary>
	public byte selectedSpecial;
	public List<GCard.eCARD> m_BeforeCard = new List<GCard.eCARD>();

	public int bBLACKSMITHY;
	public int bALCHEMIST_LAB;

	// ---------------------------------------
	// GameMoudule
	// ---------------------------------------
	private void Awake() {
		Instance = this;
	}

	public void UpdateAvailability() {
		GPlayer p = GCitadel.Instance.pUser;

		for (int i = 0; i < 8; i++) {
			// 보여질 카드
			Transform card = ui_CardRoot.GetChild(i);
			// 표시할 카드가 있음.
			if (p.m_Card.Count > i) {
				// 이미 지은 건물이다. 돈이 없다. -> 비활성
				if (p.m_Build.Contains((byte)p.m_Card[i]) || GCard.BUY_VALUE(p.m_Card[i]) > p.gold) {
					card.GetChild(0).gameObject.SetActive(false);
				} else {
					card.GetChild(0).gameObject.SetActive(true);
				}
			}
		}
	}

	public void Clear() {
		for (int i = 0; i < 8; i++) {
			ui_CardRoot.GetChild(i).gameObject.SetActive(false);
		}
	}

	public void UpdateMyCard() {
		GPlayer p = GCitadel.Instance.pUser;

		// Unlike UpdateAvailability, this also sets sprites and hides the fixed slots beyond the
		// hand.
		for (int i = 0; i < 8; i++) {
			// 보여질 카드
			Transform card = ui_CardRoot.GetChild(i);
			// 표시할 카드가 있음.
			if (p.m_Card.Count > i) {
				card.gameObject.SetActive(true);
				card.GetComponent<Image>().sprite = GResource.Instance.Card(p.m_Card[i]);
				// 이미 지은 건물이다. 돈이 없다. -> 비활성
				if (p.m_Build.Contains((byte)p.m_Card[i]) || GCard.BUY_VALUE(p.m_Card[i]) > p.gold) {
					card.GetChild(0).gameObject.SetActive(false);
				} else {
					card.GetChild(0).gameObject.SetActive(true);
				}
			} else {
				card.gameObject.SetActive(false);
			}
		}
	}

	public void Show_SpecialCard(byte card) {
		ui_Special.SetActive(true);
		ui_BtnBuild.SetActive(false);
		ui_BtnUse.SetActive(false);

		ui_SpecialImg.sprite = GResource.Instance.Card(card);
		
		// Cards without a case keep whatever description text was shown before.
		switch((GCard.eCARD)card) {
		case GCard.eCARD.ALCHEMIST_LAB: ui_SpecialText.text = GLangauge.TEXT(GLangauge.eCODE.CARD_ALCHEMIST_LAB); break;
		case GCard.eCARD.BLACKSMITHY: ui_SpecialText.text = GLangauge.TEXT(GLangauge.eCODE.CARD_BLACKSMITHY); break;
		case GCard.eCARD.GRAVES: ui_SpecialText.text = GLangauge.TEXT(GLangauge.eCODE.CARD_GRAVES); break;
		case GCard.eCARD.SCHOOLOFMECHANIC: ui_SpecialText.text = GLangauge.TEXT(GLangauge.eCODE.CARD_SCHOOLOFMECHANIC); break;
		case GCard.eCARD.LIBRARY: ui_SpecialText.text = GLangauge.TEXT(GLangauge.eCODE.CARD_LIBRARY); break;
		case GCard.eCARD.OBSERVATORY: ui_SpecialText.text = GLangauge.TEXT(GLangauge.eCODE.CARD_OBSERVATORY); break;
		case GCard.eCARD.MECHANIC_BARRIER: ui_SpecialText.text = GLangauge.TEXT(GLangauge.eCODE.CARD_MECHANIC_BARRIER); break;
		case GCard.eCARD.UNIVERSITY: ui_SpecialText.text = GLangauge.TEXT(GLangauge.eCODE.CARD_UNIVERSITY); break;
		case GCard.eCARD.MOVING_FORTRESS: ui_SpecialText.text = GLangauge.TEXT(GLangauge.eCODE.CARD_MOVING_FORTRESS); break;
		case GCard.eCARD.BATTLE_CRUISER: ui_SpecialText.text = GLangauge.TEXT(GLangauge.eCODE.CARD_BATTLE_CRUISER); break;
		case GCard.eCARD.TOWER: ui_SpecialText.text = GLangauge.TEXT(GLangauge.eCODE.CARD_TOWER); break;
		}
	}

	public void OnClick_Card(Transform t) {
		GSound.Instance.Play(eSOUND._0_BUTTON);

		GPlayer p = GCitadel.Instance.pUser;
		byte idx = (byte)t.GetSiblingIndex();
		byte card = (byte)p.m_Card[idx];

		// The card row sits under this object during normal play; when it is under the special
		// panel, a tap offers the card to the alchemist lab instead of building.
		if (ui_CardRoot.parent == transform) { // 내 턴에 카드를 눌렀다!
			// 특수 카드?
			if (GCard.Type((GCard.eCARD)card) == GCard.eTYPE.SPECIAL) {
				selectedSpecial = card;
				Show_SpecialCard(card);
				if (GCitadel.Instance.pCurrentUser != null) {
					// The build button appears only on the user's turn and when gold covers the
					// cost; before any turn starts it keeps the hidden state set by
					// Show_SpecialCard.
					ui_BtnBuild.SetActive(GCitadel.Instance.pCurrentUser.IsUser && !(GCard.BUY_VALUE((GCard.eCARD)card) > p.gold));
				}
			} else {
				Build(card);
			}
		} else { // 연금술사가 현재 돈 대신 사용할 카드
			if (bALCHEMIST_LAB == GCitadel.Instance.round) {
				GCitadel.Instance.ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.ALREADY_USE));
				return;
			}

			GNetGamePeer.OpGame(eOP_GAME.ALCHEMIST_LAB, card);
			OnClick_Cancel();
		}
	}

	public void OnClick_MyBuild(Transform t) {
		GSound.Instance.Play(eSOUND._0_BUTTON);

		byte idx = (byte)t.GetSiblingIndex();
		byte card = GCitadel.Instance.pUser.m_Build[idx];

		if (GCard.Type((GCard.eCARD)card) != GCard.eTYPE.SPECIAL) {
			return;
		}
		selectedSpecial = card;
		Show_SpecialCard(card);
		if (GCitadel.Instance.pCurrentUser != null && GCitadel.Instance.pCurrentUser.IsUser) {
			ui_BtnUse.SetActive(card == (byte)GCard.eCARD.BLACKSMITHY);
				
			if (card == (byte)GCard.eCARD.ALCHEMIST_LAB) {
				// Moves the hand row into the special panel so the next hand tap is sent as the
				// alchemist-lab card.
				ui_CardRoot.SetParent(ui_Special.transform);
			}
		} else {
			ui_BtnUse.SetActive(false);
		}
	}

	public void OnClick_Opponent(Transform t) {
		GSound.Instance.Play(eSOUND._0_BUTTON);

		byte idx = (byte)t.GetSiblingIndex();
		byte card = GCitadel.Instance.pOpponent.m_Build[idx];

		if (GCard.Type((GCard.eCARD)card) == GCard.eTYPE.SPECIAL) {
			Show_SpecialCard(card);
		}
	}

	public void Build(byte card) {
		if (GCitadel.Instance.pCurrentUser == null) return;
		if (GCitadel.Instance.pCurrentUser.IsUser) {
			// Per-turn cap: one build, or three during the architect's turn; buildCount counts
			// requests sent, not confirmed builds.
			if ((buildCount == 1 && GOrder.Instance.currentRole != GRole.eTYPE._7_ARCHITECT) ||
				(buildCount == 3 && GOrder.Instance.currentRole == GRole.eTYPE._7_ARCHITECT)) {
				GCitadel.Instance.ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.ALREADY_BUILD));
				return;
			}
			// 중복된 이름의 건물은 지을수 없다
			if (GCitadel.Instance.pUser.m_Build.Contains(card)) {
				GCitadel.Instance.ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.CANNOT_BUILD_SAME));
				return;
			}

			if (GCard.BUY_VALUE((GCard.eCARD)card) > GCitadel.Instance.pUser.gold) {
				GCitadel.Instance.ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.NOT_ENOUGH_GOLD));
				return;
			}
			
			if (GCitadel.Instance.pUser.m_Build.Count == 8) {
				GCitadel.Instance.ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.LIMIT_8_BUILDING));
				return;
			}
			GNetGamePeer.OpGame(eOP_GAME.BUILD, card);
			buildCount++;
		}
	}

	public void OnClick_BuildSpecial() {
		GSound.Instance.Play(eSOUND._0_BUTTON);
		Build(selectedSpecial);
		ui_Special.SetActive(false);
	}

	public void OnClick_Use() {
		GSound.Instance.Play(eSOUND._0_BUTTON);

		GPlayer p = GCitadel.Instance.pUser;

		if (selectedSpecial == (byte)GCard.eCARD.BLACKSMITHY) {
			// Blacksmithy needs 3 gold, one use per round and room for two more cards: a hand of 6
			// may use it and reach 8, while a hand of 7 is refused.
			if (p.gold < 3) {
				GCitadel.Instance.ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.NOT_ENOUGH_GOLD));
				return;
			}
			if (bBLACKSMITHY == GCitadel.Instance.round) {
				GCitadel.Instance.ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.ALREADY_USE));
				return;
			}
			// 카드 보유 개수 제한
			if (p.m_Card.Count > 6) {
				GCitadel.Instance.ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.LIMIT_8_CARD));
				return;
			}
			GNetGamePeer.OpGame(eOP_GAME.BLACKSMITHY);
			ui_Special.SetActive(false);
		}
	}

	public void OnClick_Cancel() {
		GSound.Instance.Play(eSOUND._0_BUTTON);

		// Undoes the alchemist-lab reparenting so later taps build normally again.
		if (ui_CardRoot.parent != transform) {
			ui_CardRoot.SetParent(transform);
		}

		ui_Special.SetActive(false);
	}
}
