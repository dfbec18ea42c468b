using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class GDestroyBuilding : MonoBehaviour {
	// ---------------------------------------
	// Main
	// ---------------------------------------
	public Transform ui_OppoentBuilding;
	public Transform ui_MyBuilding;

	// ---------------------------------------
	// GameMoudule
	// ---------------------------------------
	public void OnEnable() {
		UpdateCard(ui_OppoentBuilding, GCitadel.Instance.pOpponent);
		UpdateCard(ui_MyBuilding, GCitadel.Instance.pUser);
	}

	/// <summary>
	/// A player cannot be targeted once they have 8 buildings, or while they hold the Bishop unless
	/// it was killed.
	/// </summary>
	bool IsDestrouctable(GPlayer p) { // 주교가 포함되어 있으면
		if (p.m_Build.Count == 8) { // 카드를 다 세웠을대
			return false;
		}

		if (p.m_Role.Contains(GRole.eTYPE._5_BISHOP) && GOrder.Instance.killedRole != (byte)GRole.eTYPE._5_BISHOP) { // 주교가 포함되어있으면
			return false;
		}

		return true;
	}

	/// <summary>
	/// Fills slots in build order with only the buildings the user can pay to destroy; GetCard must
	/// use the same filter and order so a slot index maps back to the same building.
	/// </summary>
	void UpdateCard(Transform tm, GPlayer p) {
		// 선택할수 있는 카드를 표시한다.
		int idx = 0;
		if (IsDestrouctable(p)) {
			foreach(GCard.eCARD card in p.m_Build) {
				if (GCard.DESTROY_GOLD(p.m_Build, card) <= GCitadel.Instance.pUser.gold) { // 파괴 비용보다 $가 큰 건물만 표시
					tm.GetChild(idx).gameObject.SetActive(true);
					tm.GetChild(idx).GetComponent<Image>().sprite = GResource.Instance.Card(card);
					idx++;
				}
			}
		}
		// 나머지는 지운다.
		for(; idx < 7; idx++) {
			tm.GetChild(idx).gameObject.SetActive(false);
		}
	}

	// event
	public void OnClick_Building(Transform t) {
		GSound.Instance.Play(eSOUND._0_BUTTON);

		// The sibling index is the position among the filtered buildings, not in m_Build.
		byte idx = (byte)t.GetSiblingIndex();
		// 누구의 건물인지 알아야함.
		if (t.parent == ui_OppoentBuilding) { // 상대
			GCard.eCARD card = GetCard(GCitadel.Instance.pOpponent, idx);
			GNetGamePeer.OpGame(eOP_GAME.DESTROY, true, (byte)card);
		} else {
			GCard.eCARD card = GetCard(GCitadel.Instance.pUser, idx);
			GNetGamePeer.OpGame(eOP_GAME.DESTROY, false, (byte)card);
		}
		// window hide
		gameObject.SetActive(false);
	}

	public void OnClick_Cancel() {
		// Releases the destroy timer started when the window opened.
		GTimeLimit.Instance.Lift();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns NONE when the index is past the last affordable building.
	/// </summary>
	GCard.eCARD GetCard(GPlayer p, byte idx) {
		byte c = 0;
		foreach(GCard.eCARD card in p.m_Build) {
			if (GCard.DESTROY_GOLD(p.m_Build, card) <= GCitadel.Instance.pUser.gold) { // 파괴 비용보다 $가 큰 건물만 표시
				if (idx == c) {
					return card;
				}
				c++;
			}
		}
		return GCard.eCARD.NONE;
	}
}
