// Stand-in for the LZMA compression plugin's file calls (1 = done): this build packs with .NET's Deflate instead of LZMA, so it reads back only the files it wrote.
using System;
using System.IO;
using System.IO.Compression;

public static class lzma
{
    public static int LzmaUtilEncode(string inFile, string outFile)
    {
        try
        {
            using (FileStream input = File.OpenRead(inFile))
            using (FileStream output = File.Create(outFile))
            using (DeflateStream deflate = new DeflateStream(output, CompressionLevel.Optimal)) input.CopyTo(deflate);
            return 1;
        }
        catch (Exception) { return -1; }
    }

    public static int LzmaUtilDecode(string inFile, string outFile)
    {
        try
        {
            using (FileStream input = File.OpenRead(inFile))
            using (DeflateStream inflate = new DeflateStream(input, CompressionMode.Decompress))
            using (FileStream output = File.Create(outFile)) inflate.CopyTo(output);
            return 1;
        }
        catch (Exception) { return -1; }
    }
}
