/*
 * Holds a player's ranking entry, serialized as rating, nickname and ranking in that order, plus
 * an integer array of server counters indexed by eDATA.
 */
using UnityEngine;
using UnityEngine.UI;

public class GRankingInfo
{
	
	public const int MINIMUM = 100000;

	public int rating;
	public string nickName;

	public int ranking = -1;

	public GRankingInfo ()
	{
	}

	public GRankingInfo (byte[] data)
	{
		var uData = new UnitySerializer (data);

		this.rating = uData.DeserializeInt ();
		this.nickName = uData.DeserializeString ();
		// Reads must follow the exact order ToData writes; reordering either side misaligns every
		// later field.
		this.ranking = uData.DeserializeInt ();
	}

	public byte[] ToData ()
	{
		var SER = new UnitySerializer ();

		SER.Serialize (this.rating);
		SER.Serialize (this.nickName);
		SER.Serialize (this.ranking);

		return SER.ByteArray;

	}

}

public class ServerStateParam
{

	public enum eDATA
	{
		PEER_COUNT = 0,
		LOGIN_PEER_COUNT,

		NUM
	}

	public int[] m_Data = new int[(byte)eDATA.NUM];

	public ServerStateParam ()
	{
	}

	public ServerStateParam (int[] data)
	{
		m_Data = data;
	}

	public int this [eDATA index] {

		set {
			m_Data [(int)index] = value;
		}

		get {
			return m_Data [(int)index];
		}

	}

	public bool Compare (ServerStateParam b)
	{
		for (int i = 0; i < m_Data.Length; i++) {
			if (m_Data [i] != b.m_Data [i])
				return false;
		}

		return true;
	}

	public void CopyFrom (ServerStateParam b)
	{
		// Takes b's array itself rather than its values, so later writes through either object
		// show up in both.
		m_Data = b.m_Data;
	}

	public int[] ToData ()
	{
		return m_Data;
	}
}
