using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A panel that shows a message for a few seconds.
/// </summary>
public class GUI_Notice : MonoBehaviour
{
    public Text ui_Text;

    public void Set(string msg)
    {
        ui_Text.text = msg;
        gameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", 2f);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
