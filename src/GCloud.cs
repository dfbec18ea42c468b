/*
 * Bobs an object between its starting local height and that height plus movement, switching at
 * random intervals of 1 to 2 seconds. Awake records the origin and flips movement's sign on an
 * even roll of 0 to 9, which is half the outcomes.
 */
using UnityEngine;

public class GCloud : MonoBehaviour {
    float m_OriginPosY;
    public int movement = 1;
    float m_MoveTimeIntervalMin = 1f;
    float m_MoveTimeIntervalMax = 2f;
    float m_Interval;

    float m_lastMoveTime;

    void Awake()
    {
        m_OriginPosY = transform.localPosition.y;
        m_Interval = Random.Range(m_MoveTimeIntervalMin, m_MoveTimeIntervalMax);
        if (Random.Range(0, 10) % 2 == 0) movement *= -1;
    }
    void Update()
    {
        if (Time.time - m_lastMoveTime > m_Interval)
        {
            m_Interval = Random.Range(m_MoveTimeIntervalMin, m_MoveTimeIntervalMax);
            m_lastMoveTime = Time.time;
            Vector3 p = transform.localPosition;
            // Exact float equality works while the position is only ever set to these two values.
            if (p.y == m_OriginPosY)
            {
                p.y = m_OriginPosY + movement;
            }
            else
            {
                p.y = m_OriginPosY;
            }
            transform.localPosition = p;
        }
    }

}
