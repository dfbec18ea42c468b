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
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Japanese: GLangauge.m_Selected = GLangauge.eLANGUAGE.JAPAN; break;
            case SystemLanguage.Korean: GLangauge.m_Selected = GLangauge.eLANGUAGE.KOREA; break;
            default: GLangauge.m_Selected = GLangauge.eLANGUAGE.ENGLISH; break;
        }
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
