using UnityEngine;

/// <summary>
/// The root of the scene: GResource lives on its object, window_Rule is its child.
/// </summary>
public class GGame : MonoBehaviour
{
    public static GGame Instance;

    public GameObject ui_Loading;
    public GUI_Notice ui_Notice;

    void Awake()
    {
        Instance = this;
    }

    public void Loading(bool bValue)
    {
        ui_Loading.SetActive(bValue);
    }

    public void SetNotice(string msg)
    {
        ui_Notice.Set(msg);
    }
}
