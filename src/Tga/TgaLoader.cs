using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace DotaHIT.Tga
{
    public class TgaLoader
    {
        /// <summary>
        /// Decodes a TGA image through Pfim; its rows of blue, green, red (and alpha) bytes are
        /// copied into a bitmap of the same layout.
        /// </summary>
        public static Bitmap BitmapFromTga(Stream stream)
        {
            using (Pfim.IImage image = Pfim.Pfim.FromStream(stream))
            {
                PixelFormat format = image.Format == Pfim.ImageFormat.Rgba32 ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb;
                Bitmap bitmap = new Bitmap(image.Width, image.Height, format);
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, format);
                int rowLength = image.Width * image.BitsPerPixel / 8;
                for (int y = 0; y < image.Height; y++)
                    Marshal.Copy(image.Data, y * image.Stride, bits.Scan0 + y * bits.Stride, rowLength);
                bitmap.UnlockBits(bits);
                return bitmap;
            }
        }
    }
}
