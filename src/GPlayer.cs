/*
 * Holds one player as the client shows it: nickname, gold, hand, built districts and held roles,
 * together with the UI for them. Init fills the hand, sets gold to 2, then refreshes the role
 * marker and the building row. Card and gold changes branch on IsUser: for the local user they
 * notify GMyCard, and for the opponent they only show or hide up to eight face-down slots under
 * ui_Card. RolePassiveAbility adds a role's income when that role acts and fills an effect object
 * with the role sprite and a "+n" label.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class GPlayer : MonoBehaviour
{
    #region UI
    public Text ui_Nick;
    public Text ui_Gold;
    public Transform ui_Build;
    public Image[] ui_role;
    #endregion

    #region DATA
    /// <summary>
    /// ObscuredInt from the CodeStage anti-cheat library; here it is compared, added and printed
    /// like an int.
    /// </summary>
    public ObscuredInt gold;
    public byte actorNr;
    #endregion

    public void Init(string nick, byte _actorNr, byte[] card)
    {
        if (ui_Nick != null)
        {
            ui_Nick.text = nick;
        }
        actorNr = _actorNr;

        SetCard(card);
        // SetGold returns early when the value is unchanged, so if gold already holds 2 no sound
        // or refresh happens.
        SetGold(2);

        // Moves the current-role marker only if m_Role contains NONE, which it does not normally
        // hold at this point.
        SetCurrentRole(GRole.eTYPE.NONE);
        UpdateBuilding();
    }

    public void Reset()
    {
        // Two role slots are shown; both are hidden and set to the card back before the role list
        // is cleared.
        ui_role[0].gameObject.SetActive(false);
        ui_role[1].gameObject.SetActive(false);
        ui_role[0].sprite = GResource.Instance.spCardBack;
        ui_role[1].sprite = GResource.Instance.spCardBack;
        m_Role.Clear();
    }

    public void DestroyBuilding(byte building)
    {
        // List.Remove drops only the first matching entry; a building that is not present leaves
        // the list unchanged, but the row is still redrawn.
        m_Build.Remove(building);
        UpdateBuilding();
    }

    public void UpdateBuilding()
    {
        int cnt = 0;
        // Fills ui_Build children in the order of m_Build, then hides the rest up to index 7; this
        // needs at least eight children and at most eight buildings.
        foreach (var it in m_Build)
        {
            var build = (GCard.eCARD)it;
            Transform t = ui_Build.GetChild(cnt);
            t.gameObject.SetActive(true);
            t.GetComponent<UnityEngine.UI.Image>().sprite = GResource.Instance.Card(build);
            ++cnt;
        }
        for (; cnt < 8; ++cnt)
        {
            ui_Build.GetChild(cnt).gameObject.SetActive(false);
        }
    }

    #region Card
    public List<GCard.eCARD> m_Card = new List<GCard.eCARD>();
    public List<byte> m_Build = new List<byte>();

    public Transform ui_Card;

    /// <summary>
    /// Identity check against GCitadel's user instance; any other GPlayer is handled as the
    /// opponent.
    /// </summary>
    public bool IsUser {  get { return GCitadel.Instance.pUser == this; } }

    #endregion

    /// <summary>
    /// Roles held this round; the position of each role in this list picks the ui_role slot in
    /// SetCurrentRole.
    /// </summary>
    public List<GRole.eTYPE> m_Role = new List<GRole.eTYPE>();

    #region Ability
    public void RolePassiveAbility(Transform effect, byte role, System.Collections.Generic.Dictionary<byte, object> param)
    {
        effect.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = GResource.Instance.m_Role[role];
        // The effect is placed above for the opponent (y 530) and below for the user (y −350).
        if (!IsUser)
        {
            effect.localPosition = new Vector3(-254, 530, 0);
        }
        else
        {
            effect.localPosition = new Vector3(-254, -350, 0);
        }

        // cnt is both the amount gained and the number shown; roles with no case below leave it at
        // 0, so the bonus icon and label are hidden.
        int cnt = 0;
        switch ((GRole.eTYPE)role)
        {
            case GRole.eTYPE._4_KING:
                {
                    // Example: a King with two buildings counted by GoldBuildingCount for KING
                    // gains 2 gold, and the label reads "+2".
                    cnt = GCard.GoldBuildingCount(GCard.eTYPE.KING, m_Build);
                    SetGold(gold + cnt);
                }
                break;
            case GRole.eTYPE._5_BISHOP:
                {
                    cnt = GCard.GoldBuildingCount(GCard.eTYPE.BISHOP, m_Build);
                    SetGold(gold + cnt);
                }
                break;
            case GRole.eTYPE._6_MERCHANT:
                {
                    // The merchant always gets one extra on top of the building count, so cnt is
                    // at least 1 and the label is shown.
                    cnt = GCard.GoldBuildingCount(GCard.eTYPE.MERCHANT, m_Build) + 1;
                    SetGold(gold + cnt);
                }
                break;
            case GRole.eTYPE._7_ARCHITECT:
                {
                    // For the architect, param key 3 must hold a byte[] of cards. Each card is
                    // added to the hand and the icon changes to the card icon, so here the label
                    // counts cards, not gold.
                    var listBuild = param[(byte)3] as byte[];
                    cnt = listBuild.Length;

                    foreach (var it in listBuild)
                    {
                        AddCard(it);
                    }
                    effect.GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite = GResource.Instance.spCardIcon;
                }
                break;
            case GRole.eTYPE._8_WARLORD:
                {
                    cnt = GCard.GoldBuildingCount(GCard.eTYPE.WARLORD, m_Build);
                    SetGold(gold + cnt);
                }
                break;
        }

        // Child 1 is the bonus icon and child 2 is the label; both are hidden when nothing was
        // gained.
        if (cnt == 0)
        {
            effect.GetChild(1).gameObject.SetActive(false);
            effect.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            effect.GetChild(2).GetComponent<UnityEngine.UI.Text>().text = "+" + cnt;
        }
    }
    #endregion

    public void SetGold(int newGold)
    {
        // An unchanged value skips the label, the animation, the sound and the availability
        // refresh.
        if (newGold == gold) return;

        gold = newGold;

        ui_Gold.text = gold.ToString();

        ui_Gold.GetComponent<SM_ScaleAni>().Pumping();

        GSound.Instance.Play(eSOUND._8_GOLD_GET);

        // Gold changes what the user can afford, so GMyCard rechecks availability.
        if (IsUser) GMyCard.Instance.UpdateAvailability();
    }

    public void RemoveCard(byte card)
    {
        // Only the first matching card is removed.
        m_Card.Remove((GCard.eCARD)card);

        if (IsUser) GMyCard.Instance.UpdateMyCard();
        else
        {
            // The opponent's hand is shown as face-down slots: of eight children, the first
            // m_Card.Count stay active.
            for (int i = 0; i < 8; ++i)
            {
                ui_Card.GetChild(i).gameObject.SetActive(i < m_Card.Count);
            }
        }
    }

    public void AddCard(byte card)
    {
        GSound.Instance.Play(eSOUND._7_CARD_GET);
        m_Card.Add((GCard.eCARD)card);

        if (IsUser) GMyCard.Instance.UpdateMyCard();
        else
        {
            for (int i = 0; i < 8; ++i)
            {
                ui_Card.GetChild(i).gameObject.SetActive(i < m_Card.Count);
            }
        }
    }

    public void SetCard(byte[] cards)
    {
        // The card sound plays even when cards is empty.
        GSound.Instance.Play(eSOUND._7_CARD_GET);

        m_Card.Clear();
        foreach (var it in cards)
        {
            m_Card.Add((GCard.eCARD)it);
        }

        if (IsUser)
        {
            // The user's hand view is cleared before it is rebuilt from the new m_Card.
            GMyCard.Instance.Clear();
            GMyCard.Instance.UpdateMyCard();
        }
        else
        {
            for (int i = 0; i < 8; ++i)
            {
                ui_Card.GetChild(i).gameObject.SetActive(i < m_Card.Count);
            }
        }
    }

    public void SetCurrentRole(GRole.eTYPE _r)
    {
        // idx follows each role's position in m_Role, so the marker lands on the matching ui_role
        // slot; if _r is not held, the marker stays where it was.
        int idx = 0;
        foreach (var it in m_Role)
        {
            if (it == _r)
            {
                GOrder.Instance.ui_CurrentRole.SetParent(ui_role[idx].transform);
                GOrder.Instance.ui_CurrentRole.localRotation = Quaternion.identity;
                GOrder.Instance.ui_CurrentRole.localPosition = Vector3.zero;
            }
            ++idx;
        }
    }
}
