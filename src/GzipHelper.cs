using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

/// <summary>
/// Unpacks downloaded files.
/// </summary>
public static class GzipHelper
{
    /// <summary>
    /// Unpacks an LZMA file in place: 5 bytes of coder properties, the unpacked size (8 bytes, little-endian), the data.
    /// </summary>
    public static void UnLZMAFile(string path)
    {
        byte[] data;
        using (FileStream input = File.OpenRead(path))
        {
            byte[] properties = new byte[5];
            byte[] size = new byte[8];
            input.ReadExactly(properties, 0, 5);
            input.ReadExactly(size, 0, 8);
            long outSize = BitConverter.ToInt64(size, 0);
            using (LzmaStream lzma = new LzmaStream(properties, input, input.Length - input.Position, outSize))
            using (MemoryStream output = new MemoryStream())
            {
                lzma.CopyTo(output);
                data = output.ToArray();
            }
        }
        File.WriteAllBytes(path, data);
    }
}
