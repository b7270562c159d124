/*
 * Turns text into gzip-compressed UTF-8 bytes written as base64, and back again, so
 * UnzipStringToString(ZipStringToString(s)) gives s.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace SaveData
{
    /// <summary>
    /// Compresses text for the server's data fields: gzip, written as base64.
    /// </summary>
    public static class Zipper
    {
        public static string ZipStringToString(string text)
        {
            using (var output = new MemoryStream())
            {
                using (var zip = new GZipStream(output, CompressionMode.Compress))
                {
                    var bytes = Encoding.UTF8.GetBytes(text);
                    zip.Write(bytes, 0, bytes.Length);
                }
                // The gzip stream is closed by the inner using before ToArray runs, so its last
                // block is already written to output.
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// Text that is not base64 or not gzip data throws instead of giving text.
        /// </summary>
        public static string UnzipStringToString(string zipped)
        {
            using (var input = new MemoryStream(Convert.FromBase64String(zipped)))
            using (var zip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(zip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
