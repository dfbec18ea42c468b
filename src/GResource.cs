/*
 * Provides localized UI strings and cached game assets for the card game. GLangauge holds the
 * selected language in a static field and routes each text code to a per-language switch, so
 * changing m_Selected affects every later TEXT call. GResource is a MonoBehaviour reached through
 * a lazily resolved singleton; its sprite getters load from Resources on first request and keep
 * the result in fixed-size arrays indexed by the requested value. CreateGame swaps the lobby UI
 * for a newly instantiated game prefab, and CreateEffect attaches effect prefabs to the running
 * game's transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class GLangauge
{

	/// <summary>
	/// Shared by every TEXT call and by GText; as a static enum field it starts as ENGLISH (value
	/// 0) until something assigns it.
	/// </summary>
	public static eLANGUAGE m_Selected;

	public enum eLANGUAGE
	{
		ENGLISH = 0,
		JAPAN,
		KOREA,
	}

	/// <summary>
	/// Each code is looked up in all three language switches; a new code needs a case in each, or
	/// that language returns an empty string for it.
	/// </summary>
	public enum eCODE
	{
		CLOSE_APP = 0,
		UPDATE_APP,
		CARD_SCHOOLOFMECHANIC,
		CARD_BLACKSMITHY,
		CARD_GRAVES,
		CARD_OBSERVATORY,
		CARD_ALCHEMIST_LAB,
		CARD_LIBRARY,
		CARD_MECHANIC_BARRIER,
		CARD_UNIVERSITY,
		CARD_MOVING_FORTRESS,
		CARD_BATTLE_CRUISER,
		CARD_TOWER,
		UNLOCK_FRIEND,
		SELECT_FIRST,
		SELECT_SECOND,
		SELECT_KILL,
		SELECT_STEAL,
		SELECT_DROP,

		LAST_ROUND,

		USE_BLACKSMITHY,
		USE_ALCHEMIST_LAB,
		USE_GRAVES,

		LIMIT_8_CARD,
		LIMIT_8_BUILDING,

		NOT_ENOUGH_GOLD,

		ALREADY_USE,
		ALREADY_BUILD,
		CANNOT_BUILD_SAME,

	}

	/// <summary>
	/// Passes a null parameter array; the per-language functions accept parameters but do not use
	/// them, so no placeholders are filled in.
	/// </summary>
	public static string TEXT (eCODE e)
	{
		return TEXT (e, null);
	}

	public static string TEXT (eCODE e, params object[] param)
	{
		// A language value outside the three declared ones yields an empty string rather than
		// falling back to English.
		switch (m_Selected) {
		case eLANGUAGE.ENGLISH:
			return TEXT_ENG (e, param);
		case eLANGUAGE.KOREA:
			return TEXT_KOR (e, param);
		case eLANGUAGE.JAPAN:
			return TEXT_JAP (e, param);
		default:
			return string.Empty;
		}
	}

	static string TEXT_ENG (eCODE e, params object[] param)
	{
		switch (e) {
		case eCODE.CLOSE_APP:
			return "Do you want to exit";
		case eCODE.UPDATE_APP:
			return "Update App!";
		case eCODE.CARD_ALCHEMIST_LAB:
			return "Get 1 gold by dropping a card";
		case eCODE.CARD_BLACKSMITHY:
			return "Get 2 cards by paying 3 gold";
		case eCODE.CARD_GRAVES:
			return "Get destroyed building card by paying a gold";
		case eCODE.CARD_SCHOOLOFMECHANIC:
			return "The ruling class treat this building as their color\n(King, Priest, Merchant, General)";
		case eCODE.CARD_LIBRARY:
			return "Get 2 card when player draw cards";
		case eCODE.CARD_OBSERVATORY:
			return "Draw a card among 3 cards";
		case eCODE.CARD_MECHANIC_BARRIER:
			return "General need one more gold to destroy if it has built";
		case eCODE.CARD_UNIVERSITY:
		// Both codes share this one English line, while the Korean and Japanese tables give each
		// its own text.
		case eCODE.CARD_MOVING_FORTRESS:
			return "Can build with 6 golds but has 8 golds value";
		case eCODE.CARD_BATTLE_CRUISER:
			return "Became any color building at the end of game";
		case eCODE.CARD_TOWER:
			return "Can't be destroyed by general";
		case eCODE.UNLOCK_FRIEND:
			return "Unlock friend game";
		case eCODE.SELECT_FIRST:
			return "SELECT 1st CHARACTER";
		case eCODE.SELECT_SECOND:
			return "SELECT 2nd CHARACTER";
		case eCODE.SELECT_KILL:
			return "SELECT KILL CHARACTER";
		case eCODE.SELECT_STEAL:
			return "SELECT STEAL CHARACTER";
		case eCODE.SELECT_DROP:
			return "SELECT DROP CHARACTER";
		case eCODE.LAST_ROUND:
			return "Last Round!";
		case eCODE.USE_BLACKSMITHY:
			return "Opponent used BLACKSMITHY";
		case eCODE.USE_ALCHEMIST_LAB:
			return "Opponent used ALCHEMIST_LAB";
		case eCODE.USE_GRAVES:
			return "Opponent is used GRAVES";
		case eCODE.LIMIT_8_CARD:
			return "Maximum card is 8";
		case eCODE.LIMIT_8_BUILDING:
			return "Maximum building is 8";
		case eCODE.NOT_ENOUGH_GOLD:
			return "Not enough gold";
		case eCODE.ALREADY_USE:
			return "You've already used it";
		case eCODE.ALREADY_BUILD:
			return "You've already built building";
		case eCODE.CANNOT_BUILD_SAME:
			return "You can't built same building";
		default:
			return string.Empty;
		}
	}

	static string TEXT_KOR (eCODE e, params object[] param)
	{
		switch (e) {
		case eCODE.CLOSE_APP:
			return "종료하시겠습니까?";
		case eCODE.UPDATE_APP:
			return "앱을 업데이트해주세요.";
		case eCODE.CARD_ALCHEMIST_LAB:
			return "연금술사의 연구실\n카드한개를 버리고 1골드를 획득";
		case eCODE.CARD_BLACKSMITHY:
			return "대장간\n3골드를 지불하고 카드 2개를 획득";
		case eCODE.CARD_GRAVES:
			return "무덤\n부서진 건물을 1골드에 획득";
		case eCODE.CARD_SCHOOLOFMECHANIC:
			return "공학학교\n지배계층은 자신의 영토로 간주하여 1골드 획득\n(King, Priest, Merchant, General)";
		case eCODE.CARD_LIBRARY:
			return "도서관\n카드를 뽑을때 2개를 획득";
		case eCODE.CARD_OBSERVATORY:
			return "천체관측소\n카드를 뽑을때 3개중에서 선택";
		case eCODE.CARD_MECHANIC_BARRIER:
			return "기계벽\n건물을 부실때 추가골드 1개가 필요하게 된다";
		case eCODE.CARD_UNIVERSITY:
			return "대학교\n골드 6개로 건설하고 8개의 가치를 가진다.";
		case eCODE.CARD_MOVING_FORTRESS:
			return "움직이는요새\n골드 6개로 건설하고 8개의 가치를 가진다.";
		case eCODE.CARD_BATTLE_CRUISER:
			return "항공모함\n승점계산시 모든 색깔의 건물이 될 수 있다.";
		case eCODE.CARD_TOWER:
			return "초소\n부서지지 않는 건물";
		case eCODE.UNLOCK_FRIEND:
			return "잠금을 혜제하여 주세요.";
		case eCODE.SELECT_FIRST:
			return "첫번째 캐릭터를 고르세요.";
		case eCODE.SELECT_SECOND:
			return "두번째 캐릭터를 고르세요.";
		case eCODE.SELECT_KILL:
			return "암살 할 캐릭터를 고르세요.";
		case eCODE.SELECT_STEAL:
			return "훔칠 캐릭터를 고르세요.";
		case eCODE.SELECT_DROP:
			return "제외 할 캐릭터를 고르세요.";
		case eCODE.LAST_ROUND:
			return "마지막 라운드!";
		case eCODE.USE_BLACKSMITHY:
			return "상대가 'BLACKSMITHY'을 이용했습니다.";
		case eCODE.USE_ALCHEMIST_LAB:
			return "상대가 'ALCHEMIST_LAB'을 이용했습니다.";
		case eCODE.USE_GRAVES:
			return "상대가 파괴된 건물을 Graves로 획득";
		case eCODE.LIMIT_8_CARD:
			return "최대 카드 한도 8개";
		case eCODE.LIMIT_8_BUILDING:
			return "최대 건물 한도 8개";
		case eCODE.NOT_ENOUGH_GOLD:
			return "골드가 부족합니다";
		case eCODE.ALREADY_USE:
			return "이미 사용했습니다";
		case eCODE.ALREADY_BUILD:
			return "이미 건물을 지었습니다";
		case eCODE.CANNOT_BUILD_SAME:
			return "같은 건물을 지을수없습니다";
		default:
			return string.Empty;
		}
	}

	static string TEXT_JAP (eCODE e, params object[] param)
	{
		switch (e) {
		case eCODE.CLOSE_APP:
			return "終了しますか?";
		case eCODE.UPDATE_APP:
			return "アプリをアップデートしてください";
		case eCODE.CARD_ALCHEMIST_LAB:
			return "錬金術師の研究室\nカード1枚を捨てて、1ゴールド獲得";
		case eCODE.CARD_BLACKSMITHY:
			return "鍛冶屋\n3ゴールドを支払ってカード2枚獲得";
		case eCODE.CARD_GRAVES:
			return "墓\n破壊された建物を1ゴールド支払って取得";
		case eCODE.CARD_SCHOOLOFMECHANIC:
			return "工学学校\n支配層の領地として扱い\n(King, Priest, Merchant, General)";
		case eCODE.CARD_LIBRARY:
			return "図書館\nカードを抜くとき、2個を獲得";
		case eCODE.CARD_OBSERVATORY:
			return "天体観測所\nカードを抜くとき3つ中から一つを選んだ";
		case eCODE.CARD_MECHANIC_BARRIER:
			return "機械の壁\n建物を破壊時1ゴールドが追加で必要になる";
		case eCODE.CARD_UNIVERSITY:
			return "大学\n6ゴールドで建てることができますが、 8ゴールドの価値がある";
		case eCODE.CARD_MOVING_FORTRESS:
			return "動く要塞\n6ゴールドで建てることができますが、 8ゴールドの価値がある";
		case eCODE.CARD_BATTLE_CRUISER:
			return "航空母艦\n勝ち点計算時にすべての色の建物になることができる";
		case eCODE.CARD_TOWER:
			return "警戒所\n破壊なれない";
		case eCODE.UNLOCK_FRIEND:
			return "ロックを解放してください";
		case eCODE.SELECT_FIRST:
			return "最初の役割を選んでください";
		case eCODE.SELECT_SECOND:
			return "第二の役割を選んでください";
		case eCODE.SELECT_KILL:
			return "暗殺する役割を選んでください";
		case eCODE.SELECT_STEAL:
			return "盗む役割を選んでください";
		case eCODE.SELECT_DROP:
			return "除外する役割を選んでください";
		case eCODE.LAST_ROUND:
			return "最後のラウンド!";
		case eCODE.USE_BLACKSMITHY:
			return "相手が「 BLACKSMITHY 」を使用しました";
		case eCODE.USE_ALCHEMIST_LAB:
			return "相手が「 ALCHEMIST_LAB 」を利用しました";
		case eCODE.USE_GRAVES:
			return "相手が破壊された建物をGravesで獲得";
		case eCODE.LIMIT_8_CARD:
			return "最大カードは8個です";
		case eCODE.LIMIT_8_BUILDING:
			return "最大建物は8個です";
		case eCODE.NOT_ENOUGH_GOLD:
			return "ゴールドが不足";
		case eCODE.ALREADY_USE:
			return "既に使用しました";
		case eCODE.ALREADY_BUILD:
			return "すでに建物を建てました";
		case eCODE.CANNOT_BUILD_SAME:
			return "同じ建物を建てることができません";
		default:
			return string.Empty;
		}
	}

}

public class GResource : MonoBehaviour
{

	public Sprite spCardBack;
	public Sprite spCardIcon;
	public Sprite spRedFrame;
	public Sprite spGreenFrame;
	public Sprite[] m_Role;
	public Object rescGame;

	/// <summary>
	/// Filled on first access to Instance and reused afterwards.
	/// </summary>
	static GResource m_Instance;

	public static GResource Instance {
		get {
			// Resolved from the GResource component on the GGame object, so that object must carry
			// this component; if it does not, GetComponent returns null and the lookup repeats on
			// every access.
			if (m_Instance == null) {
				m_Instance = GGame.Instance.GetComponent<GResource> ();
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// Cache indexed by the card's enum value, so every card value must be below 40 or the lookup
	/// throws.
	/// </summary>
	Sprite[] m_Card = new Sprite[40];

	/// <summary>
	/// Valid ranks are 0 to 9; a sprite that fails to load stays null here and is loaded again on
	/// the next request.
	/// </summary>
	Sprite[] m_Rank = new Sprite[10];

	public Sprite Rank (byte rank)
	{

		if (m_Rank [rank] == null) {
			// Loads from a Resources path named after the number, e.g. rank 3 loads "Rank/3".
			m_Rank [rank] = Resources.Load<Sprite> ("Rank/" + rank);
		}

		return m_Rank [rank];

	}

	public GameObject CreateGame (eGAME_TYPE t)
	{

		// Hides the loading indicator, the matching panel and the lobby before the game view
		// appears.
		GGame.Instance.Loading (false);
		GWin_Lobby.Instance.ui_Matching.SetActive (false);
		GWin_Lobby.Instance.gameObject.SetActive (false);
		GameObject game = Instantiate (rescGame) as GameObject;
		// Parented under the same parent as this component's object, then position and scale are
		// reset so the prefab sits at that parent's origin at its authored size.
		game.transform.SetParent (transform.parent);
		game.transform.localPosition = Vector3.zero;
		game.transform.localScale = Vector3.one;

		// Index 2 among siblings sets draw order: in a UI hierarchy later siblings draw on top, so
		// the game sits above the first two siblings and below any later ones.
		game.transform.SetSiblingIndex (2);

		// The game prefab must carry a GCitadel component; the requested type is set on it before
		// the caller gets the object.
		game.GetComponent<GCitadel> ().gameType = t;

		return game;

	}

	public Sprite Card (byte card)
	{

		// The byte is taken as the card's enum value directly.
		return Card ((GCard.eCARD)card);

	}

	public Sprite Card (GCard.eCARD card)
	{

		int cardIndex = (int)card;
		// The card's type from GCard.Type picks the subfolder and the enum name picks the file,
		// e.g. a card whose type is 1 loads "Card/1/" followed by its enum name.
		int type = (int)GCard.Type (card);

		if (m_Card [cardIndex] == null) {
			m_Card [cardIndex] = Resources.Load<Sprite> ("Card/" + type + "/" + card);
		}

		return m_Card [cardIndex];

	}

	/// <summary>
	/// Same lazy cache as Rank, with room for emoticon numbers 0 to 29.
	/// </summary>
	Sprite[] m_Emoticon = new Sprite[30];

	public Sprite Emoticon (byte emo)
	{

		if (m_Emoticon [emo] == null) {
			m_Emoticon [emo] = Resources.Load<Sprite> ("Emoticon/" + emo);
		}

		return m_Emoticon [emo];

	}

	public static Transform CreateEffect (Object effect)
	{

		var o = Instantiate (effect) as GameObject;
		// Effects attach to the current GCitadel instance, so a game must exist; scale and
		// position are reset so the effect sits at that object's origin.
		o.transform.SetParent (GCitadel.Instance.transform);
		o.transform.localScale = Vector3.one;
		o.transform.localPosition = Vector3.zero;

		return o.transform;
	}


}
