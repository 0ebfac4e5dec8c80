// Stand-in for Unity's rendering side: renderers, materials, textures (real pixels and PNG files), lightmaps,
// probes, quality settings, animators, web cams. Plain state that the code sets and reads back; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source.m_Props) m_Props[p.Key] = p.Value; }
        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_ST_Scale", Vector2.one); } set { m_Props["_MainTex_ST_Scale"] = value; } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_Offset", Vector2.zero); } set { m_Props["_MainTex_ST_Offset"] = value; } }
        T Get<T>(string key, T fallback) { return m_Props.TryGetValue(key, out var v) ? (T)v : fallback; }
        public void SetTexture(string prop, Texture t) { m_Props[prop] = t; }
        public Texture GetTexture(string prop) { return Get<Texture>(prop, null); }
        public void SetColor(string prop, Color c) { m_Props[prop] = c; }
        public Color GetColor(string prop) { return Get(prop, Color.white); }
        public void SetFloat(string prop, float f) { m_Props[prop] = f; }
        public void SetVector(string prop, Vector4 v) { m_Props[prop] = v; }
        public Vector4 GetVector(string prop) { return Get(prop, Vector4.zero); }
        public void CopyPropertiesFromMaterial(Material mat) { foreach (var p in mat.m_Props) m_Props[p.Key] = p.Value; }
        internal override Object CloneAsset() { return new Material(this); }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = { new Material((Shader)null) };
        public bool enabled { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        // As in Unity, .material and .materials give this renderer its own copies the first time they are asked for.
        bool m_Instanced;
        public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; } }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_Instanced = false; } }
        public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; } }
        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        }
        /// <summary>
        /// Bounds here is a box at the position with lossyScale as its size, so the mesh and
        /// rotation are ignored, while Unity's Renderer.bounds encloses the mesh in world space.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }

    public static class ColorUtility
    {
        // "#RGB", "#RRGGBB", "#RRGGBBAA" or a few colour names.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            // Only these names are known here, while Unity accepts a longer list that also has,
            // for example, cyan and magenta.
            var names = new Dictionary<string, Color> { { "white", Color.white }, { "black", Color.black }, { "red", Color.red }, { "green", Color.green }, { "blue", Color.blue }, { "yellow", Color.yellow }, { "grey", Color.grey }, { "gray", Color.grey }, { "clear", Color.clear } };
            if (names.TryGetValue(htmlString.ToLowerInvariant(), out var named)) { color = named; return true; }
            if (htmlString[0] != '#') return false;
            var hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length != 6 && hex.Length != 8) return false;
            uint v;
            if (!uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out v)) return false;
            if (hex.Length == 6) v = v << 8 | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            this.format = format;
            Alloc(width, height);
        }
        void Alloc(int w, int h)
        {
            base.width = w; base.height = h;
            m_Pixels = Enumerable.Repeat(new Color(0.804f, 0.804f, 0.804f, 1f), w * h).ToArray();
        }
        public TextureFormat format { get; private set; }
        public override int width { get { return base.width; } set { } }
        public override int height { get { return base.height; } set { } }

        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c; }
        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Texture rectangle is out of bounds");
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) m_Pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }
        /// <summary>
        /// Does nothing here: pixels set with SetPixel or SetPixels are at once what GetPixels and
        /// EncodeToPNG read, while Unity needs Apply to upload them to the GPU.
        /// </summary>
        public void Apply() { }
        public bool Resize(int w, int h) { Alloc(w, h); return true; }
        // A grab of the screen: there is no renderer, so the pixels read are blank.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, false); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
        }
        internal override Object CloneAsset() { var t = new Texture2D(width, height, format, false); t.m_Pixels = GetPixels(); return t; }

        public byte[] EncodeToPNG() { return Png.Encode(width, height, m_Pixels); }
        /// <summary>
        /// Only PNG data is read here, while Unity's LoadImage also takes JPG; a PNG that is
        /// paletted or not 8 bits per channel makes this return false.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            var px = Png.Decode(data, out w, out h);
            if (px == null) return false;
            base.width = w; base.height = h; m_Pixels = px;
            return true;
        }
    }

    // PNG files written and read for real: 8-bit RGBA out; 8-bit grey, RGB, RGBA and their alpha forms in, not interlaced.
    internal static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        internal static byte[] Encode(int w, int h, Color[] px)
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++) { Color32 c = px[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var o = new MemoryStream();
            o.Write(Signature, 0, 8);
            var ihdr = new byte[13];
            Put(ihdr, 0, w); Put(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        internal static Color[] Decode(byte[] data, out int w, out int h)
        {
            w = h = 0;
            if (data == null || data.Length < 8 || !data.Take(8).SequenceEqual(Signature)) return null;
            int pos = 8, depth = 0, type = 0;
            var idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = Get(data, pos); string name = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (name == "IHDR") { w = Get(data, pos + 8); h = Get(data, pos + 12); depth = data[pos + 16]; type = data[pos + 17]; }
                else if (name == "IDAT") idat.Write(data, pos + 8, len);
                pos += 12 + len;
            }
            int ch = type == 0 ? 1 : type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (depth != 8 || ch == 0) return null;
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
            var b = raw.ToArray();
            int stride = w * ch;
            var prev = new byte[stride]; var cur = new byte[stride];
            var px = new Color[w * h];
            for (int row = 0; row < h; row++)
            {
                int f = b[row * (stride + 1)];
                Array.Copy(b, row * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= ch ? cur[i - ch] : 0, up = prev[i], c = i >= ch ? prev[i - ch] : 0;
                    int p = a + up - c, pa = Math.Abs(p - a), pb = Math.Abs(p - up), pc = Math.Abs(p - c);
                    int add = f == 1 ? a : f == 2 ? up : f == 3 ? (a + up) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? up : c) : 0;
                    cur[i] = (byte)(cur[i] + add);
                }
                for (int x = 0; x < w; x++)
                {
                    int i = x * ch;
                    byte r = cur[i], g = ch >= 3 ? cur[i + 1] : r, bl = ch >= 3 ? cur[i + 2] : r;
                    byte al = ch == 4 ? cur[i + 3] : ch == 2 ? cur[i + 1] : (byte)255;
                    px[(h - 1 - row) * w + x] = new Color32(r, g, bl, al);
                }
                var t = prev; prev = cur; cur = t;
            }
            return px;
        }

        static void Chunk(Stream o, string name, byte[] body)
        {
            var head = new byte[8]; Put(head, 0, body.Length);
            var nb = System.Text.Encoding.ASCII.GetBytes(name); Array.Copy(nb, 0, head, 4, 4);
            o.Write(head, 0, 8); o.Write(body, 0, body.Length);
            var crc = new byte[4]; Put(crc, 0, (int)Crc(nb.Concat(body)));
            o.Write(crc, 0, 4);
        }
        static uint Crc(IEnumerable<byte> bytes)
        {
            uint c = 0xFFFFFFFF;
            foreach (var b in bytes) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            return c ^ 0xFFFFFFFF;
        }
        static void Put(byte[] a, int i, int v) { a[i] = (byte)(v >> 24); a[i + 1] = (byte)(v >> 16); a[i + 2] = (byte)(v >> 8); a[i + 3] = (byte)v; }
        static int Get(byte[] a, int i) { return a[i] << 24 | a[i + 1] << 16 | a[i + 2] << 8 | a[i + 3]; }
    }

    public class RenderTexture : Texture { }
    public class Cubemap : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; set; } = "";
        public override string ToString() { return text; }
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }
    public static class LightmapSettings
    {
        static LightmapData[] s_Lightmaps = new LightmapData[0];
        public static LightmapData[] lightmaps { get { return (LightmapData[])s_Lightmaps.Clone(); } set { s_Lightmaps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); } }
    }

    public class ReflectionProbe : Behaviour
    {
        public Texture customBakedTexture { get; set; }
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public int timesRendered { get; private set; }
        /// <summary>
        /// Only counts calls and returns the new count, starting at 1, while Unity renders the
        /// probe and returns a render ID.
        /// </summary>
        public int RenderProbe() { return ++timesRendered; }
    }

    public static class QualitySettings
    {
        static int s_Level = 5;
        public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int masterTextureLimit { get; set; }
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public bool IsName(string name) { return m_Name == name; }
    }
    // The animator keeps its triggers and moves to the state that a trigger names, if the host gave one.
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, string> StateAfterTrigger = new Dictionary<string, string>();
        public string CurrentState { get; set; } = "";
        public List<string> Triggers { get; } = new List<string>();
        /// <summary>
        /// The state changes as soon as the trigger is set, while Unity's Animator moves between
        /// states over later updates.
        /// </summary>
        public void SetTrigger(string name) { Triggers.Add(name); if (StateAfterTrigger.TryGetValue(name, out var s)) CurrentState = s; }
        // The controller's transitions on a bool parameter, taken at once: (parameter, value) -> the state it leads to.
        public readonly Dictionary<(string, bool), string> StateAfterBool = new Dictionary<(string, bool), string>();
        public void SetBool(string name, bool value) { if (StateAfterBool.TryGetValue((name, value), out var s)) CurrentState = s; }
        /// <summary>
        /// layerIndex is ignored here, so every layer reports the one CurrentState.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = CurrentState }; }
    }

    public struct WebCamDevice
    {
        public string name { get; set; }
        public bool isFrontFacing { get; set; }
    }
    // No camera is on this machine unless the host lists one; a web cam texture plays a blank picture.
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices { get; set; } = new WebCamDevice[0];
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName; base.width = requestedWidth; base.height = requestedHeight;
        }
        public string deviceName { get; set; }
        /// <summary>
        /// Always 0 here, while in Unity the angle depends on the device.
        /// </summary>
        public int videoRotationAngle { get { return 0; } }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
