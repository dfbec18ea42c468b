/*
 * A Photon peer that registers itself as the static Instance when it is constructed. It sends
 * operations as byte-keyed dictionaries. OpETC turns on the loading screen before it sends, except
 * for commands listed in NetworkLoading. OpJoinMaster sends the ID from GPGSMgr together with a
 * fixed float.
 */
using System.Collections.Generic;
using System.Diagnostics;
using ExitGames.Client.Photon;

using Debug = UnityEngine.Debug;

/// <summary>
/// 네트워크 통신을 하는 객체 
/// </summary>
public class GNetPeer : PhotonPeer
{
    public static GNetPeer Instance = null;

    public const ConnectionProtocol usingProtocol = ConnectionProtocol.Udp;

    public GNetPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        : base(listener, protocolType)
    {
        Instance = this;
    }

    #region Network Loading
    public static void NetworkLoading(eOP_ETC cmd, bool bValue)
    {

        // Server-state checks and chat skip the loading screen. Every other command passes bValue
        // straight to GGame.Loading.
        switch (cmd)
        {
            case eOP_ETC.GET_SERVER_STATE:  //게임 시작전 아무때나 체크하고 로딩창을 띄우면 안된다...  
            case eOP_ETC.CHAT:              //채팅을 기다리는 동안 로딩창이 떠서는 안된다.
                break;
            default:
                GGame.Instance.Loading(bValue);
                break;
        }
    }
    #endregion

    #region eOP_ETC

    public bool OpETC(eOP_ETC cmd, params object[] parameters)
    {
        NetworkLoading(cmd, true);
        return SendOp(eOPERATION_CODE.opETC, cmd, parameters);
    }
    #endregion

    #region 네트워크 통신
    bool SendOp(eOPERATION_CODE opCode, object eventCmd, params object[] parameters)
    {
        // Key 0 carries the sub-command and keys 1 and up carry the parameters. Both travel under
        // the outer opCode, so the receiver must read key 0 to know which sub-command arrived.
        Dictionary<byte, object> param = new Dictionary<byte, object>();
        param.Add((byte)0, eventCmd);

        if (parameters != null)
        {
            byte count = 1;
            foreach (var parm in parameters)
            {
                param.Add(count, parm);
                count++;
            }
        }
        return OpCustom((byte)opCode, param, true);
    }
    #endregion


    #region 마스터 연결
    public bool OpJoinMaster()
    {
        Dictionary<byte, object> param = new Dictionary<byte, object>();
        param.Add((byte)0, GPGSMgr.Instance.GetID());
        param.Add((byte)1, 0.04f);

        return OpCustom((byte)255, param, true, 0, false);
    }
    #endregion


}
