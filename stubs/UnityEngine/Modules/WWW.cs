// Stand-in for Unity's WWW: reads local files at once ("file://path", or "jar:file://archive!/entry"
// from a zip archive or, when the archive path is a folder, from the file under it). Any other URL
// fails with an error (no network). isDone is true as soon as it is made.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly byte[] m_Bytes;
        Texture2D m_Texture;

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }

        public Texture2D texture
        {
            get
            {
                // Made once and returned on every later read. Unity's WWW makes a new Texture2D on
                // each read.
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2) { name = url };
                    // Bytes that are not a PNG or JPEG leave an 8x8 white texture. Unity gives a
                    // small question-mark image.
                    m_Texture.LoadImage(m_Bytes);
                }
                return m_Texture;
            }
        }

        public WWW(string url)
        {
            this.url = url;
            try
            {
                m_Bytes = Read(url);
                if (m_Bytes == null) error = "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                m_Bytes = null;
                error = e.Message;
            }
        }

        static string LocalPath(string fileUrl)
        {
            string p = fileUrl.Substring("file://".Length);
            // "file:///C:/x" -> "C:/x"
            if (p.Length > 2 && p[0] == '/' && p[2] == ':') p = p.Substring(1);
            return Uri.UnescapeDataString(p);
        }

        static byte[] Read(string url)
        {
            if (url == null) return null;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                return File.ReadAllBytes(LocalPath(url));
            if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
            {
                string rest = url.Substring("jar:".Length);
                int bang = rest.IndexOf('!');
                if (bang < 0) return File.ReadAllBytes(LocalPath(rest));
                string archive = LocalPath(rest.Substring(0, bang));
                string entry = rest.Substring(bang + 1).TrimStart('/');
                if (Directory.Exists(archive))
                    return File.ReadAllBytes(Path.Combine(archive, entry));
                using (ZipArchive zip = ZipFile.OpenRead(archive))
                {
                    ZipArchiveEntry e = zip.GetEntry(entry);
                    if (e == null) throw new FileNotFoundException("No entry " + entry + " in " + archive);
                    using (Stream s = e.Open())
                    using (var ms = new MemoryStream())
                    {
                        s.CopyTo(ms);
                        return ms.ToArray();
                    }
                }
            }
            return null;
        }

        public void Dispose() { }
    }
}
