/*
 * Turns a Hashtable into gzip-compressed bytes and back by chaining BinaryFormatter serialization
 * with GZipStream. CompressHashTable serializes and then compresses, and
 * HashTableFromCompressedBin undoes this in reverse order.
 */
using System.IO;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;


public class GSerializer
{

    public GSerializer()
    {
    }

    /// <summary>
    /// The returned stream is left positioned at its end, so callers use ToArray, which ignores
    /// position, or rewind it first.
    /// </summary>
    public static MemoryStream SerializeToStream(object o)
    {
        MemoryStream stream = new MemoryStream();
        IFormatter formatter = new BinaryFormatter();
        formatter.Serialize(stream, o);
        return stream;
    }
    
    public static object DeserializeFromStream(MemoryStream stream)
    {
        IFormatter formatter = new BinaryFormatter();
        // Rewinds so that a stream which was just written, and so sits at its end, is read from
        // its start.
        stream.Seek(0, SeekOrigin.Begin);
        return formatter.Deserialize(stream);
    }


    public static byte[] Compress(byte[] input)
    {
        byte[] compressedBytes;
        
        using (var compressedStream = new MemoryStream())
        {
            using (var compressorStream = new GZipStream(compressedStream, System.IO.Compression.CompressionMode.Compress))
            {
                compressorStream.Write(input, 0, input.Length);
                // Closing flushes the final gzip block and footer; reading the buffer before this
                // would give truncated data.
                compressorStream.Close();

                compressedBytes = compressedStream.ToArray();
            }
            compressedStream.Close();
        }
        
        return compressedBytes;
        
    }
    
    public static byte[] Decompress(byte[] input)
    {
        var byteList = new List<byte>();

        using (var compressedStream = new MemoryStream(input))
        {
            using (var decompressorStream = new GZipStream(compressedStream, System.IO.Compression.CompressionMode.Decompress))
            {
                // ReadByte returns -1 at end of data, which ends the loop.
                int b = decompressorStream.ReadByte();
                while (b != -1)
                {
                    byteList.Add((byte)b);
                    b = decompressorStream.ReadByte();
                }
                decompressorStream.Close();
            }
            compressedStream.Close();
        }

        return byteList.ToArray();
    }

    public static byte[] CompressHashTable(Hashtable data)
    {
        MemoryStream stream = SerializeToStream(data);
        return Compress(stream.ToArray());
    }
    
    public static Hashtable HashTableFromCompressedBin(byte[] compressedBytes)
    {
        byte[] bytes = Decompress(compressedBytes);
        // The as cast gives null rather than throwing when the payload is not a Hashtable.
        return DeserializeFromStream(new MemoryStream(bytes)) as Hashtable;
    }
}
