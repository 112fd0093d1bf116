/*
 * Builds one multi-page TIFF by hand. mergeTiffPages writes the little-endian header, then hands
 * every page of every source file, in order, to WritePage, which appends that page's pixel strip
 * and its directory (IFD). The directories form a chain: each WritePage call patches the 4-byte
 * slot left by the previous page (for the first page, the header's slot) with its new IFD offset.
 * It then returns the position of its own slot, which holds 0 and so ends the chain until a later
 * page fills it.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace DalviVik
{
    /// <summary>
    /// Joins the pages of TIFF files into one multi-page TIFF. The file is written here
    /// (uncompressed 24-bit RGB pages) because Mono's libgdiplus cannot add frames (SaveAdd).
    /// </summary>
    public class TiffUtil
    {
        // The pages are handled in memory, so no temporary folder is needed.
        public TiffUtil(string tempFolder)
        {
        }

        public void mergeTiffPages(string[] sources, string target)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(target)))
            {
                w.Write((ushort)0x4949); // "II": little-endian
                w.Write((ushort)42);
                long next = w.BaseStream.Position; // where the next page's IFD offset goes
                // When the sources hold no pages at all, this first-IFD offset stays 0.
                w.Write(0u);
                foreach (string src in sources)
                {
                    using (Image img = Image.FromFile(src))
                    {
                        int n = img.GetFrameCount(FrameDimension.Page);
                        for (int i = 0; i < n; i++)
                        {
                            img.SelectActiveFrame(FrameDimension.Page, i);
                            // Copying the active frame into a new Bitmap gives each page its own
                            // image to lock and read.
                            using (Bitmap page = new Bitmap(img))
                            {
                                next = WritePage(w, page, next);
                            }
                        }
                    }
                }
            }
        }

        private static long WritePage(BinaryWriter w, Bitmap page, long next)
        {
            int wd = page.Width, ht = page.Height;
            uint data = (uint)w.BaseStream.Position;
            // Locking as Format24bppRgb gives 3 bytes per pixel in B,G,R order. Stride can include
            // row padding, so only wd*3 bytes per row are copied and the strip stays unpadded,
            // matching StripByteCounts (a 100×50 page gives 15000 bytes).
            BitmapData bd = page.LockBits(new Rectangle(0, 0, wd, ht), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            byte[] row = new byte[wd * 3];
            for (int y = 0; y < ht; y++)
            {
                Marshal.Copy(bd.Scan0 + y * bd.Stride, row, 0, row.Length);
                for (int x = 0; x < row.Length; x += 3)
                {
                    byte b = row[x]; row[x] = row[x + 2]; row[x + 2] = b; // BGR to RGB
                }
                w.Write(row);
            }
            page.UnlockBits(bd);
            // TIFF needs IFDs and value arrays to start at even offsets, so an odd position gets
            // one pad byte.
            if (w.BaseStream.Position % 2 == 1) w.Write((byte)0);
            uint bps = (uint)w.BaseStream.Position;
            // Three 8-bit sample sizes take 6 bytes and cannot fit the 4-byte value field, so they
            // are stored here and tag 258 points to them.
            w.Write((ushort)8); w.Write((ushort)8); w.Write((ushort)8);
            uint ifd = (uint)w.BaseStream.Position;
            // The previous slot is patched first; writing then resumes at the end of the file.
            w.Seek((int)next, SeekOrigin.Begin);
            w.Write(ifd);
            w.Seek(0, SeekOrigin.End);
            // The entry count comes first, then nine 12-byte entries in ascending tag order, as
            // TIFF requires.
            w.Write((ushort)9);
            Tag(w, 256, 4, 1, (uint)wd);           // ImageWidth
            Tag(w, 257, 4, 1, (uint)ht);           // ImageLength
            Tag(w, 258, 3, 3, bps);                // BitsPerSample 8,8,8
            Tag(w, 259, 3, 1, 1);                  // Compression: none
            Tag(w, 262, 3, 1, 2);                  // Photometric: RGB
            Tag(w, 273, 4, 1, data);               // StripOffsets
            Tag(w, 277, 3, 1, 3);                  // SamplesPerPixel
            Tag(w, 278, 4, 1, (uint)ht);           // RowsPerStrip: one strip
            Tag(w, 279, 4, 1, (uint)(wd * ht * 3)); // StripByteCounts
            next = w.BaseStream.Position;
            w.Write(0u);
            return next;
        }

        private static void Tag(BinaryWriter w, ushort tag, ushort type, uint count, uint value)
        {
            // A SHORT value (type 3) is written as a uint; in little-endian order its two bytes
            // come first, which is where TIFF expects a single short.
            w.Write(tag); w.Write(type); w.Write(count); w.Write(value);
        }
    }
}
