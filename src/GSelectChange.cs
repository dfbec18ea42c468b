/*
 * Handles a small choice popup. The two choices send CHANGE to the game peer, true for the
 * opponent and false for the deck, and close it; cancel only calls Lift on the timer and closes
 * without sending anything.
 */
using UnityEngine;

public class GSelectChange : MonoBehaviour
{
    public void OnClick_Opponent()
    {
        GSound.Instance.Play(eSOUND._0_BUTTON);
        
        GNetGamePeer.OpGame(eOP_GAME.CHANGE, true);
        gameObject.SetActive(false);
    }
    public void OnClikc_Deck()
    {
        GSound.Instance.Play(eSOUND._0_BUTTON);

        GNetGamePeer.OpGame(eOP_GAME.CHANGE, false);
        gameObject.SetActive(false);
    }
    public void OnClick_Cancle()
    {
        GTimeLimit.Instance.Lift();
        gameObject.SetActive(false);
    }
}
