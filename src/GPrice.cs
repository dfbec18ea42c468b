/*
 * Maps payment option indexes to fixed amounts and purchase error codes to user-facing messages.
 * Payment multiplies 1100 by a per-option factor, e.g. option 2 gives 11000; indexes outside 0 to
 * 5 give 0.
 */
using UnityEngine;

public class GPrice
{
	
	public enum eERROR
	{
		ALREADY_HAS = 0,
		NOT_ENOUGH_GOLD,
		NICK_IS_TAKEN,

		NOT_AVAILABLE_REQUEST,

		INVALID_PAYMENT,
		CANCELED_PAYMENT
	}

	public GPrice ()
	{
	}

	public static int Payment (int i)
	{
		switch (i) {
		case 0:
			return 1100 * 3;
		case 1:
			return 1100 * 5;
		case 2:
			return 1100 * 10;
		case 3:
			return 1100 * 30;
		case 4:
			return 1100 * 50;
		case 5:
			return 1100 * 100;
		default:
			return 0;
		}

	}

	public static string ErrCode (eERROR e)
	{
		switch (e) {
		case eERROR.NOT_ENOUGH_GOLD:
			return "골드가 부족합니다.";
		case eERROR.NICK_IS_TAKEN:
			return "이미 사용중인 이름입니다.";
		case eERROR.NOT_AVAILABLE_REQUEST:
			return "잘못된 요청입니다.";
		case eERROR.INVALID_PAYMENT:
			return "결제 정보가 잘못되었습니다.";
		case eERROR.CANCELED_PAYMENT:
			return "취소된 결제정보입니다.";
		// ALREADY_HAS has no case of its own and ends up here.
		default:
			return "unknown error";
		}
	}

}
