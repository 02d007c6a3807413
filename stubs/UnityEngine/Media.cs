// Stand-in for the engine's downloads and media: WWW, Caching, AssetBundle, Texture, Texture2D, MovieTexture.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>A download, done at once in the constructor: file:// paths, and http:// on this machine only.</summary>
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        byte[] data;
        AssetBundle bundle;
        MovieTexture movieTexture;
        AudioClip clip;

        public WWW(string url)
        {
            this.url = url;
            try { data = Fetch(url); }
            catch (Exception e) { error = e.Message; }
            Debug.Log("(host) WWW " + url + ": " + (error ?? data.Length + " bytes"));
        }
        WWW(string url, byte[] data) { this.url = url; this.data = data; }

        public string url { get; }
        /// <summary>Null on success.</summary>
        public string error { get; }
        public bool isDone => true;
        public float progress => 1;
        public byte[] bytes => data ?? Array.Empty<byte>();
        public string text
        {
            get
            {
                byte[] b = bytes;
                int bom = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, bom, b.Length - bom);
            }
        }
        public void Dispose() => data = null;

        static byte[] Fetch(string url)
        {
            if (string.IsNullOrEmpty(url)) throw new IOException("empty URL");
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = "/" + url.Substring(7).TrimStart('/');
                if (!File.Exists(path)) path = Uri.UnescapeDataString(path);
                if (!File.Exists(path)) throw new IOException("Couldn't open file " + path);
                return File.ReadAllBytes(path);
            }
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                throw new IOException("unsupported URL " + url);
            if (!uri.IsLoopback) throw new IOException("Couldn't resolve host " + uri.Host + " (only this machine is asked)");
            using var response = http.Send(new HttpRequestMessage(HttpMethod.Get, uri));
            if (!response.IsSuccessStatusCode) throw new IOException((int)response.StatusCode + " " + response.ReasonPhrase);
            using var copy = new MemoryStream();
            response.Content.ReadAsStream().CopyTo(copy);
            return copy.ToArray();
        }

        /// <summary>Form-style: spaces become '+'.</summary>
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);

        /// <summary>The last part of the URL, without its extension.</summary>
        string FileName => Path.GetFileNameWithoutExtension((url ?? "").Split('?')[0].TrimEnd('/'));

        /// <summary>Decodes the downloaded JPEG/PNG into the texture, which takes the image's size.</summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex != null && !tex.Decode(bytes)) Debug.LogError("WWW: " + url + " is not a JPEG or PNG image");
        }
        public Texture2D texture { get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }

        /// <summary>The downloaded zip archive as a bundle (null, with an error logged, when it is none).</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle != null || error != null) return bundle;
                try { return bundle = new AssetBundle(bytes, FileName); }
                catch (InvalidDataException) { Debug.LogError("WWW: " + url + " is not an asset bundle"); return null; }
            }
        }
        /// <summary>Ready to play when the download succeeded and holds an Ogg Vorbis stream.</summary>
        public MovieTexture movie => movieTexture ??= new MovieTexture(error == null ? bytes : null, FileName);
        /// <summary>The downloaded Ogg Vorbis sound; null when the download failed.</summary>
        public AudioClip audioClip => clip ??= error == null ? AudioClip.FromOgg(bytes, FileName, null) : null;

        /// <summary>Reuses the copy kept in <see cref="Caching.FolderPath"/> for this url and version, or downloads and keeps one.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string file = Caching.PathOf(url, version);
            if (file != null && File.Exists(file)) { Debug.Log("(host) WWW " + url + " version " + version + ": from the cache"); return new WWW(url, File.ReadAllBytes(file)); }
            var w = new WWW(url);
            if (file != null && w.error == null) { Directory.CreateDirectory(Caching.FolderPath); File.WriteAllBytes(file, w.data); }
            return w;
        }
    }

    /// <summary>Downloaded bundles kept per url and version, in a folder the host sets (none: nothing is kept).</summary>
    public static class Caching
    {
        public static string FolderPath;
        internal static string PathOf(string url, int version) =>
            FolderPath == null ? null : Path.Combine(FolderPath, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url ?? ""))) + "." + version);
        public static bool IsVersionCached(string url, int version) => PathOf(url, version) is string p && File.Exists(p);
        public static long spaceOccupied =>
            FolderPath != null && Directory.Exists(FolderPath) ? new DirectoryInfo(FolderPath).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) : 0;
        public static bool CleanCache()
        {
            if (FolderPath == null || !Directory.Exists(FolderPath)) return true;
            var dir = new DirectoryInfo(FolderPath);
            foreach (var f in dir.GetFiles()) f.Delete();
            foreach (var d in dir.GetDirectories()) d.Delete(true);
            return true;
        }
    }

    /// <summary>A zip archive: its image entries are its textures, named by entry name without extension; its main
    /// asset is a game object named after the bundle with one child per other entry.</summary>
    public sealed class AssetBundle : Object
    {
        static readonly string[] imageTypes = { ".jpg", ".jpeg", ".png", ".bmp", ".tga", ".gif", ".psd" };
        readonly List<Texture2D> textures = new List<Texture2D>();
        readonly List<string> others = new List<string>();
        GameObject template;

        internal AssetBundle(byte[] zip, string bundleName)
        {
            name = bundleName;
            using var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read);
            foreach (var e in archive.Entries.Where(e => e.Name != ""))
            {
                string n = Path.GetFileNameWithoutExtension(e.Name);
                if (!imageTypes.Contains(Path.GetExtension(e.Name).ToLowerInvariant())) { others.Add(n); continue; }
                using var s = e.Open();
                using var m = new MemoryStream();
                s.CopyTo(m);
                var t = new Texture2D(2, 2) { name = n };
                if (t.Decode(m.ToArray())) textures.Add(t); else Debug.LogError("AssetBundle " + name + ": " + e.FullName + " is not an image");
            }
        }

        /// <summary>Built when first read. An asset, not a scene object: GameObject.Find does not see it;
        /// Instantiate puts an active copy in the scene.</summary>
        public Object mainAsset
        {
            get
            {
                if (destroyed) return null;
                if ((object)template != null) return template;
                template = Asset(name);
                foreach (string n in others) Asset(n).transform.parent = template.transform;
                return template;
            }
        }
        static GameObject Asset(string n) { var g = new GameObject(n); Host.objects.Remove(g); return g; }

        IEnumerable<Object> Assets()
        {
            if (destroyed) yield break;
            foreach (var t in textures) yield return t;
            yield return mainAsset;
        }
        public Object Load(string name) => Assets().FirstOrDefault(a => a.name == name);
        public Object Load(string name, Type type) => Assets().FirstOrDefault(a => a.name == name && type.IsInstanceOfType(a));
        public Object[] LoadAll() => Assets().ToArray();
        public Object[] LoadAll(Type type) => Assets().Where(type.IsInstanceOfType).ToArray();

        /// <summary>Frees the bundle; with true, also destroys what was loaded from it.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (var t in textures) DestroyImmediate(t);
                if ((object)template != null) DestroyImmediate(template);
            }
            textures.Clear();
            DestroyImmediate(this);
        }
    }

    public enum TextureFormat { ARGB32, RGB24, DXT1 }

    public class Texture : Object
    {
        internal int w, h;
        public int width => w;
        public int height => h;
    }

    /// <summary>Pixels as colours, row 0 at the bottom. Reads outside the texture clamp to its edge.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels = Array.Empty<Color>();
        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.format = format; SetSize(width, height); }
        void SetSize(int width, int height) { w = Math.Max(0, width); h = Math.Max(0, height); pixels = new Color[w * h]; }

        /// <summary>Decodes a JPEG/PNG (StbImageSharp) into this texture, taking its size; false when it is not an image.</summary>
        internal bool Decode(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img?.Data == null) return false;
            SetSize(img.Width, img.Height);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = ((h - 1 - y) * w + x) * 4;
                    pixels[y * w + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                }
            return true;
        }

        public Color GetPixel(int x, int y) => pixels.Length == 0 ? Color.clear : pixels[Math.Clamp(y, 0, h - 1) * w + Math.Clamp(x, 0, w - 1)];
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, w, h, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth && j * blockWidth + i < colors.Length; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        /// <summary>Nothing to upload: the pixels are the texture.</summary>
        public void Apply() { }
        public int GetNativeTextureID() => GetInstanceID();
    }

    /// <summary>A movie from an Ogg file: plays in game time for the length of its Vorbis stream (read with
    /// NVorbis); its size comes from a Theora header when there is one (0 otherwise).</summary>
    public sealed class MovieTexture : Texture
    {
        Playback clock;

        internal MovieTexture(byte[] ogg, string name)
        {
            this.name = name;
            if (ogg == null) return;
            audioClip = AudioClip.FromOgg(ogg, name, this);
            int i = ogg.AsSpan().IndexOf(new byte[] { 0x80, (byte)'t', (byte)'h', (byte)'e', (byte)'o', (byte)'r', (byte)'a' });
            if (i >= 0 && i + 20 <= ogg.Length)
            {
                w = ogg[i + 14] << 16 | ogg[i + 15] << 8 | ogg[i + 16];
                h = ogg[i + 17] << 16 | ogg[i + 18] << 8 | ogg[i + 19];
            }
        }

        public AudioClip audioClip { get; }
        public bool isReadyToPlay => audioClip != null;
        public float duration => audioClip != null ? audioClip.length : -1;
        public bool loop;
        public bool isPlaying => isReadyToPlay && clock.Running(duration, loop);
        internal float time => clock.Position(duration, loop);
        /// <summary>Resumes where Pause left it; starts again from 0 after Stop or the end.</summary>
        public void Play() { if (isReadyToPlay) clock.Play(duration, loop, false); }
        public void Pause() => clock.Pause(duration, loop);
        public void Stop() => clock.Stop();
    }
}
