/*
 * Static helpers for fixed-point floats, rich-text color tags, shuffled indices, ASCII case and
 * character checks, int bit flags, countdown text and compact byte encoding of dictionaries and
 * dates through UnitySerializer. Each FromData reader expects exactly the layout its ToData
 * counterpart writes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUtil
{
    public static short F_TO_S(float a)
    {
        // Stores hundredths, truncating toward zero: 1.237 becomes 123, and S_TO_F turns that back
        // into 1.23; values beyond about ±327.67 don't fit a short.
        return (short)(a * 100);
    }
    public static float S_TO_F(short a)
    {
        return a * 0.01f;
    }

    public static string ColorText(string s,string color)
    {
        return "<color=#" + color + ">" + s + "</color>";
    }

    public static Stack<byte> ShuffedIndex(System.Random random, int maxCount)
    {
        // Returns 0 to maxCount-1 in random order by repeatedly moving a random remaining entry
        // onto the stack; maxCount must stay at or below 255, as the byte counter wraps before
        // reaching a larger bound.
        Stack<byte> indexStack = new Stack<byte>();
        List<byte> list = new List<byte>();
        for (byte i = 0; i < maxCount; i++)
        {
            list.Add(i);
        }
        while (list.Count != 0)
        {
            // Next() is never negative, so the modulo always gives a valid index.
            int randomIndex = random.Next() % list.Count;
            indexStack.Push(list[randomIndex]);
            list.RemoveAt(randomIndex);
        }
        return indexStack;
    }

    public static string ChangeCapital(string str)
    {
        // Only ASCII A to Z change, by adding the 32 between 'a' and 'A': 'Q' (81) becomes 'q'
        // (113).
        char[] s = str.ToCharArray();
        for(int i = 0;i<s.Length;i++)
        {
            if (s[i]>='A' && s[i]<='Z')
            {
                s[i] += (char)('a' - 'A');
            }
        }
        return new string(s);
    }

    public static bool IsAllNumAndAlpabet(string str)
    {
        // Uppercase letters fail here; an empty string passes.
        char[] s = str.ToCharArray();
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] >= '0' && s[i] <= '9')
            {
                continue;
            }
            else if (s[i] >= 'a' && s[i] <= 'z')
            {
                continue;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    public static bool IsAllNum(string str)
    {
        char[] s = str.ToCharArray();
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] >= '0' && s[i] <= '9')
            {
                continue;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    public static bool HasFlag(object value, object flag)
    {
        // Both arguments must box an int or an enum backed by int, or unboxing throws; true when
        // any flag bit is set, so 5 with flag 4 gives true.
        int cV = (int)value;
        int cF = (int)flag;
        return ((cV & cF) != 0);
    }

    public static int RemoveFlag(object _value, object _flag)
    {
        int value = (int)_value;
        int flag = (int)_flag;

        value &= ~flag;

        return value;
    }

    public static int AddFlag(object _value, object _flag)
    {
        int value = (int)_value;
        int flag = (int)_flag;

        value |= flag;

        return value;
    }

    public static byte[] DicToData(Dictionary<byte, byte> dic)
    {
        // Layout is one count byte, then key and value per entry, so more than 255 entries wrap
        // the count.
        UnitySerializer us = new UnitySerializer();
        us.Serialize((byte)dic.Count);
        foreach (byte data in dic.Keys)
        {
            us.Serialize(data);
            us.Serialize(dic[data]);
        }
        return us.ByteArray;
    }

    public static void DicFromData(byte[] data, Dictionary<byte, byte> dic)
    {
        // The target is cleared first; a repeated key in the data makes Add throw.
        dic.Clear();
        UnitySerializer us = new UnitySerializer(data);
        byte size = us.DeserializeByte();
        for (int i = 0; i < size; i++)
        {
            byte key = us.DeserializeByte();
            byte value = us.DeserializeByte();
            dic.Add(key, value);
        }
    }

    public static byte[] DateDicToData(Dictionary<byte, DateTime> dic)
    {
        UnitySerializer us = new UnitySerializer();
        us.Serialize((byte)dic.Count);
        foreach (byte data in dic.Keys)
        {
            us.Serialize(data);
            us.Serialize(DateTimeToData(dic[data]));
        }
        return us.ByteArray;
    }

    public static void DateDicFromData(byte[] data, Dictionary<byte, DateTime> dic)
    {
        dic.Clear();
        UnitySerializer us = new UnitySerializer(data);
        byte size = us.DeserializeByte();
        for (int i = 0; i < size; i++)
        {
            byte key = us.DeserializeByte();
            // Reads back the seven-byte array written by DateTimeToData.
            DateTime value = DateTimeFromData(us.DeserializeByteArray());
            dic.Add(key, value);
        }
    }

    public static DateTime DateTimeFromData(byte[] data)
    {
        return DateTimeFromData(data, true);
    }
    public static DateTime DateTimeFromData(byte[] data,bool from200)
    {
        // Any other length gives DateTime.MinValue instead of throwing.
        if (data.Length != 7) return DateTime.MinValue;
        int year = data[0];
        // The stored year is two digits, so only years 2000 to 2099 round-trip when from200 is
        // true.
        if(from200) year += 2000;
        return new DateTime(year,
            data[1], data[2], data[3], data[4], data[5], (DateTimeKind)data[6]);
    }
    public static byte[] DateTimeToData(DateTime t)
    {
        byte[] data = new byte[7];
        // Milliseconds are not stored, so a round trip keeps whole seconds, the same fields
        // CompareDateTime checks.
        data[0] = (byte)(t.Year%100);
        data[1] = (byte)t.Month;
        data[2] = (byte)t.Day;
        data[3] = (byte)t.Hour;
        data[4] = (byte)t.Minute;
        data[5] = (byte)t.Second;
        data[6] = (byte)t.Kind;
        return data;
    }

    public static bool CompareDateTime(DateTime t1,DateTime t2)
    {
        return (t1.Year == t2.Year &&
            t1.Month == t2.Month &&
            t1.Day == t2.Day &&
            t1.Hour == t2.Hour &&
            t1.Minute == t2.Minute &&
            t1.Second == t2.Second &&
            t1.Kind == t2.Kind);
    }

    public static bool SetTimeText(Text text, DateTime time)
    {
        // Writes the remaining time and returns true while time lies ahead on UnbiasedTime's
        // clock; otherwise clears the text and returns false.
        if (UnbiasedTime.Instance.Now() < time)
        {
            TimeSpan t = time - UnbiasedTime.Instance.Now();
            text.text = RemainTime(t);
            return true;
        }
        else
        {
            text.text = String.Empty;
            return false;
        }
    }

    public static string RemainTime(TimeSpan s)
    {
        // Shows the two largest units: 90 minutes has TotalHours 1.5, giving "1h 30m".
        if (s.TotalDays > 1) return s.Days + "d " + s.Hours + "h";
        if (s.TotalHours > 1) return s.Hours + "h " + s.Minutes + "m";
        if (s.TotalMinutes > 1) return s.Minutes + "m " + s.Seconds + "s";
        return s.Seconds + "s";
    }

    public static string TwoLetter(int v)
    {
        // Pads single digits, so 7 becomes "07".
        if (v < 10) return "0" + v;
        return v.ToString();
    }
}
