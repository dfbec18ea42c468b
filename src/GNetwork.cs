using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// The game server connection, added by GPGSMgr.LoginGameServer: connects, joins the master, and
/// hands what arrives to the lobby, the local GServer or GCitadel.
/// </summary>
public class GNetwork : MonoBehaviour, IPhotonPeerListener
{
    /// <summary>
    /// "host:port" of the game server; a setting, on this machine by default.
    /// </summary>
    public static string ServerAddress = "127.0.0.1:5055";

    void Awake()
    {
        new GNetPeer(this, GNetPeer.usingProtocol).Connect(ServerAddress, "Game");
    }

    void Update()
    {
        GNetPeer.Instance.Service();
    }

    public void OnStatusChanged(StatusCode statusCode)
    {
        if (statusCode == StatusCode.Connect)
        {
            GNetPeer.Instance.OpJoinMaster();
        }
        else
        {
            GGame.Instance.Loading(false);
            GGame.Instance.SetNotice("Disconnected from the game server");
        }
    }

    public void OnOperationResponse(OperationResponse operationResponse)
    {
        if (operationResponse.OperationCode == 255)
        {
            GGame.Instance.Loading(false);
            return;
        }
        var param = operationResponse.Parameters;
        eOP_ETC cmd = (eOP_ETC)(byte)param[(byte)0];
        GNetPeer.NetworkLoading(cmd, false);
        if (cmd == eOP_ETC.MATCH)
        {
            GWin_Lobby.Instance.OnMatch((string)param[(byte)1], (string)param[(byte)2], (eGAME_TYPE)(byte)param[(byte)3]);
        }
    }

    public void OnEvent(EventData eventData)
    {
        if (eventData.Code == 1) GServer.Instance.inputCMD.Enqueue(eventData.Parameters);
        else GCitadel.Instance.HandleCmd(eventData.Parameters);
    }
}
