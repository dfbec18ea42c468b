/*
 * Handles Google Play Games sign-in and then the game-server connection. Start initializes and
 * activates the Play Games platform; LoginGPGS authenticates the local user when needed and, on
 * success, LoginGameServer shows loading and either adds GNetwork the first time or asks GNetPeer
 * to join the master. The getters return the signed-in user's id, name or image, or null when not
 * authenticated.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GPGSMgr : MonoBehaviour
{
    public enum eBOARD { NONE, GOLD, RECOMMEND, };

    public static GPGSMgr Instance;
    /// <summary>
    /// Holds the last authentication result; InitializeGPGS and LogoutGPGS reset it to false.
    /// </summary>
    public bool bLogin { get; set; }

    void Awake()
    {
        Instance = this;
    }

	public void LoginGameServer()
	{		
        GGame.Instance.Loading(true);
        // Only the first call adds GNetwork; later calls find it and rejoin the master through
        // GNetPeer.
        if (gameObject.GetComponent<GNetwork>() == null)
        {
            gameObject.AddComponent<GNetwork>();
        }
        else
		{
			GNetPeer.Instance.OpJoinMaster();
		}
    }

#region GPGS
    void Start()
    {
        // Initialization exceptions become a player notice instead of escaping Start.
        try
        {
            InitializeGPGS();
        }
        catch (System.Exception ex)
        {
            GGame.Instance.SetNotice("Google Play Error:" + ex.Message);
        }
    }

    public void InitializeGPGS()
    {
        bLogin = false;
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = false;

        PlayGamesPlatform.Activate();
    }

    public void LoginGPGS()
    {
        if (Social.localUser.authenticated == false)
        {
            Social.localUser.Authenticate(LoginCallBackGPGS);
        }
        else//GPGS 인증에 성공 -> Game서버 작업
        {
            LoginGameServer();
        }
    }

    public void LoginCallBackGPGS(bool result)
    {
        bLogin = result;

        if (bLogin)
        {
            LoginGameServer();
        }
        else
        {
            GGame.Instance.SetNotice("Cannot Login GooglePlay");
        }
    }
    
    public void LogoutGPGS()
    {
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SignOut();
            bLogin = false;
        }
    }

    public string GetID()
    {
        if (Social.localUser.authenticated)
        {
            return Social.localUser.id;
        }

        return null;
    }

    public Texture2D GetImageGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return Social.localUser.image;
        }

        return null;
    }

    public string GetNameGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return Social.localUser.userName;
        }

        return null;
    }
#endregion
}
