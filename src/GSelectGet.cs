/*
 * Drives the start-of-turn choice between taking gold and drawing cards. Init loads up to three
 * offered card faces into hidden slots and shows the Observatory and Library buttons according to
 * the user's buildings. Choosing cards reveals two slots, or three with an Observatory. Each click
 * toggles a slot, and once GetCardCount slots are marked, the slot indices go to the server
 * together with the number of cards offered.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GSelectGet : MonoBehaviour
{
    public Image[] ui_card;

    public UIProgressBar ui_Guage;
    public GameObject ui_SelectGet;
    public GameObject ui_Observatory;
    public GameObject ui_Library;

    /// <summary>
    /// The offered cards; they must be set before Init runs.
    /// </summary>
    public byte[] card;
    public List<byte> selected = new List<byte>();

    public void Init()
    {
        GPlayer p = GCitadel.Instance.pUser;

        for (int i = 0; i < 3; ++i)
        {
            // Slots past card.Length keep their old sprite, but every slot is hidden just below
            // anyway.
            if (card.Length > i)
            {
                ui_card[i].sprite = GResource.Instance.Card(card[i]);
                ui_card[i].transform.GetChild(0).gameObject.SetActive(false);
            }

            ui_card[i].gameObject.SetActive(false);
        }

        ui_Observatory.SetActive(p.m_Build.Contains((byte)GCard.eCARD.OBSERVATORY));
        ui_Library.SetActive(p.m_Build.Contains((byte)GCard.eCARD.LIBRARY));

        ui_SelectGet.SetActive(true);
        gameObject.SetActive(true);
        selected.Clear();

        GTimeLimit.Instance.Init(GTimeLimit.eTYPE.SELECT_GET);
    }

    public void OnClick_GoldOrCard(bool bGold)
    {
        GSound.Instance.Play(eSOUND._0_BUTTON);

        if (bGold)
        {
            GNetGamePeer.OpGame(eOP_GAME.SELECT_GET_GOLD);
            gameObject.SetActive(false);
        }
        else
        {
            GPlayer p = GCitadel.Instance.pUser;
            // A full hand of eight blocks drawing; the popup stays open so gold can still be
            // taken.
            if (p.m_Card.Count == 8)
            {
                GCitadel.Instance.ui_Warning.Set(GLangauge.TEXT(GLangauge.eCODE.LIMIT_8_CARD));
                return;
            }

            ui_card[0].gameObject.SetActive(true);
            ui_card[1].gameObject.SetActive(true);
            // The third slot appears only with an Observatory, and card must then hold at least
            // three entries.
            if (p.m_Build.Contains((byte)GCard.eCARD.OBSERVATORY))
            {
                ui_card[2].gameObject.SetActive(true);
            }

            ui_SelectGet.SetActive(false);
        }
    }

    public void OnClick_SelectCard(int i)
    {
        GSound.Instance.Play(eSOUND._0_BUTTON);

        if (selected.Contains((byte)i))
        {
            selected.Remove((byte)i);
            ui_card[i].transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            selected.Add((byte)i);
            ui_card[i].transform.GetChild(0).gameObject.SetActive(true);

            // The send happens on the click that reaches the required count; clicking a marked
            // slot before that only unmarks it.
            if (GetCardCount() == selected.Count)
            {
                // Sends the offered count and the selected slot positions, not card ids.
                GNetGamePeer.OpGame(eOP_GAME.SELECT_GET_CARD, (byte)card.Length, selected.ToArray());
                gameObject.SetActive(false);
            }
        }
    }

    public int GetCardCount()
    {
        GPlayer p = GCitadel.Instance.pUser;

        // With seven cards in hand only one may be kept, even with a Library.
        if (p.m_Card.Count == 7)
        {
            return 1;
        }

        if (p.m_Build.Contains((byte)GCard.eCARD.LIBRARY))
        {
            return 2;
        }
        return 1;
    }

    public void OnClick_Library()
    {
        GSound.Instance.Play(eSOUND._0_BUTTON);

        GMyCard.Instance.Show_SpecialCard((byte)GCard.eCARD.LIBRARY);
    }

    public void OnClick_Observatory()
    {
        GSound.Instance.Play(eSOUND._0_BUTTON);

        GMyCard.Instance.Show_SpecialCard((byte)GCard.eCARD.OBSERVATORY);
    }
}
