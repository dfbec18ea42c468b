/*
 * Packs a game command into a byte-keyed dictionary: key 0 is the command, key 1 is the local
 * actor number, and keys 2 and up are the extra arguments. If no local GServer exists, it goes out
 * over the network; otherwise it is queued for GServer.
 */
using UnityEngine;
using System.Collections.Generic;

public class GNetGamePeer
{

    public static void OpGame(eOP_GAME cmd, params object[] parameters)
    {
        
        Dictionary<byte, object> param = new Dictionary<byte, object>();
        param.Add((byte)0, (byte)cmd);
        param.Add((byte)1, GCitadel.Instance.pUser.actorNr);
        if (parameters != null)
        {
            byte count = 2;
            foreach (var parm in parameters)
            {
                param.Add(count, parm);
                count++;
            }
        }

        // A GServer instance means rules run in this process, so the command waits in inputCMD
        // until the next GServer.Update.
        if(GServer.Instance == null)
        {
            GNetPeer.Instance.OpCustom((byte)1, param, true);
        }
        else
        {
            GServer.Instance.inputCMD.Enqueue(param);
        }
    }





}
