// Stand-in for the BlpLib library: decodes BLP1 images (palette and JPEG kinds, mip 0 only) into Bitmaps.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace BlpLib
{
    public static class BlpLibWrapper
    {
        public static Bitmap BlpToBitmap(Stream stream, PixelFormat pixelFormat)
        {
            BinaryReader r = new BinaryReader(stream);
            long start = stream.Position;
            if (new string(r.ReadChars(4)) != "BLP1")
                throw new InvalidDataException("Not a BLP1 image");
            uint compression = r.ReadUInt32();
            uint alphaBits = r.ReadUInt32();
            int width = (int)r.ReadUInt32();
            int height = (int)r.ReadUInt32();
            r.ReadUInt32(); // pictureType
            r.ReadUInt32(); // pictureSubType
            uint[] offsets = new uint[16], sizes = new uint[16];
            for (int i = 0; i < 16; i++) offsets[i] = r.ReadUInt32();
            for (int i = 0; i < 16; i++) sizes[i] = r.ReadUInt32();

            int n = width * height;
            byte[] bgra = new byte[n * 4]; // Format32bppArgb memory order: B,G,R,A
            if (compression == 1)
            {
                byte[] palette = r.ReadBytes(256 * 4);
                stream.Position = start + offsets[0];
                byte[] index = r.ReadBytes(n);
                byte[] alpha = alphaBits == 8 ? r.ReadBytes(n) : null;
                for (int i = 0; i < n; i++)
                {
                    int p = index[i] * 4;
                    bgra[i * 4] = palette[p];
                    bgra[i * 4 + 1] = palette[p + 1];
                    bgra[i * 4 + 2] = palette[p + 2];
                    bgra[i * 4 + 3] = alpha != null ? alpha[i] : (byte)255;
                }
            }
            else if (compression == 0)
            {
                int headerSize = (int)r.ReadUInt32();
                byte[] header = r.ReadBytes(headerSize);
                stream.Position = start + offsets[0];
                byte[] body = r.ReadBytes((int)sizes[0]);
                MemoryStream jpeg = new MemoryStream(header.Length + body.Length);
                jpeg.Write(header, 0, header.Length);
                jpeg.Write(body, 0, body.Length);
                jpeg.Position = 0;
                using (Bitmap decoded = new Bitmap(jpeg))
                using (Bitmap argb = new Bitmap(width, height, PixelFormat.Format32bppArgb))
                {
                    using (Graphics g = Graphics.FromImage(argb))
                    {
                        g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                        g.DrawImage(decoded, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
                    }
                    BitmapData data = argb.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    for (int y = 0; y < height; y++)
                        Marshal.Copy(data.Scan0 + y * data.Stride, bgra, y * width * 4, width * 4);
                    argb.UnlockBits(data);
                }
                // The decoder hands back red and blue swapped: swap them back.
                for (int i = 0; i < bgra.Length; i += 4)
                {
                    byte t = bgra[i]; bgra[i] = bgra[i + 2]; bgra[i + 2] = t;
                }
            }
            else
                throw new InvalidDataException("Unknown BLP1 compression " + compression);

            // libgdiplus (Mono) ignores the format in Bitmap.Clone, so 24 bpp is packed here by hand
            // (alpha dropped, as GDI+ does); other formats go through Clone.
            bool rgb24 = pixelFormat == PixelFormat.Format24bppRgb;
            PixelFormat own = rgb24 ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;
            int bpp = rgb24 ? 3 : 4;
            byte[] row = new byte[width * bpp];
            Bitmap bmp = new Bitmap(width, height, own);
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, own);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                    for (int c = 0; c < bpp; c++)
                        row[x * bpp + c] = bgra[(y * width + x) * 4 + c];
                Marshal.Copy(row, 0, bd.Scan0 + y * bd.Stride, row.Length);
            }
            bmp.UnlockBits(bd);

            if (pixelFormat == PixelFormat.Undefined || pixelFormat == own)
                return bmp;
            using (bmp)
                return bmp.Clone(new Rectangle(0, 0, width, height), pixelFormat);
        }
    }
}
