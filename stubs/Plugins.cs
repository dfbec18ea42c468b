// Stand-ins for the plug-ins that can't be had here: Google Play Games sign-in (the local player
// whose name the host gives signs in at once), Google Mobile Ads (loading, showing and hiding print a
// line; an interstitial shows once), the anti-cheat ObscuredInt (a plain int), UnitySerializer (a
// byte buffer) and UnbiasedTime (the machine's clock).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        /// <summary>The name of the player signed in on this device, given by the host.</summary>
        public static string PlayerName = "Player";

        static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config) { instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = instance;
            return instance;
        }

        public ILocalUser localUser { get { return this; } }

        public bool authenticated { get; private set; }

        public string id { get { return authenticated ? PlayerName : null; } }

        public string userName { get { return authenticated ? PlayerName : null; } }

        public Texture2D image { get { return null; } }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        public void SignOut() { authenticated = false; }
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdSize { SmartBanner }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }

            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request) { Host.Print("Ad: banner loaded"); }

        public void Show() { Host.Print("Ad: banner shown"); }

        public void Hide() { Host.Print("Ad: banner hidden"); }
    }

    /// <summary>Show prints a line, then the player closes the ad at once. As the plug-in's, an
    /// interstitial is used once: after it has shown, it neither loads nor shows again.</summary>
    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdClosed;

        bool shown;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { if (!shown) Host.Print("Ad: interstitial loaded"); }

        public void Show()
        {
            if (shown) return;
            shown = true;
            Host.Print("Ad: interstitial shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        int value;

        public static implicit operator ObscuredInt(int v) { return new ObscuredInt { value = v }; }

        public static implicit operator int(ObscuredInt o) { return o.value; }

        public override string ToString() { return value.ToString(); }
    }
}

public class UnitySerializer
{
    readonly MemoryStream stream;
    readonly BinaryWriter writer;
    readonly BinaryReader reader;

    public UnitySerializer()
    {
        stream = new MemoryStream();
        writer = new BinaryWriter(stream);
    }

    public UnitySerializer(byte[] data)
    {
        stream = new MemoryStream(data);
        reader = new BinaryReader(stream);
    }

    public byte[] ByteArray { get { return stream.ToArray(); } }

    public void Serialize(int v) { writer.Write(v); }

    public void Serialize(byte v) { writer.Write(v); }

    public void Serialize(string v)
    {
        writer.Write(v != null);
        if (v != null) writer.Write(v);
    }

    public void Serialize(byte[] v)
    {
        writer.Write(v.Length);
        writer.Write(v);
    }

    public int DeserializeInt() { return reader.ReadInt32(); }

    public byte DeserializeByte() { return reader.ReadByte(); }

    public string DeserializeString() { return reader.ReadBoolean() ? reader.ReadString() : null; }

    public byte[] DeserializeByteArray() { return reader.ReadBytes(reader.ReadInt32()); }
}

public class UnbiasedTime
{
    public static readonly UnbiasedTime Instance = new UnbiasedTime();

    public DateTime Now() { return DateTime.Now; }
}
