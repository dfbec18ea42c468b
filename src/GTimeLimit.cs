/*
 * Runs two countdowns that are inactive in AI games. Init starts the selection timer, with a limit
 * set by m_Type, and when it runs out OnTimeLimit applies a default choice. RoleStart starts a
 * 30-second role timer that sends TURN_END when it expires. In the last 5 seconds of either timer
 * the bar is shown and drains to empty. A timer is stopped by pushing its start time far into the
 * future, which keeps the elapsed time negative.
 */
using UnityEngine;
using UnityEngine.UI;

//턴제한 시간을 관리하는 컴포넌트 
public class GTimeLimit : MonoBehaviour 
{
    public static GTimeLimit Instance;

    public enum eTYPE
    {
        SELECT_CHARACTER, 
        SELECT_CHANGE, 
        SELECT_DISTROY,
        SELECT_GET,
        GRAVES,
        NONE
    }

    public UIProgressBar ui_TimeBar;
    float m_StartTime;
    float m_RoleStartTime;

    eTYPE m_Type = eTYPE.NONE;

    void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () {
        //제한시간이 끝나있는 상태로 고정 
        m_StartTime = Time.time + 1000000000;
        transform.GetChild(0).gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
        if (GCitadel.Instance.gameType == eGAME_TYPE.AI) return; //AI 전에는 이걸 꺼준다.

        if(m_Type != eTYPE.NONE)
        {
            float offset = Time.time - m_StartTime;
            if (offset > LimitTime())
            {
                OnTimeLimit();
            }
            else if(offset > LimitTime() -5)
            {
                if (ui_TimeBar.transform.parent.gameObject.activeSelf == false)
                {
                    ui_TimeBar.transform.parent.gameObject.SetActive(true);
                }
                // The bar drains over the last 5 seconds. With a limit of 10 and 7 seconds
                // elapsed, the fill is 1 - (7 - 5) / 5 = 0.6.
                ui_TimeBar.fillAmount = 1.0f - (offset - (LimitTime() - 5.0f)) / 5.0f;
            }
        }

        UpdateRoleLimitTime();       
	}


    void UpdateRoleLimitTime()
    {
        // The role timer runs only while a role is being played and it is the local user's turn.
        if (GOrder.Instance.currentRole == GRole.eTYPE.NONE) return;
        if (GCitadel.Instance.pCurrentUser.IsUser == false) return;

        float offset = Time.time - m_RoleStartTime;
        float limitTime = 30;

        if (offset > limitTime)
        {
            // Pushing the start time ahead keeps TURN_END from being sent again on the next
            // frames.
            m_RoleStartTime = Time.time + 1000000000;
            transform.GetChild(0).gameObject.SetActive(false);
            GNetGamePeer.OpGame(eOP_GAME.TURN_END);

            if (GMyCard.Instance.ui_Special.activeSelf)
            {
                GMyCard.Instance.ui_Special.SetActive(false);
            }
       
        }
        else if (offset > limitTime - 5)
        {
            if (ui_TimeBar.transform.parent.gameObject.activeSelf == false)
            {
                ui_TimeBar.transform.parent.gameObject.SetActive(true);
            }
            ui_TimeBar.fillAmount = 1.0f - (offset - (limitTime - 5.0f)) / 5.0f;
        }
    }

    void OnTimeLimit()
    {
        // m_Type keeps its value, but the pushed start time keeps the timer from firing again
        // until Init is called.
        m_StartTime = Time.time + 1000000000;
        transform.GetChild(0).gameObject.SetActive(false);

        switch (m_Type)
        {
            case eTYPE.SELECT_CHARACTER:
                GCitadel.Instance.ui_SelectRole.TimeLimit();
                break;
            case eTYPE.SELECT_CHANGE:
                GCitadel.Instance.transform.FindChild("window_ChangeCard").gameObject.SetActive(false);
                break;
            case eTYPE.SELECT_DISTROY:
                GCitadel.Instance.transform.FindChild("window_Destroy").gameObject.SetActive(false);
                break;
            case eTYPE.GRAVES:
                GGraves.Instance.OnClick_No();
                break;
            case eTYPE.SELECT_GET:
                // When the time to choose runs out, the player takes gold.
                GNetGamePeer.OpGame(eOP_GAME.SELECT_GET_GOLD);
                GCitadel.Instance.ui_SelectGet.gameObject.SetActive(false);
                break;
        }
    }

    int LimitTime()
    {
        // Graves allows 7 seconds, character selection 13, and every other type 10.
        if (m_Type == eTYPE.GRAVES) return 7;
        if (m_Type == eTYPE.SELECT_CHARACTER) return 13;
        return 10;
    }

    public void Lift()
    {
        m_Type = eTYPE.NONE;
        m_StartTime = Time.time + 1000000000;
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void RoleStart()
    {
        m_RoleStartTime = Time.time;
    }

    public void Init(eTYPE e)
    {
        // Hides the bar and starts the chosen timer from the current time.
        transform.GetChild(0).gameObject.SetActive(false);
        m_Type = e;
        m_StartTime = Time.time;
    }
	
}
