using UnityEngine;

/// <summary>
/// The game server connection, added by GPGSMgr.LoginGameServer.
/// </summary>
public class GNetwork : MonoBehaviour
{
}
