// Stand-in for Unity's images and web requests: Texture2D, Sprite, ImageConversion (width and
// height read from the PNG header, no pixels) and WWW (a real HTTP request; APP_WEB_BASE sends
// every request to a local server with the original host as the first path segment).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    public class Texture2D : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, name = "sprite " + (int)rect.width + "x" + (int)rect.height };
    }

    public static class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data)
        {
            // Anything but PNG data gives false here, while Unity's LoadImage also decodes JPEG.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            int Read(int o) => (data[o] << 24) | (data[o + 1] << 16) | (data[o + 2] << 8) | data[o + 3];
            tex.width = Read(16);
            tex.height = Read(20);
            return true;
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public bool isDone { get; private set; }

        public WWW(string url) : this(url, null, null) { }

        /// <summary>
        /// The request runs to its end inside the constructor, so isDone is already true on return;
        /// Unity's WWW works in the background and finishes on a later frame.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Route(url));
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null) foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            try
            {
                using var response = client.Send(request);
                bytes = response.Content.ReadAsByteArrayAsync().Result;
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
            isDone = true;
        }

        /// <summary>https://a.example/x?y becomes APP_WEB_BASE/a.example/x?y.</summary>
        public static string Route(string url)
        {
            var b = Environment.GetEnvironmentVariable("APP_WEB_BASE");
            if (string.IsNullOrEmpty(b)) return url;
            var u = new Uri(url);
            return b.TrimEnd('/') + "/" + u.Host + u.PathAndQuery;
        }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                ImageConversion.LoadImage(t, bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) => ImageConversion.LoadImage(tex, bytes);
        public void Dispose() { }
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}
