// Stand-in for the Unity engine's assets: Resources (prefabs placed by the player, text files under a
// Resources folder, a blank placeholder sprite for art), Sprite, Texture2D, TextAsset, the WWW download
// and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Resources
    {
        private static Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>
        /// Places an asset at a path, as the editor's Resources folders would; a prefab leaves the scene.
        /// </summary>
        public static void Add(string path, Object asset)
        {
            Assets[path] = asset;
            if (asset is GameObject)
            {
                Engine.MakeAsset((GameObject)asset);
            }
        }

        public static Object Load(string path)
        {
            Object asset;
            if (!Assets.TryGetValue(path, out asset))
            {
                string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                string file = Directory.Exists(folder)
                    ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                    : null;
                if (file == null)
                {
                    return null;
                }
                asset = Assets[path] = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return asset;
        }

        /// <summary>
        /// Art that is not there loads as a blank sprite named after its path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset = Load(path);
            if (asset == null && typeof(T) == typeof(Sprite))
            {
                asset = Assets[path] = new Sprite { name = path };
            }
            return asset as T;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }

        public override string ToString()
        {
            return text;
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { name = texture.name, texture = texture };
        }
    }

    /// <summary>
    /// Downloads an http(s) or file URL; a coroutine that yields it waits until it is done.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private Task<byte[]> Download;

        public WWW(string url)
        {
            this.url = url;
            Download = url.StartsWith("file:")
                ? Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath))
                : new HttpClient().GetByteArrayAsync(url);
        }

        public string url { get; private set; }

        public bool isDone { get { return Download.IsCompleted; } }

        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>
        /// Why the download failed; null when it succeeded.
        /// </summary>
        public string error { get { return Download.IsFaulted ? Download.Exception.GetBaseException().Message : null; } }

        /// <summary>
        /// The image's size is read from its PNG header; anything else gives the engine's 8 x 8
        /// error texture.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                byte[] data = Download.Status == TaskStatus.RanToCompletion ? Download.Result : new byte[0];
                bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
                return new Texture2D(png ? BigEndian(data, 16) : 8, png ? BigEndian(data, 20) : 8) { name = url };
            }
        }

        private static int BigEndian(byte[] data, int at)
        {
            return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
        }

        public void Dispose()
        {
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Fills the public fields of a new T from the JSON keys of the same names.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
