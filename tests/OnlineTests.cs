using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Xunit;
using C = GCard.eCARD;
using R = GRole.eTYPE;

/// <summary>Sign-in and matches through the game server stand-in, started in the test.</summary>
public class OnlineTests : IDisposable
{
    GameServer server;

    void SignIn(double matchWait)
    {
        server = new GameServer(0, TimeSpan.FromSeconds(matchWait));
        GNetwork.ServerAddress = "127.0.0.1:" + server.Port;
        GNetPeer.Instance = null;
        Match.Watch = null;
        Scene.Build("Alice");
        Engine.Printed.Clear();
        UnityEngine.Host.Frame(0.1f);
        Match.Tap("GGame/Lobby/Button_Login", "LoginGPGS");
        Assert.True(Match.Shown("GGame/Loading"));
        Match.Until(() => !Match.Shown("GGame/Loading"), 300);
    }

    public void Dispose() { server?.Stop(); }

    /// <summary>The guest's network side: joins, asks for a match, picks the first roles offered,
    /// takes gold and ends its turns at once.</summary>
    class Guest : IPhotonPeerListener
    {
        public readonly PhotonPeer peer;
        public readonly List<Dictionary<byte, object>> events = new List<Dictionary<byte, object>>();
        readonly List<byte> roles = new List<byte>();

        public Guest(int port)
        {
            peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
            peer.Connect("127.0.0.1:" + port, "Game");
        }

        public void OnOperationResponse(OperationResponse r) { }

        public void OnStatusChanged(StatusCode s)
        {
            if (s != StatusCode.Connect) return;
            peer.OpCustom(255, new Dictionary<byte, object> { { 0, "Bob" }, { 1, 0.04f } }, true);
            peer.OpCustom((byte)eOPERATION_CODE.opETC, new Dictionary<byte, object> { { 0, eOP_ETC.MATCH }, { 1, (byte)eGAME_TYPE.NORMAL }, { 2, "Bob" } }, true);
        }

        public void OnEvent(EventData e)
        {
            var p = e.Parameters;
            events.Add(p);
            switch ((eGAME_SERVER_EVT)(byte)p[0])
            {
                case eGAME_SERVER_EVT.NEW_ROUND:
                    roles.Clear();
                    if ((byte)p[1] == 1) Pick((byte[])p[2]);
                    break;
                case eGAME_SERVER_EVT.ROLE_SELETED:
                    if ((byte)p[2] == 1 && ((byte[])p[3]).Length > 1) Pick((byte[])p[3]);
                    break;
                case eGAME_SERVER_EVT.PLAY_ROLE_START:
                    if (!roles.Contains((byte)p[1])) break;
                    Send(eOP_GAME.SELECT_GET_GOLD);
                    Send(eOP_GAME.TURN_END);
                    break;
            }
        }

        void Pick(byte[] offered)
        {
            roles.Add(offered[0]);
            bool single = offered.Length == 7 || offered.Length == 2;
            Send(eOP_GAME.SELECT_CHAR, offered[0], single ? (byte)255 : offered[1]);
        }

        void Send(eOP_GAME cmd, params object[] args)
        {
            var p = new Dictionary<byte, object> { { 0, (byte)cmd }, { 1, (byte)1 } };
            for (int i = 0; i < args.Length; i++) p[(byte)(i + 2)] = args[i];
            peer.OpCustom(1, p, true);
        }
    }

    Guest StartOnlineMatch()
    {
        SignIn(30);
        Match.Tap("GGame/Lobby/Button_Normal", "OnClick_Match", "1");
        Assert.True(Match.Shown("GGame/Lobby/Matching"));
        System.Threading.Thread.Sleep(300);
        var bob = new Guest(server.Port);
        Match.Watch = () => bob.peer.Service();
        Match.Until(() => Match.Game != null && Match.User.m_Card.Count == 4, 300);
        return bob;
    }

    [Fact]
    public void SignInJoinsTheGameServer()
    {
        SignIn(5);
        Assert.True(GPGSMgr.Instance.bLogin);
        Assert.Equal("Alice", GPGSMgr.Instance.GetID());
        Assert.NotNull(GNetPeer.Instance);
    }

