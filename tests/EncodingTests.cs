/*
 * Round-trips the byte encodings of GUtil, GRankingInfo, ServerStateParam, GLobbyNotice and
 * GSerializer. It also checks GUtil's number, text, flag and time helpers, GPrice and the language
 * tables. Two tests make a label through Engine.Fresh, which clears the scene. The language test
 * changes the shared GLangauge.m_Selected and sets it back to English in finally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class EncodingTests
{
    [Fact]
    public void DictionariesAndDatesRoundTrip()
    {
        var bytes = new Dictionary<byte, byte> { { 1, 10 }, { 7, 70 } };
        var back = new Dictionary<byte, byte> { { 9, 9 } };
        GUtil.DicFromData(GUtil.DicToData(bytes), back);
        // back's own entry 9 is gone afterwards, so DicFromData leaves only the decoded pairs in
        // the target.
        Assert.Equal(bytes, back);

        var when = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
        var dates = new Dictionary<byte, DateTime> { { 2, when } };
        var dateBack = new Dictionary<byte, DateTime>();
        GUtil.DateDicFromData(GUtil.DateDicToData(dates), dateBack);
        Assert.True(GUtil.CompareDateTime(when, dateBack[2]));
        Assert.Equal(DateTime.MinValue, GUtil.DateTimeFromData(new byte[6]));
        // When read with false, Year comes back counted from 1900, so 1926 reads as 26.
        Assert.Equal(1926, GUtil.DateTimeFromData(GUtil.DateTimeToData(new DateTime(1926, 1, 1)), false).Year + 1900);
    }

    [Fact]
    public void NumbersTextsAndFlags()
    {
        // F_TO_S keeps the hundredths and drops the rest: 1.239 gives 123, not 124.
        Assert.Equal(123, GUtil.F_TO_S(1.239f));
        Assert.Equal(1.23f, GUtil.S_TO_F(123), 3);
        Assert.Equal("abc1", GUtil.ChangeCapital("AbC1"));
        Assert.True(GUtil.IsAllNumAndAlpabet("abc1"));
        Assert.False(GUtil.IsAllNumAndAlpabet("Abc"));
        Assert.False(GUtil.IsAllNum("12a"));
        // Flags are bit masks. 6 is 110 in binary, so removing 2 gives 4 and adding 1 gives 7,
        // while bit value 1 is not set in 6.
        Assert.Equal(4, GUtil.RemoveFlag(6, 2));
        Assert.Equal(7, GUtil.AddFlag(6, 1));
        Assert.False(GUtil.HasFlag(6, 1));
        // RemainTime shows the two largest units: 90 seconds gives 1m 30s, and 2 days 3 hours
        // gives 2d 3h.
        Assert.Equal("1m 30s", GUtil.RemainTime(TimeSpan.FromSeconds(90)));
        Assert.Equal("2d 3h", GUtil.RemainTime(new TimeSpan(2, 3, 0, 0)));
        Assert.Equal("07", GUtil.TwoLetter(7));
        Assert.Equal("<color=#ff0000>a</color>", GUtil.ColorText("a", "ff0000"));
        // Once sorted, the shuffle is exactly 0 to 19, so it is a permutation with no repeats and
        // no gaps.
        Assert.Equal(Enumerable.Range(0, 20).Select(i => (byte)i), GUtil.ShuffedIndex(new Random(1), 20).OrderBy(b => b));
    }

    [Fact]
    public void TimeTextCountsDownThenClears()
    {
        var text = Engine.Fresh("label").AddComponent<UnityEngine.UI.Text>();
        Assert.True(GUtil.SetTimeText(text, UnbiasedTime.Instance.Now().AddMinutes(5)));
        // By the time the remaining time is measured it is just under five minutes, so the text
        // starts with 4m.
        Assert.StartsWith("4m", text.text);
        Assert.False(GUtil.SetTimeText(text, UnbiasedTime.Instance.Now().AddSeconds(-1)));
        // A time already past returns false and empties the text.
        Assert.Equal("", text.text);
    }

    [Fact]
    public void RankingAndServerState()
    {
        var info = new GRankingInfo(new GRankingInfo { rating = 1500, nickName = "kim", ranking = 3 }.ToData());
        Assert.Equal((1500, "kim", 3), (info.rating, info.nickName, info.ranking));

        var a = new ServerStateParam();
        a[ServerStateParam.eDATA.LOGIN_PEER_COUNT] = 5;
        var b = new ServerStateParam(new int[2]);
        Assert.False(a.Compare(b));
        b.CopyFrom(a);
        Assert.True(a.Compare(b));
        // ToData puts LOGIN_PEER_COUNT at index 1, after the zero at index 0.
        Assert.Equal(new[] { 0, 5 }, b.ToData());
    }

    [Fact]
    public void LobbyNoticesShareOneDictionary()
    {
        var data = new Dictionary<byte, object>();
        new GLobbyNotice { type = GLobbyNotice.eTYPE.UPDATE, title = "t", contents = "c", url = "u" }.ToData(data, 0);
        new GLobbyNotice { type = GLobbyNotice.eTYPE.NOTICE, title = "t2", contents = "c2" }.ToData(data, 2);
        // The type is read back as an int, as it arrives from the server.
        data[8] = (int)(GLobbyNotice.eTYPE)data[8];
        data[0] = (int)(GLobbyNotice.eTYPE)data[0];
        var first = new GLobbyNotice(data, 0);
        var third = new GLobbyNotice(data, 2);
        Assert.Equal((GLobbyNotice.eTYPE.UPDATE, "u"), (first.type, first.url));
        Assert.Equal((GLobbyNotice.eTYPE.NOTICE, "c2", null), (third.type, third.contents, third.url));
    }

    [Fact]
    public void HashTableCompressesAndComesBack()
    {
        var table = new Hashtable { { "gold", 12 }, { "name", "lee" } };
        var packed = GSerializer.CompressHashTable(table);
        // The packed data starts with the two GZip header bytes.
        Assert.Equal(new byte[] { 0x1f, 0x8b }, packed.Take(2));
        var back = GSerializer.HashTableFromCompressedBin(packed);
        Assert.Equal(12, back["gold"]);
        Assert.Equal("lee", back["name"]);
    }

    [Fact]
    public void PricesAndPurchaseErrors()
    {
        Assert.Equal(11000, GPrice.Payment(2));
        Assert.Equal(0, GPrice.Payment(6));
        // Codes with no text of their own, such as ALREADY_HAS, fall back to unknown error.
        Assert.Equal("unknown error", GPrice.ErrCode(GPrice.eERROR.ALREADY_HAS));
        Assert.Equal("골드가 부족합니다.", GPrice.ErrCode(GPrice.eERROR.NOT_ENOUGH_GOLD));
    }

    [Fact]
    public void TextsInThreeLanguages()
    {
        try
        {
            GLangauge.m_Selected = GLangauge.eLANGUAGE.KOREA;
            Assert.Equal("마지막 라운드!", GLangauge.TEXT(GLangauge.eCODE.LAST_ROUND));
            GLangauge.m_Selected = GLangauge.eLANGUAGE.JAPAN;
            Assert.Equal("最後のラウンド!", GLangauge.TEXT(GLangauge.eCODE.LAST_ROUND));
            GLangauge.m_Selected = (GLangauge.eLANGUAGE)9;
            // A language value with no table gives an empty string.
            Assert.Equal("", GLangauge.TEXT(GLangauge.eCODE.LAST_ROUND));
            GLangauge.m_Selected = GLangauge.eLANGUAGE.ENGLISH;
            // University and Moving Fortress share one English text.
            Assert.Equal(GLangauge.TEXT(GLangauge.eCODE.CARD_UNIVERSITY), GLangauge.TEXT(GLangauge.eCODE.CARD_MOVING_FORTRESS));

            var go = Engine.Fresh("label");
            go.SetActive(false);
            go.AddComponent<UnityEngine.UI.Text>();
            var text = go.AddComponent<GText>();
            text.eng = "Start";
            text.kor = "시작";
            GLangauge.m_Selected = GLangauge.eLANGUAGE.KOREA;
            // GText picks its text when the object becomes active, so selecting Korean first makes
            // activation show the kor text.
            go.SetActive(true);
            Assert.Equal("시작", go.GetComponent<UnityEngine.UI.Text>().text);
        }
        finally { GLangauge.m_Selected = GLangauge.eLANGUAGE.ENGLISH; }
    }
}
