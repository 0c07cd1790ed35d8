// Stand-in for the Unity engine (not Unity's code): cameras, textures, renderers, animators, particles,
// sound, resources and the UI components. Nothing is drawn or played: each keeps the state it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in EngineHost.objects)
                    if (g.activeInHierarchy && g.tag == "MainCamera" && g.GetComponent<Camera>() != null) return g.GetComponent<Camera>();
                return null;
            }
        }

        /// <summary>
        /// In this stub both conversions return the point unchanged, unlike Unity, which projects
        /// between screen and world space through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
        /// <summary>
        /// Render draws nothing in this stub, unlike Unity, which renders the camera's view.
        /// </summary>
        public void Render() { }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public enum TextureFormat { RGB24 }

    /// <summary>Pixels are blank: no renderer here, so ReadPixels copies black.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8; header[9] = 2;
            Chunk(png, "IHDR", header);
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) zlib.Write(row, 0, row.Length);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] into, int at, uint value)
        {
            for (int i = 0; i < 4; i++) into[at + i] = (byte)(value >> (24 - 8 * i));
        }

        static void Chunk(Stream png, string type, byte[] body)
        {
            byte[] data = new byte[body.Length + 12];
            BigEndian(data, 0, (uint)body.Length);
            for (int i = 0; i < 4; i++) data[4 + i] = (byte)type[i];
            body.CopyTo(data, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length - 4; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            BigEndian(data, data.Length - 4, ~crc);
            png.Write(data, 0, data.Length);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader in this stub, unlike Unity, where Find returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Shader shader;
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
    }

    public class Sprite : Object { }

    public class Canvas : Behaviour { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder, sortingLayerID;
    }

    /// <summary>Remembers the last state played and the last trigger set.</summary>
    public class Animator : Behaviour
    {
        public string playedState, trigger;
        public void SetTrigger(string name) { trigger = name; }
        public void Play(string stateName, int layer, float normalizedTime) { playedState = stateName; }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;
            public Color startColor { get { return system.color; } set { system.color = value; } }
        }

        Color color = Color.white;
        public bool isPlaying { get; private set; }
        public MainModule main { get { return new MainModule { system = this }; } }
        public void Play() { isPlaying = true; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/PATH.txt beside the program; null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // This stub reads only .txt files and always builds a TextAsset, so a T that a
            // TextAsset cannot be cast to throws. Unity instead loads assets of other types.
            return File.Exists(file) ? (T)(Object)new TextAsset { text = File.ReadAllText(file), name = path } : null;
        }
    }

    public static class Social
    {
        public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI: no leaderboard service is there"); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogException(Exception exception)
        {
            EngineHost.Errors.Add(exception);
            Console.WriteLine(exception);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1f;
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
