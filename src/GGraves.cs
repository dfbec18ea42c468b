/*
 * Shows the prompt that lets the owner of a destroyed building take it back, and sends the owner's
 * answer to the server. GCitadel calls Init on a DESTROY event, the panel appears 1.3 seconds
 * later, and GCitadel closes it when the server's GRAVES event arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class GGraves : MonoBehaviour {
	// ---------------------------------------
	// Main
	// ---------------------------------------
	public static GGraves Instance;
	GPlayer pOwner;
	byte destroyedCard;
	public Image ui_card;
	public GameObject ui_ButtonRoot;

	public void Awake() {
		Instance = this;
	}


	public void Init(GPlayer _pOwner, byte _destroyedCard) {
		pOwner = _pOwner;
		destroyedCard = _destroyedCard;
		ui_card.sprite = GResource.Instance.Card(destroyedCard);
		Invoke("Show", 1.3f);
	}

	public void Show() {
		transform.GetChild(0).gameObject.SetActive(true);
		// Only the user-owner gets the buttons and the timer.
		ui_ButtonRoot.SetActive(pOwner.IsUser);
		if (pOwner.IsUser) GTimeLimit.Instance.Init(GTimeLimit.eTYPE.GRAVES);
	}

	public void OnClick_Yes() {
		// Refusals return before hiding the panel, so the user can still choose No.
		if (GCitadel.Instance.pUser.m_Card.Count == 8) {
			GCitadel.Instance.ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.LIMIT_8_CARD));
			return;
		}

		if (GCitadel.Instance.pUser.gold == 0) {
			GCitadel.Instance.ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.NOT_ENOUGH_GOLD));
			return;
		}
		GSound.Instance.Play(eSOUND._0_BUTTON);
		transform.GetChild(0).gameObject.SetActive(false);
		GNetGamePeer.OpGame(eOP_GAME.GRAVES, true, destroyedCard);
	}

	public void OnClick_No() {
		GSound.Instance.Play(eSOUND._0_BUTTON);
		transform.GetChild(0).gameObject.SetActive(false);
		GNetGamePeer.OpGame(eOP_GAME.GRAVES, false);
	}
}
