using UnityEngine;
using UnityEngine.UI;

public class GWin_Lobby : MonoBehaviour
{
    public static GWin_Lobby Instance;

    public string m_strNickName;
    public int m_RP;
    public GameObject ui_Matching;
    public Text ui_RP;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A practice match against the computer: level 0 BASIC, 1 NORMAL, 2 EXPERT.
    /// </summary>
    public void OnClick_AI(int level)
    {
        StartWithComputer(eGAME_TYPE.AI, (GAI.eTYPE)level);
    }

    void StartWithComputer(eGAME_TYPE type, GAI.eTYPE level)
    {
        GameObject game = GResource.Instance.CreateGame(type);
        game.AddComponent<GServer>();
        game.AddComponent<GAI>().m_Type = level;
        GServer.Instance.GameStart(m_strNickName, "Computer");
    }

    /// <summary>
    /// Asks the game server for a match of the type (NORMAL or EXPERT).
    /// </summary>
    public void OnClick_Match(int type)
    {
        ui_Matching.SetActive(true);
        GNetPeer.Instance.OpETC(eOP_ETC.MATCH, (byte)type, m_strNickName);
    }

    /// <summary>
    /// The server's answer: a match between host and guest, run by the host's program, or, when
    /// nobody came, a ranked match against the computer.
    /// </summary>
    public void OnMatch(string host, string guest, eGAME_TYPE type)
    {
        if (guest == null)
        {
            StartWithComputer(eGAME_TYPE.NORMAL_AI, GAI.eTYPE.NORMAL);
            return;
        }
        GameObject game = GResource.Instance.CreateGame(type);
        if (host == m_strNickName)
        {
            game.AddComponent<GServer>();
            GServer.Instance.GameStart(host, guest);
        }
    }

    public void SetRP(int rp)
    {
        m_RP = rp;
        ui_RP.text = rp.ToString();
    }
}
