// Part of the stand-in portal (stubs/Server): small PNG pictures made on the fly, so the
// images and barcodes the app is sent have something real behind them.
using System.IO.Compression;
using System.Text;

namespace StandInPortal.Portal;

/// <summary>
/// Writes 8-bit grey PNG files: a plain tile for images, black and white bars for a barcode.
/// </summary>
public static class PngImage
{
    /// <summary>A plain tile whose shade follows the name, so different images differ.</summary>
    public static byte[] Tile(string name, int width = 64, int height = 64)
    {
        var shade = (byte)(96 + Math.Abs((name ?? "").GetHashCode() % 128));
        return Encode(width, height, (x, y) => (x / 8 + y / 8) % 2 == 0 ? shade : (byte)(shade + 24));
    }

    /// <summary>Bars from the bits of the text: a picture a scanner would not read, but one per code.</summary>
    public static byte[] Barcode(string code)
    {
        var bits = new List<bool> { true, false, true };
        foreach (var b in Encoding.UTF8.GetBytes(code ?? ""))
            for (var i = 7; i >= 0; i--)
                bits.Add((b >> i & 1) == 1);
        bits.AddRange(new[] { true, false, true });
        const int bar = 2;
        return Encode(bits.Count * bar + 20, 60, (x, y) =>
        {
            var i = (x - 10) / bar;
            return x >= 10 && i < bits.Count && y >= 5 && y < 55 && bits[i] ? (byte)0 : (byte)255;
        });
    }

    static byte[] Encode(int width, int height, Func<int, int, byte> pixel)
    {
        var raw = new MemoryStream();
        for (var y = 0; y < height; y++)
        {
            raw.WriteByte(0);
            for (var x = 0; x < width; x++)
                raw.WriteByte(pixel(x, y));
        }
        var packed = new MemoryStream();
        using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            raw.WriteTo(z);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        var header = new byte[13];
        WriteInt(header, 0, width);
        WriteInt(header, 4, height);
        header[8] = 8;
        header[9] = 0;
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", packed.ToArray());
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    static void WriteInt(byte[] buffer, int at, int value)
    {
        buffer[at] = (byte)(value >> 24);
        buffer[at + 1] = (byte)(value >> 16);
        buffer[at + 2] = (byte)(value >> 8);
        buffer[at + 3] = (byte)value;
    }

    static void Chunk(Stream output, string type, byte[] data)
    {
        var length = new byte[4];
        WriteInt(length, 0, data.Length);
        output.Write(length);
        var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        output.Write(typed);
        var crc = new byte[4];
        WriteInt(crc, 0, (int)Crc(typed));
        output.Write(crc);
    }

    static uint Crc(byte[] data)
    {
        var crc = 0xFFFFFFFFu;
        foreach (var b in data)
        {
            crc ^= b;
            for (var k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
        }
        return crc ^ 0xFFFFFFFFu;
    }
}
