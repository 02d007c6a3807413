// Stands in for the museum's web server: serves medias/ and answers the library's PHP queries from medias/library/records.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace MuseumServer
{
    /// <summary>
    /// Serves the files under mediasRoot at http://127.0.0.1:{port}/ and, under /library/, answers
    /// interface.php, reqinit.php, getfiche.php and requestBio.xml by reading the record file
    /// (library/records.xml) again for each query. Library media are served from /library/medias/.
    /// </summary>
    public sealed class LibraryServer : IDisposable
    {
        public const int DefaultPort = 8642;
        public const string RecordFile = "library/records.xml";
        readonly string root;
        readonly HttpListener listener = new HttpListener();

        public int Port { get; }

        public LibraryServer(string mediasRoot, int port = DefaultPort)
        {
            root = Path.GetFullPath(mediasRoot).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "LibraryServer" }.Start();
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; } // stopped
                ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            var res = ctx.Response;
            try
            {
                string raw = ctx.Request.RawUrl ?? "/";
                int qm = raw.IndexOf('?');
                string path = Uri.UnescapeDataString(qm < 0 ? raw : raw.Substring(0, qm));
                var q = Query(qm < 0 ? "" : raw.Substring(qm + 1));
                string media = "http://" + ctx.Request.Url.Authority + "/library/medias/";
                XElement answer = path switch
                {
                    "/library/interface.php" => Interface(Load()),
                    "/library/reqinit.php" => Wall(Load(), q),
                    "/library/getfiche.php" => Fiche(Load(), q, media),
                    "/library/requestBio.xml" => new XElement("result", Load().Elements("bio").Select(b => Th(b, F(b, "s")))),
                    _ => null
                };
                byte[] body;
                if (answer != null)
                {
                    body = Encoding.UTF8.GetBytes(answer.ToString(SaveOptions.DisableFormatting));
                    res.ContentType = "text/xml; charset=utf-8";
                }
                else
                {
                    body = File.ReadAllBytes(Local(path));
                    res.ContentType = Path.GetExtension(path) == ".xml" ? "text/xml; charset=utf-8" : "application/octet-stream";
                }
                res.ContentLength64 = body.Length;
                res.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                res.StatusCode = e is FileNotFoundException || e is DirectoryNotFoundException ? 404 : 500;
            }
            try { res.Close(); } catch (Exception) { }
        }

        /// <summary>The file under the root for a URL path; missing or outside the root gives FileNotFoundException.</summary>
        string Local(string path)
        {
            string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
            if (!file.StartsWith(root, StringComparison.Ordinal) || !File.Exists(file)) throw new FileNotFoundException(path);
            return file;
        }

        XElement Load() => XElement.Load(Path.Combine(root, RecordFile));

        /// <summary>Query parameters decoded as the scripts escape them (WWW.EscapeURL writes a space as '+').</summary>
        static Dictionary<string, string> Query(string query)
        {
            var d = new Dictionary<string, string>();
            foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                d[Dec(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Dec(pair.Substring(eq + 1));
            }
            return d;
        }

        static string Dec(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        /// <summary>A record's field by name ("" when absent or not a name).</summary>
        static string F(XElement r, string name) => r.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value ?? "";

        /// <summary>A field's values: several are written "a|b".</summary>
        static string[] Vals(XElement r, string name) => F(r, name).Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        static bool Wide(XElement r) => int.Parse(F(r, "w"), CultureInfo.InvariantCulture) > int.Parse(F(r, "h"), CultureInfo.InvariantCulture);

        /// <summary>Thumbnail path as the wall gets it: the record's "s", else thumbs/ and the media file's base name.</summary>
        static string Thumb(XElement r) => r.Attribute("s")?.Value ?? "thumbs/" + Path.GetFileNameWithoutExtension(F(r, "f"));

        /// <summary>The thumbnail file itself: without ".jpg" the wall adds the size suffix of the orientation.</summary>
        static string ThumbFile(XElement r)
        {
            string s = Thumb(r);
            return s.Contains(".jpg") ? s : s + (Wide(r) ? "_240x188.jpg" : "_188x240.jpg");
        }

        static string Kind(string file) => Path.GetExtension(file).ToLowerInvariant() switch
        {
            ".ogg" or ".ogv" => "Vidéo",
            ".unity3d" => "Animation",
            _ => "Image"
        };

        static XElement Th(XElement r, string s) => new XElement("th", new XAttribute("id", F(r, "id")),
            new XAttribute("w", F(r, "w")), new XAttribute("h", F(r, "h")), new XAttribute("s", s), new XAttribute("i", F(r, "t")));

        /// <summary>
        /// Filters, then categories by position; each subcategory's keywords are the sorted values of
        /// its "param" field among the records of its type. A category marked bios="1" lists the bios.
        /// </summary>
        static XElement Interface(XElement lib)
        {
            var recs = lib.Elements("r").ToList();
            XElement filters = lib.Element("filters");
            return new XElement("interface",
                new XElement("filters", filters.Attribute("param"),
                    filters.Elements("filter").Select(f => new XElement("filter", f.Attribute("value"), f.Attribute("name")))),
                lib.Elements("cat").Select((c, ci) => new XElement("cat", new XAttribute("id", ci), c.Attributes().Where(a => a.Name != "bios"),
                    F(c, "bios") == "1"
                        ? lib.Elements("bio").Select((b, bi) => new XElement("subcat", new XAttribute("id", bi),
                            new XAttribute("name", F(b, "t")), new XAttribute("type", "bio"), new XAttribute("relatedkey", "")))
                        : c.Elements("sub").Select((s, si) => new XElement("subcat", new XAttribute("id", si), s.Attributes(),
                            recs.Where(r => F(r, "type") == F(s, "type")).SelectMany(r => Vals(r, F(s, "param"))).Distinct()
                                .OrderBy(k => k, StringComparer.InvariantCultureIgnoreCase)
                                .Select((k, ki) => new XElement("keyword", new XAttribute("id", ki), new XAttribute("name", k))))))));
        }

        /// <summary>
        /// "search": records whose words (title, text, fields) hold every word of the text, case and
        /// accents aside. Otherwise each parameter but "action" names a field (type, the filters'
        /// param, a subcategory's param) and its "§"-joined values: a record matches when one of its
        /// values of that field is among them, for every such parameter.
        /// </summary>
        static XElement Wall(XElement lib, Dictionary<string, string> q)
        {
            IEnumerable<XElement> recs = lib.Elements("r");
            if (q.TryGetValue("search", out string text))
            {
                string[] words = Plain(text).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                recs = recs.Where(r =>
                {
                    string all = Plain(string.Join(" ", r.Attributes().Where(a => !"f s w h".Split(' ').Contains(a.Name.LocalName)).Select(a => a.Value)) + " " + r.Value);
                    return words.Length > 0 && words.All(all.Contains);
                });
            }
            else
                foreach (var (field, value) in q.Where(p => p.Key != "action" && p.Value != ""))
                {
                    var wanted = value.Split('§', StringSplitOptions.TrimEntries).ToHashSet();
                    recs = recs.Where(r => Vals(r, field).Any(wanted.Contains));
                }
            return new XElement("result", recs.Select(r => Th(r, Thumb(r))));
        }

        static string Plain(string s) => new string(s.Normalize(NormalizationForm.FormD)
            .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).ToLowerInvariant();

        /// <summary>
        /// The record by "ref" (none: 404, which closes the viewer), and as related media the other
        /// records that share a value of the field named by "relatedkey".
        /// </summary>
        XElement Fiche(XElement lib, Dictionary<string, string> q, string media)
        {
            var recs = lib.Elements("r").ToList();
            XElement r = recs.FirstOrDefault(x => F(x, "id") == q.GetValueOrDefault("ref")) ?? throw new FileNotFoundException("ref");
            string key = q.GetValueOrDefault("relatedkey") ?? "", file = F(r, "f"), kind = Kind(file);
            string[] mine = Vals(r, key);
            double seconds = kind == "Vidéo" ? OggSeconds(Path.Combine(root, "library/medias", file)) : 0;
            return new XElement("db", new XAttribute("type", kind), new XAttribute("url", media + file),
                new XAttribute("urltb", media + ThumbFile(r)),
                seconds > 0 ? new XAttribute("duration", seconds.ToString("0.###", CultureInfo.InvariantCulture)) : null,
                new XAttribute("w", F(r, "w")), new XAttribute("h", F(r, "h")), new XAttribute("zoom", kind == "Image" ? "true" : "false"),
                new XElement("title", F(r, "t")), new XElement("desc", r.Value.Trim()),
                recs.Where(x => x != r && Vals(x, key).Intersect(mine).Any()).Select(x => new XElement("media",
                    new XAttribute("url", media + ThumbFile(x)), new XAttribute("tm", Kind(F(x, "f"))), new XAttribute("id", F(x, "id")))));
        }

        /// <summary>Length of an Ogg Vorbis file, read with NVorbis as the engine stand-in does (0 if unreadable).</summary>
        static double OggSeconds(string file)
        {
            try { using var reader = new NVorbis.VorbisReader(file); return reader.TotalTime.TotalSeconds; }
            catch (Exception) { return 0; }
        }
    }
}
