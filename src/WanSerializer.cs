/*
 * Builds or reads a compact binary record, exchanged as Base64 text. The constructor fixes the
 * mode: the parameterless one only writes, and the byte and Base64 ones only read. Calls made in
 * the wrong mode do nothing or return a fallback value. Values use BitConverter's native byte
 * order and must be read in the order written; strings carry a 4-byte length prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class WanSerializer
{
    /// <summary>
    /// Invalid Base64 becomes an empty buffer, so every read then returns its fallback.
    /// </summary>
    public WanSerializer(string base64encoded) : this(Base64Decode(base64encoded))
    {

    }

    private List<byte> saveBuffer = new List<byte>();
    private bool writeMode;
    /// <summary>
    /// In write mode this counts bytes written, so RemainingBytes stays 0 there; in read mode it
    /// marks the next byte to read.
    /// </summary>
    private int bufferIndex;
    public WanSerializer(byte[] bytearray)
    {
        writeMode = false;
        saveBuffer = bytearray.ToList();
    }

    public WanSerializer()
    {
        writeMode = true;
    }

    private static byte[] Base64Decode(string input)
    {
        try
        {
            return System.Convert.FromBase64String(input);
        }
        catch (FormatException)
        {
            return new byte[] { };
        }
    }

    private static string Base64Encode(byte[] input)
    {
        return System.Convert.ToBase64String(input);
    }

    public byte[] ByteArray
    {
        get
        {
            return saveBuffer.ToArray();
        }
    }

    public int RemainingBytes
    {
        get
        {
            return saveBuffer.Count - bufferIndex;
        }
    }

    public override string ToString()
    {
        return Base64Encode(saveBuffer.ToArray());
    }
    public int ReadInt()
    {
        // Fallback reads leave the position unchanged.
        if (writeMode || RemainingBytes < sizeof(int)) return int.MinValue;
        var ret = System.BitConverter.ToInt32(saveBuffer.ToArray(), bufferIndex);
        bufferIndex += sizeof(int);
        return ret;
    }
    public float ReadFloat()
    {
        if (writeMode || RemainingBytes < sizeof(float)) return float.NaN;
        var ret = System.BitConverter.ToSingle(saveBuffer.ToArray(), bufferIndex);
        bufferIndex += sizeof(float);
        return ret;
    }
    public string ReadString()
    {
        // Returns a fixed message instead of throwing. The length prefix is consumed even when the
        // length check below then fails.
        if (writeMode || RemainingBytes < sizeof(int)) return "STRING COULDNT BE PARSED BY WANSERIALIZER";
        var strlen = ReadInt();
        if (strlen < 0 || RemainingBytes < strlen) return "STRING DIDNT END PROPERLY IN WANSERIALIZER";
        var ret = Encoding.UTF8.GetString(saveBuffer.ToArray(), bufferIndex, strlen);
        bufferIndex += strlen;
        return ret;
    }
    public bool ReadBool()
    {
        // Any non-zero byte reads as true.
        if (writeMode || RemainingBytes < 1) return false;
        var ret = saveBuffer[bufferIndex] > 0;
        bufferIndex++;
        return ret;
    }

    public byte ReadByte()
    {
        if (writeMode || RemainingBytes < 1) return 0;
        var ret = saveBuffer[bufferIndex];
        bufferIndex++;
        return ret;
    }

    public void WriteByte(byte b)
    {
        if (!writeMode) return;
        saveBuffer.Add(b);
        bufferIndex++;
    }

    public void WriteBool(bool b)
    {
        if (!writeMode) return;
        saveBuffer.Add((byte)(b ? 1 : 0));
        bufferIndex++;
    }

    public void WriteString(string str)
    {
        if (!writeMode) return;
        byte[] strbytes = Encoding.UTF8.GetBytes(str);
        // The prefix is the UTF-8 byte count, not the character count, so "abc" writes 4 + 3 = 7
        // bytes.
        WriteInt(strbytes.Length);
        saveBuffer.AddRange(strbytes);
        bufferIndex += strbytes.Length;
    }

    public void WriteFloat(float f)
    {
        if (!writeMode) return;
        saveBuffer.AddRange(BitConverter.GetBytes(f));
        bufferIndex += sizeof(float);
    }

    public void WriteInt(int i)
    {
        if (!writeMode) return;
        saveBuffer.AddRange(BitConverter.GetBytes(i));
        bufferIndex += sizeof(int);
    }
}
