/*
 * Static helpers that write and read a binary message layout on a MemoryStream: 4-byte ints and
 * floats in the machine's BitConverter byte order, length-prefixed UTF-8 strings and byte arrays,
 * and Vector3 as three floats. Nothing is tagged, so values must be read back in exactly the order
 * they were written.
 */
using System;
using System.IO;
using UnityEngine;

public class Util
{
    //从消息流里面 读取协议id
    public static int ReadMsgId(MemoryStream ms)
    {
        return ReadInt(ms);
    }
    // 为消息流写入 一个协议id
    public static void WriteMsgId(MemoryStream ms, int i)
    {
        WriteInt(ms, i);
    }


    //从流里面读出一个整数类型
    public static int ReadInt(MemoryStream ms)
    {
        byte[] b = new byte[4];
        // The Read count is not checked; if fewer than 4 bytes remain, the missing bytes stay
        // zero.
        ms.Read(b, 0, 4);
        return BitConverter.ToInt32(b, 0);
    }

    //读取长度前缀，并确认其不超出流中剩余的字节数
    private static int ReadLength(MemoryStream ms)
    {
        int len = ReadInt(ms);
        // Example: Length 10, Position 6 after the prefix leaves 4 bytes, so a len of 5 throws.
        if (len < 0 || len > ms.Length - ms.Position)
        {
            throw new InvalidDataException("Length prefix out of range: " + len);
        }
        return len;
    }

    //往流里面 写入一个整数。
    public static void WriteInt(MemoryStream ms, int i)
    {
        byte[] b = BitConverter.GetBytes(i);
        ms.Write(b, 0, b.Length);
    }

    //读取客户端发送过来的字符串
    public static string ReadUtf8String(MemoryStream ms)
    {
        int len = ReadLength(ms);
        byte[] b = new byte[len];
        ms.Read(b, 0, len);
        return System.Text.Encoding.UTF8.GetString(b);
    }

    //往消息流里面写入一个字符串。
    public static void WriteUtf8String(MemoryStream ms, string msg)
    {
        byte[] buf = System.Text.Encoding.UTF8.GetBytes(msg);
        // The prefix counts UTF-8 bytes, not characters: "你好" is written as 6.
        WriteInt(ms, buf.Length);
        ms.Write(buf, 0, buf.Length);
    }

    //往消息流里面写入一个图片
    public static void WritePIC(MemoryStream ms, byte[] pic)
    {
        // Same layout as strings, so ReadPIC reads it back through ReadLength.
        WriteInt(ms, pic.Length);
        ms.Write(pic, 0, pic.Length);
    }

    //从消息流里面读取一个图片
    public static byte[] ReadPIC(MemoryStream ms)
    {
        int len = ReadLength(ms);
        byte[] b = new byte[len];
        ms.Read(b, 0, len);
        return b;
    }

    //向ms写入浮点数
    public static void  WriteFloat(MemoryStream ms,float f)
    {
        byte[] b = BitConverter.GetBytes(f);
        ms.Write(b, 0, b.Length);
    }


    //向ms读入浮点数
    public static float ReadFloat(MemoryStream ms)
    {
        byte[] b = new byte[4];
        ms.Read(b, 0, 4);
        return BitConverter.ToSingle(b, 0);
    }

    //向ms写入Vector3
    public static void WriteVector3(MemoryStream ms,Vector3 v3)
    {
        WriteFloat(ms,v3.x);
        WriteFloat(ms,v3.y);
        WriteFloat(ms,v3.z);
    }

    //向ms读入Vector3
    public static Vector3 ReadVector3(MemoryStream ms)
    {
        // C# evaluates arguments left to right, so x, y and z come off the stream in the order
        // WriteVector3 wrote them.
        return new Vector3(ReadFloat(ms),ReadFloat(ms),ReadFloat(ms));
    }
}
