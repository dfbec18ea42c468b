/*
 * Holds only a fill fraction, 1 by default, and draws nothing.
 */
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public float fillAmount = 1f;
}