    [Fact]
    public void AnOnlineMatchRunsOnTheHostAndReachesTheGuest()
    {
        var bob = StartOnlineMatch();
        Assert.Null(GAI.Instance);
        Assert.False(Match.Shown("Game/Button_Rule"));
        Assert.Equal(("Alice", "Bob"), (Match.Text("Game/User/Nick"), Match.Text("Game/Opponent/Nick")));
        Match.Until(() => Match.Game.pOpponent.m_Role.Count == 2 || Match.Shown("Game/SelectChar"), 300);
        Match.Give(Match.User, 9, new[] { C.PALACE }, C.SHRINE, C.CHURCH, C.MONASTERY, C.BAR, C.MARKET, C.WHARF, C.HARBOR);
        Match.PlayToEnd();
        Assert.Equal("WIN", Match.Text("Game/Result/WinLose"));
        Assert.Equal(2, Match.Game.pOpponent.m_Role.Count);
        Match.Until(() => !Match.Shown("GGame/Loading"), 300);
        Assert.True(GWin_Lobby.Instance.m_RP > 0);
        Assert.Equal("+" + GWin_Lobby.Instance.m_RP, Match.Text("Game/Result/GetRP"));
        var codes = bob.events.Select(e => (eGAME_SERVER_EVT)(byte)e[0]);
        Match.Until(() => codes.Last() == eGAME_SERVER_EVT.GAME_END, 300);
        Assert.Equal(eGAME_SERVER_EVT.GAME_START, codes.First());
        Assert.Contains(eGAME_SERVER_EVT.BUILD, codes);
    }

    [Fact]
    public void WhenTheGuestDropsTheHostWins()
    {
        var bob = StartOnlineMatch();
        bob.peer.Disconnect();
        Match.Until(() => Match.Shown("Game/Result"), 300);
        Assert.Equal(("WIN", "Disconnect", "+700"), (Match.Text("Game/Result/WinLose"), Match.Text("Game/Result/Opponent/Score"), Match.Text("Game/Result/GetRP")));
        Assert.Equal(700, GWin_Lobby.Instance.m_RP);
    }

    [Fact]
    public void TheRankedComputerPutsAsideTheOpponentsBestIncomeRole()
    {
        SignIn(0.1);
        UnityEngine.Random.InitState(1);
        Match.Tap("GGame/Lobby/Button_Normal", "OnClick_Match", "1");
        Match.Until(() => Match.Game != null && Match.User.m_Card.Count == 4, 300);
        Match.Give(Match.User, 2, new C[0], C.MARKET, C.WHARF, C.HARBOR);
        Match.Give(Match.Game.pOpponent, 2, new C[0], C.PALACE, C.PENTHOUSE, C.COUNTRY_HOUSE);
        Match.PlayUntil(() => Match.Game.round == 2);
        Assert.Equal(7, GServer.Instance.m_RoleSelector.list.Count);
        Assert.DoesNotContain((byte)R._6_MERCHANT, GServer.Instance.m_RoleSelector.list);
    }

    [Fact]
    public void AloneTheRankedMatchIsAgainstTheComputerWithTimeLimits()
    {
        SignIn(0.5);
        Match.Tap("GGame/Lobby/Button_Normal", "OnClick_Match", "1");
        Match.Until(() => Match.Game != null && Match.User.m_Card.Count == 4, 300);
        Assert.Equal((eGAME_TYPE.NORMAL_AI, GAI.eTYPE.NORMAL), (Match.Game.gameType, GAI.Instance.m_Type));
        Match.Until(() => Match.Shown("Game/SelectChar"));
        bool bar = false;
        Match.Watch = () => bar |= Match.Shown("Game/TimeLimit/TimeBar");
        Match.Until(() => Match.User.m_Role.Count == 1 && !Match.Shown("Game/SelectChar"), 300);
        Assert.True(bar);

        Match.Give(Match.Game.pOpponent, 0, new C[0], C.CATHEDRAL, C.CITY_HALL, C.FORTRESS, C.PALACE, C.LIBRARY, C.UNIVERSITY, C.MOVING_FORTRESS, C.SCHOOLOFMECHANIC);
        bool reported = false;
        Match.Watch = () => reported |= Match.Shown("Game/Result") && Match.Shown("GGame/Loading");
        Match.PlayToEnd();
        Match.Until(() => reported && !Match.Shown("GGame/Loading"), 300);
        Assert.Equal("LOSE", Match.Text("Game/Result/WinLose"));
    }
}
