/*
 * Tracks and shows the role order of a round: which role is acting now, and which roles were
 * dropped, killed or robbed. InitRound clears that round state, parks the markers off screen and
 * calls CurrentOrder with NONE. CurrentOrder restarts the role timer, dims dropped or
 * already-passed slots under ui_Root, moves the cursor to the acting slot and tells both GCitadel
 * players which role is active. SetKill and SetSteal line a marker up over a role slot and spawn
 * an effect showing that role's sprite. Awake sets the static Instance, which GPlayer and
 * GSelectChar use to reach droppedRole, killedRole and ui_CurrentRole.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GOrder : MonoBehaviour
{
    public static GOrder Instance;

    public UnityEngine.Object effectKill;
    public UnityEngine.Object effectSteal;

    public GameObject ui_Killed;
    public GameObject ui_Stealed;
    public Transform ui_Cursor;
    public Transform ui_Root;
    public GameObject ui_TurnEnd;
    public Transform ui_CurrentRole;
    public SM_ScaleAni ui_Crown;

    #region DATA
    [HideInInspector]
    public byte stealedRole = (byte)GRole.eTYPE.NONE;
    [HideInInspector]
    public byte killedRole = (byte)GRole.eTYPE.NONE;

    [HideInInspector]
    public List<byte> droppedRole = new List<byte>();
    #endregion

    public GRole.eTYPE currentRole = GRole.eTYPE.NONE;

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        InitRound();
    }

    public void InitRound()
    {
        stealedRole = (byte)GRole.eTYPE.NONE;
        killedRole = (byte)GRole.eTYPE.NONE;
        droppedRole.Clear();

        currentRole = GRole.eTYPE.NONE;
        ui_Killed.SetActive(false);
        ui_Stealed.SetActive(false);

        // Parks the cursor off screen at x 2000 until CurrentOrder finds the slot of the acting
        // role.
        ui_Cursor.position = new Vector3(2000, 0, 0);
        // Also parked off screen; GPlayer.SetCurrentRole reparents it under a role card when that
        // player holds the active role.
        ui_CurrentRole.position = new Vector3(20000, 0, 0);

        CurrentOrder(GRole.eTYPE.NONE);
    }

    public void SetKill(byte kill)
    {
        ui_Killed.SetActive(true);

        Vector3 pos = ui_Killed.transform.localPosition;
        // Only x is copied from the slot at index kill, so the marker keeps its own y while
        // sitting over that slot; kill must be a valid child index of ui_Root.
        pos.x = ui_Root.GetChild(kill).localPosition.x;
        ui_Killed.transform.localPosition = pos;
        killedRole = kill;


        // The spawned effect's second child must carry an Image, which is set to the sprite of the
        // killed role.
        Transform t = GResource.CreateEffect(effectKill);
        t.GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite = GResource.Instance.m_Role[kill];
    }

    public void SetSteal(byte steal)
    {

        ui_Stealed.SetActive(true);

        Vector3 pos = ui_Stealed.transform.localPosition;
        pos.x = ui_Root.GetChild(steal).localPosition.x;
        ui_Stealed.transform.localPosition = pos;
        stealedRole = steal;


        Transform t = GResource.CreateEffect(effectSteal);
        t.GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite = GResource.Instance.m_Role[steal];
    }

    public void CurrentOrder(GRole.eTYPE r)
    {
        // The timer restarts on every call, including the NONE call made from InitRound.
        GTimeLimit.Instance.RoleStart();

        currentRole = r;
        // Expects eight slots, 0 to 7, under ui_Root. Example: currentRole 3 and droppedRole {5}
        // dim slots 0, 1, 2 and 5, leave 3, 4, 6 and 7 white, and move the cursor to slot 3.
        for (byte i = 0; i < 8; ++i)
        {
            if (droppedRole.Contains(i))
            {
                ui_Root.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = new Color(0.2f, 0.2f, 0.2f);
            }
            else if (i < (int)currentRole)
            {
                ui_Root.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = new Color(0.2f, 0.2f, 0.2f);
            }
            else
            {
                ui_Root.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = Color.white;
            }

            // The cursor moves only when r equals a slot index; otherwise it stays where it was.
            if (currentRole == (GRole.eTYPE)i)
            {
                ui_Cursor.position = ui_Root.GetChild(i).position;
            }
        }

        // The turn-end button is shown only while the local user holds the acting role.
        ui_TurnEnd.SetActive(GCitadel.Instance.pUser.m_Role.Contains(r));
        GCitadel.Instance.pUser.SetCurrentRole(r);
        GCitadel.Instance.pOpponent.SetCurrentRole(r);
    }

    public void OnClick_TurnEnd()
    {
        GSound.Instance.Play(eSOUND._0_BUTTON);

        //턴 종료..
        if (GCitadel.Instance.pUser.m_Role.Contains(currentRole))
        {
            // Sent only when the user holds currentRole, so a press during the opponent's role
            // only plays the sound.
            GNetGamePeer.OpGame(eOP_GAME.TURN_END);
        }
    }

    /// <summary>
    /// Time.time of the last emoticon sent. It starts at 0, so an emoticon in the first 3 seconds
    /// of play is refused.
    /// </summary>
    float lastTimeEmoticon = 0;
    public void OnClick_Emoticon(Transform t)
    {
        if (Time.time - lastTimeEmoticon < 3.0f)
        {
            GCitadel.Instance.ui_Warning.Set("Emotion is allowed once every 3 seconds");
            return;
        }

        // The clicked button's sibling index is the emoticon id, so the order of the buttons under
        // their parent decides the ids.
        byte idx = (byte)t.GetSiblingIndex();
        GNetGamePeer.OpGame(eOP_GAME.EMOTICON, idx);

        // Updated only after a send, so a refused click does not lengthen the wait.
        lastTimeEmoticon = Time.time;
    }
    public void OnClick_Rule()
    {
        GSound.Instance.Play(eSOUND._0_BUTTON);
        GGame.Instance.transform.FindChild("window_Rule").gameObject.SetActive(true);
    }


    public void CrownIsMine(bool bValue)
    {
        Vector3 pos;
        if (bValue)
        {
            // True puts the crown low (y −252, the user's side) and false puts it high (y 366),
            // matching the user-below, opponent-above layout in GPlayer.RolePassiveAbility.
            pos = new Vector3(143, -252, 0);
        }
        else
        {
            pos = new Vector3(143, 366, 0);
        }
        ui_Crown.transform.localPosition = pos;
        ui_Crown.Pumping();
    }
}
