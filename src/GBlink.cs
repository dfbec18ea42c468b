/*
 * Tints the sprite light red on Blink and turns it white again in Update after 0.1 seconds; the
 * renderer is only fetched in Start.
 */
using UnityEngine;

public class GBlink : MonoBehaviour {

    SpriteRenderer ui_Sprite;
    float m_BlinkTime;

	// Use this for initialization
	void Start () {
        ui_Sprite = GetComponent<SpriteRenderer>();
	}

    void Update()
    {
        if (ui_Sprite.color != Color.white && Time.time - m_BlinkTime > 0.1f)
        {
            ui_Sprite.color = Color.white;
        }
    }

	public void Blink()
    {
        m_BlinkTime = Time.time;
        ui_Sprite.color = new Color(1f, 0.5f, 0.5f);
    }
}
