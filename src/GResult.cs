/*
 * Fills the end-of-game result screen and settles ranking points (RP). SetResult reads the
 * winner's actor number (key 1) and the first player to reach eight buildings (key 2) from the
 * payload, and writes each player's score breakdown through SetScore. For non-AI games it then
 * works out the RP change with GetRp, applies it to the lobby and reports it with OpETC.
 * SetDisconnected awards a fixed RP win instead. After a loss, an ad call runs at 1 second and
 * BtnEnable unlocks the exit button at 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GResult : MonoBehaviour
{
    public Text ui_WinLose;
    public Text ui_Rp;
    public Text ui_GetRp;

    public Button ui_BtnExit;

    public Transform ui_User;
    public Transform ui_Oppoent;

    public void Awake()
    {
        ui_User.GetComponent<UnityEngine.UI.Text>().text = GWin_Lobby.Instance.m_strNickName;
        ui_Oppoent.GetComponent<UnityEngine.UI.Text>().text = GCitadel.Instance.pOpponent.ui_Nick.text;

        // Stops the turn timer while the result screen is open.
        GTimeLimit.Instance.gameObject.SetActive(false);
    }

    public int SetScore(Transform ui, GPlayer p, byte first8Builder)
    {
        // The first-to-eight bonus goes to the player whose actorNr matches the payload value.
        bool isFirst = p.actorNr == first8Builder;

        int sum = GCard.SCore(p.m_Build, isFirst);

        // Child 0 shows the total from GCard.SCore. Child 1 shows four display lines: building
        // points, the first-to-eight bonus (2), the eight-buildings bonus (2) and the five-type
        // bonus (5), each 0 when not earned.
        ui.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = sum.ToString();

        UnityEngine.UI.Text t = ui.GetChild(1).GetComponent<UnityEngine.UI.Text>();
        t.text = GCard.BuildPoint(p.m_Build) + "\n";
        if (isFirst) t.text += "2\n";
        else         t.text += "0\n";

        if (p.m_Build.Count == 8) t.text +="2\n";
        else                      t.text +="0\n";

        if (GCard.Has5TypeBuilding(p.m_Build)) t.text +="5";
        else                                   t.text +="0";

        return sum;
    }

    public void BtnEnable()
    {
        ui_BtnExit.interactable = true;
    }

    public void SetResult(Dictionary<byte, object> param)
    {
        // players is indexed by the winner's actor number taken from key 1.
        GPlayer winner = GCitadel.Instance.players[(byte)param[(byte)1]];
        byte first8Builder = (byte)param[(byte)2];

        if (winner.IsUser)
        {
            ui_WinLose.text = "WIN";
            ui_BtnExit.interactable = true;
        }
        else
        {
            ui_WinLose.text = "LOSE";
            GADmob.Instance.Invoke("ShowImg", 1);
            // Invoked by method name, so renaming BtnEnable would quietly leave the exit button
            // locked.
            Invoke("BtnEnable", 1.5f);
        }

        int aScore = SetScore(ui_User, GCitadel.Instance.pUser, first8Builder);
        int oScore = SetScore(ui_Oppoent, GCitadel.Instance.pOpponent, first8Builder);
        int tScore = 0;

        
        // AI games change no RP and send no result; the label still shows "+0".
        if (GCitadel.Instance.gameType != eGAME_TYPE.AI)
        {
            int scoreGap = Mathf.Abs(aScore - oScore);
            tScore = GetRp(winner.IsUser, scoreGap);
            // The lobby RP is updated before ui_Rp reads it, so the label shows the new total.
            GWin_Lobby.Instance.SetRP(GWin_Lobby.Instance.m_RP + tScore);

            GNetPeer.Instance.OpETC(eOP_ETC.GAME_RESULT, tScore);
        }

        ui_Rp.text = GWin_Lobby.Instance.m_RP.ToString();
        if (tScore >= 0) ui_GetRp.text = "+" + tScore;
        else             ui_GetRp.text = tScore.ToString();
    }

    public void SetDisconnected()
    {
        ui_WinLose.text = "WIN";

        int tScore = 0;
        // NORMAL and NORMAL_AI give 700, EXPERT gives 4200 and other types give 0; the result is
        // sent in every case.
        if (GCitadel.Instance.gameType == eGAME_TYPE.NORMAL || GCitadel.Instance.gameType == eGAME_TYPE.NORMAL_AI)
        {
            tScore = 700;
        }
        if (GCitadel.Instance.gameType == eGAME_TYPE.EXPERT)
        {
            tScore = 4200;
        }
        ui_Oppoent.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "Disconnect";
        GWin_Lobby.Instance.SetRP(GWin_Lobby.Instance.m_RP + tScore);
        ui_Rp.text = GWin_Lobby.Instance.m_RP.ToString();
        ui_GetRp.text = "+" + tScore;

        GNetPeer.Instance.OpETC(eOP_ETC.GAME_RESULT, tScore);
    }

    public void OnClick_GameEnd()
    {
        GSound.Instance.Play(eSOUND._0_BUTTON);
        GWin_Lobby.Instance.gameObject.SetActive(true);
        Destroy(GCitadel.Instance.gameObject);
    }

    /// <summary>
    /// Example: a NORMAL win with a gap of 4 gives 500 + 200 = 700, times 0.7 = 490. An EXPERT loss
    /// with the same gap gives 700 × 6 = 4200, negated to −4200, but with only 1000 RP it is
    /// clamped to −1000, so RP never drops below zero.
    /// </summary>
    int GetRp(bool bWin, int scoreGap)
    {
        float cnt = 0;

        if (GCitadel.Instance.gameType != eGAME_TYPE.AI)
        {
            cnt = 500 + scoreGap * 50;
        }

        if (GCitadel.Instance.gameType == eGAME_TYPE.EXPERT)
        {
            cnt *= 6;
        }

        if (!bWin) cnt *= -1;
        else       cnt *= 0.7f;
        
        if (GWin_Lobby.Instance.m_RP + cnt < 0)
        {
            cnt = -GWin_Lobby.Instance.m_RP;
        }

        // The int cast truncates toward zero.
        return (int)cnt;
    }
}
