using UnityEngine;

/// <summary>
/// Keys kept on the device, over PlayerPrefs.
/// </summary>
public class GData
{
    public enum ID
    {
        AD_REMOVE,
    }

    public static bool HasKey(ID id)
    {
        return PlayerPrefs.HasKey(id.ToString());
    }
}
