using UnityEngine;

/// <summary>
/// Pulses the scale: once with Pumping(), or on and on while Pumping(true).
/// </summary>
public class SM_ScaleAni : MonoBehaviour
{
    float m_StartTime = -1f;
    bool m_Loop;

    public void Pumping()
    {
        m_StartTime = Time.time;
    }

    public void Pumping(bool bLoop)
    {
        m_Loop = bLoop;
        Pumping();
    }

    void Update()
    {
        if (m_StartTime < 0) return;
        float t = Time.time - m_StartTime;
        if (t >= 0.3f)
        {
            if (m_Loop) m_StartTime = Time.time;
            else m_StartTime = -1f;
            transform.localScale = Vector3.one;
            return;
        }
        transform.localScale = Vector3.one * (1f + 0.2f * (1f - t / 0.3f));
    }
}
