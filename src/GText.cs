/*
 * Shows the text for the selected language on the Text component of the same object each time it
 * is enabled; other language values leave the text unchanged.
 */
using UnityEngine;

public class GText : MonoBehaviour
{
    [TextArea(3, 10)] public string eng, jap, kor;

    public void OnEnable()
    {
		Set();
	}

	public void Set ()
	{
		switch (GLangauge.m_Selected)
		{
			case GLangauge.eLANGUAGE.ENGLISH:
				GetComponent<UnityEngine.UI.Text>().text = eng;
				break;
			case GLangauge.eLANGUAGE.JAPAN:
				GetComponent<UnityEngine.UI.Text>().text = jap;
				break;
			case GLangauge.eLANGUAGE.KOREA:
				GetComponent<UnityEngine.UI.Text>().text = kor;
				break;
		}
	}

}
