using System.IO.Compression;

namespace ElroTor.Services.ImageRendering;

/// <summary>
/// Makes the avatar of a user without a photo: a disc in the gym's Primary colour. The picture is
/// a PNG written here, so it needs no platform drawing (text can only be drawn with a platform,
/// so the initials are not drawn into it).
/// </summary>
public class TextToImagePage
{
    const int Size = 96;

    public ImageSource GetImage(string initials)
    {
        var color = Resources.Get<Color>("Primary") ?? Colors.SteelBlue;
        color.ToRgba(out byte r, out byte g, out byte b, out _);
        byte[] png = Png(r, g, b);
        return ImageSource.FromStream(() => new MemoryStream(png));
    }

    /// <summary>An RGBA PNG of a filled disc of the given colour on a transparent square.</summary>
    static byte[] Png(byte r, byte g, byte b)
    {
        var pixels = new MemoryStream();
        using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
        {
            double c = (Size - 1) / 2.0;
            for (int y = 0; y < Size; y++)
            {
                zlib.WriteByte(0);
                for (int x = 0; x < Size; x++)
                {
                    bool inside = (x - c) * (x - c) + (y - c) * (y - c) <= c * c;
                    zlib.Write([r, g, b, (byte)(inside ? 255 : 0)]);
                }
            }
        }
        var png = new MemoryStream();
        png.Write([137, 80, 78, 71, 13, 10, 26, 10]);
        Chunk(png, "IHDR", [0, 0, 0, Size, 0, 0, 0, Size, 8, 6, 0, 0, 0]);
        Chunk(png, "IDAT", pixels.ToArray());
        Chunk(png, "IEND", []);
        return png.ToArray();
    }

    static void Chunk(Stream png, string type, byte[] data)
    {
        byte[] body = [.. type.Select(ch => (byte)ch), .. data];
        png.Write(BigEndian((uint)data.Length));
        png.Write(body);
        png.Write(BigEndian(Crc32(body)));
    }

    static byte[] BigEndian(uint value) => [(byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value];

    static uint Crc32(byte[] bytes)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in bytes)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
        return ~crc;
    }
}
