/*
 * Runs the role popup: picking a role, dropping one, or choosing a role to kill or rob. Init
 * builds the list of selectable indices for the given state, dims the rest and starts the
 * selection timer. A click on an allowed slot, or a random pick from TimeLimit, goes to
 * SendSelect. In SELECT_ROLE, unless 7 or 2 options are offered, the pick is held in playChar and
 * the state moves to DROP_ROLE, so the pick and the dropped role leave together in one SELECT_CHAR
 * message. Dropped roles go into GOrder.droppedRole, which later kill and steal lists exclude.
 */
using UnityEngine;
using System.Collections.Generic;

public class GSelectChar : MonoBehaviour
{
    public Transform ui_RoleRoot;
    public UnityEngine.UI.Text ui_Exp;

    /// <summary>
    /// The first pick, kept while the drop choice is pending.
    /// </summary>
    byte playChar;

    public enum eSTATE
    {
        SELECT_ROLE, DROP_ROLE, KILL_ROLE, STEAL_ROLE
    }
    eSTATE state;

    List<byte> roles = new List<byte>();

    public void TimeLimit()
    {
        // Random.Range with an int upper bound excludes it, so every listed role can be drawn;
        // roles must not be empty.
        byte rnd = roles[Random.Range(0, roles.Count)];

        SendSelect(rnd);
    }

    public void Init(eSTATE s, byte[] _roles)
    {
        state = s;
        roles.Clear();

        GTimeLimit.Instance.Init(GTimeLimit.eTYPE.SELECT_CHARACTER);

        switch (s)
        {
            case eSTATE.SELECT_ROLE:
                {
                    roles.AddRange(_roles);

                    // With seven of eight offered, exactly one index is missing; it is recorded as
                    // dropped so that GOrder dims it.
                    if (roles.Count == 7)
                    {
                        for (byte i = 0; i < 8; ++i)
                        {
                            if (!roles.Contains(i))
                            {
                                GOrder.Instance.droppedRole.Add(i);
                            }
                        }
                    }

                    // The prompt depends on whether the user already holds a role, which tells a
                    // first pick from a second.
                    if (GCitadel.Instance.pUser.m_Role.Count == 0)
                    {
                        UpdateUI(GLangauge.TEXT(GLangauge.eCODE.SELECT_FIRST), Color.green);
                    }
                    else
                    {
                        UpdateUI(GLangauge.TEXT(GLangauge.eCODE.SELECT_SECOND), Color.green);
                    }
                }
                break;
            case eSTATE.KILL_ROLE:
                {
                    // The loop starts at 1, so role 0 is never offered; the user's own roles and
                    // dropped roles are skipped.
                    for (byte i = 1; i < 8; ++i)
                    {
                        if (GCitadel.Instance.pUser.m_Role.Contains((GRole.eTYPE)i)) continue;
                        if (GOrder.Instance.droppedRole.Contains(i)) continue;
                        roles.Add(i);
                    }
                    UpdateUI(GLangauge.TEXT(GLangauge.eCODE.SELECT_KILL), Color.red);
                }
                break;
            case eSTATE.STEAL_ROLE:
                {
                    // The loop starts at 2, so roles 0 and 1 are never offered; own, killed and
                    // dropped roles are skipped.
                    for (byte i = 2; i < 8; ++i)
                    {
                        if (GCitadel.Instance.pUser.m_Role.Contains((GRole.eTYPE)i)) continue;
                        if (GOrder.Instance.killedRole == i) continue;
                        if (GOrder.Instance.droppedRole.Contains(i)) continue;
                        roles.Add(i);
                    }
                    UpdateUI(GLangauge.TEXT(GLangauge.eCODE.SELECT_STEAL), Color.green);
                }
                break;
        }

        // Shown only after the list and the slot colors are ready.
        gameObject.SetActive(true);
    }


    void UpdateUI(string exp, Color c)
    {
        ui_Exp.color = c;
        ui_Exp.text = exp;

        for (byte i = 0; i < 8; ++i)
        {
            if (roles.Contains(i))
            {
                ui_RoleRoot.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = Color.white;
            }
            else
            {
                ui_RoleRoot.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = new Color(0.2f, 0.2f, 0.2f);
            }
        }
    }


    public void OnClick_Select(Transform t)
    {
        GSound.Instance.Play(eSOUND._0_BUTTON);

        byte idx = (byte)t.GetSiblingIndex();
        if (!roles.Contains(idx))
        {
            return;
        }

        SendSelect(idx);
    }

    void SendSelect(byte idx)
    {
        if (state == eSTATE.SELECT_ROLE)
        {
            // With 7 or 2 options the pick is sent with no drop. Example: roles {3, 6} and pick 3
            // send (3, NONE), then 3 is removed and 6 is recorded as dropped.
            if (roles.Count == 7 || roles.Count == 2)
            {
                GNetGamePeer.OpGame(eOP_GAME.SELECT_CHAR, idx, (byte)GRole.eTYPE.NONE);
                gameObject.SetActive(false);

                if (roles.Count == 2)
                {
                    roles.Remove(idx);
                    GOrder.Instance.droppedRole.Add(roles[0]);
                }
            }
            else
            {
                // Removing the pick first keeps it out of the drop choices that UpdateUI shows.
                roles.Remove(idx);
                playChar = idx;

                GPlayer p = GCitadel.Instance.pUser;

                // Shows the picked sprite in the next free role slot; m_Role.Count must be below
                // the length of ui_role.
                p.ui_role[p.m_Role.Count].sprite = GResource.Instance.m_Role[idx];

                state = eSTATE.DROP_ROLE;
                UpdateUI(GLangauge.TEXT(GLangauge.eCODE.SELECT_DROP), Color.red);
                // The timer restarts so the drop choice gets a full time limit.
                GTimeLimit.Instance.Init(GTimeLimit.eTYPE.SELECT_CHARACTER);
            }
        }
        else if (state == eSTATE.DROP_ROLE)
        {
            // Sends the earlier pick and this drop together.
            GNetGamePeer.OpGame(eOP_GAME.SELECT_CHAR, playChar, idx);
            gameObject.SetActive(false);
            // Recorded locally so that later kill and steal lists skip it.
            GOrder.Instance.droppedRole.Add(idx);
        }
        else if (state == eSTATE.KILL_ROLE)
        {
            GNetGamePeer.OpGame(eOP_GAME.KILL, idx);
            gameObject.SetActive(false);
        }
        else if (state == eSTATE.STEAL_ROLE)
        {
            GNetGamePeer.OpGame(eOP_GAME.STEAL, idx);
            gameObject.SetActive(false);
        }
    }
}
