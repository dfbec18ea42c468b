/*
 * Plain game-state model, separate from the UI. GServerPlayer holds a player's hand, buildings,
 * roles and gold as bytes. GRoleSelector tracks which roles are still available and which were
 * taken in a round. GPlayers pairs the two players, finds who holds a role, and picks the winner
 * by score once someone has eight buildings.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class GServerPlayer
{
    public List<byte> m_Card = new List<byte>();
    public List<byte> m_Build = new List<byte>();
    public List<byte> m_Role = new List<byte>();
    public ObscuredInt gold;

    public string nick;
    public byte actorNr;

    public int Count()
    {
        // Cards in hand plus buildings.
        return m_Card.Count + m_Build.Count;
    }

    public bool IsDistructable()
    {
        // A player with eight buildings, or one holding _5_BISHOP, cannot have buildings
        // destroyed.
        if (m_Build.Count == 8) return false;
        if (m_Role.Contains((byte)GRole.eTYPE._5_BISHOP)) return false;
        return true;
    }
}

public class GRoleSelector
{
    public List<byte> list = new List<byte>();
    public List<byte> selectedRole = new List<byte>();

    public void Reset()
    {
        list.Clear();
        selectedRole.Clear();
        // Starts with all eight roles and removes one: the role chosen by GAI in NORMAL_AI,
        // otherwise a random one, leaving seven.
        for (byte i = 0; i < 8; ++i)
        {
            list.Add(i);
        }
        if (GCitadel.Instance.gameType == eGAME_TYPE.NORMAL_AI)
        {
            list.Remove(GAI.Instance.Drop());
        }
        else
        {
            list.RemoveAt(UnityEngine.Random.Range(0, list.Count));
        }
    }

    public void Select(byte idx, byte remove)
    {
        // The dropped role leaves the list but is not recorded as selected.
        if (remove != (byte)GRole.eTYPE.NONE)
        {
            if (!list.Remove(remove))
            {
                UnityEngine.Debug.LogError("error");
            }
        }

        // A duplicate is logged but still added.
        if (selectedRole.Contains(idx))
        {
            UnityEngine.Debug.LogError("error");
        }
        selectedRole.Add(idx);

        if (!list.Remove(idx))
        {
            UnityEngine.Debug.LogError("error");
        }
    }

    public byte GetCurrentPlayRole()
    {
        // Returns and removes the lowest selected index, so repeated calls give roles in ascending
        // order and NONE once empty. Example: {6, 2} yields 2, then 6, then NONE.
        byte ret = (byte)GRole.eTYPE.NONE;
        for (byte i = 0; i < 8; ++i)
        {
            if (selectedRole.Contains(i))
            {
                selectedRole.Remove(i);
                ret = i;
                break;
            }
        }
        return ret;
    }
}

public class GPlayers
{
    GServerPlayer[] m_Player = new GServerPlayer[2];

    public GServerPlayer this[int i] { get { return m_Player[i]; } set { m_Player[i] = value; } }

    public GServerPlayer Get(byte role)
    {
        // A role held by neither player resolves to player 1.
        if (m_Player[0].m_Role.Contains(role)) return m_Player[0];
        else return m_Player[1];
    }

    public GServerPlayer Opponent(GServerPlayer p)
    {
        if (m_Player[0] == p) return m_Player[1];
        else return m_Player[0];
    }

    public void Reset()
    {
        m_Player[0].m_Role.Clear();
        m_Player[1].m_Role.Clear();
    }

    /// <summary>
    /// 255 means no one has reached eight buildings yet; it is compared with the indices 0 and 1.
    /// </summary>
    public byte First8Builder = 255;

    public GServerPlayer WinPlayer()
    {
        if (m_Player[0].m_Build.Count != 8 &&
            m_Player[1].m_Build.Count != 8)
        {
            // No winner until some player has eight buildings.
            return null;
        }

        // Player 0 wins only with a strictly higher score, so a tie goes to player 1.
        if (GCard.SCore(m_Player[0].m_Build, First8Builder == 0) >
            GCard.SCore(m_Player[1].m_Build, First8Builder == 1))
        {
            return m_Player[0];
        }
        else return m_Player[1];
    }

    public byte Score(int i)
    {
        return GCard.SCore(m_Player[i].m_Build, First8Builder == i);
    }
}
