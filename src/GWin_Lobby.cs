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
        GameObject game = GResource.Instance.CreateGame(eGAME_TYPE.AI);
        game.AddComponent<GServer>();
        game.AddComponent<GAI>().m_Type = (GAI.eTYPE)level;
        GServer.Instance.GameStart(m_strNickName, "Computer");
    }

    public void SetRP(int rp)
    {
        m_RP = rp;
        ui_RP.text = rp.ToString();
    }
}
