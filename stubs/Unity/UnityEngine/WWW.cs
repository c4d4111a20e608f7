// Plain stand-in for Unity's engine (UnityEngine): WWW. Local paths and file: URLs are read
// from disk at once; http(s):// URLs are fetched with HttpClient on a background task.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private volatile bool _isDone;
        private byte[] _bytes = new byte[0];
        private string _error;
        private AssetBundle _bundle;
        private bool _bundleFailed;

        public WWW(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(() => Fetch(url));
                return;
            }
            string path = LocalPath(url);
            try { _bytes = File.ReadAllBytes(path); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                _error = "Couldn't open file " + path + ": " + e.Message;
            }
            _isDone = true;
        }

        private async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await http.GetAsync(url))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    else _bytes = body;
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            finally
            {
                _isDone = true;
            }
        }

        /// <summary>"file:" with any number of slashes and the query string are dropped.</summary>
        private static string LocalPath(string url)
        {
            string path = url;
            int query = path.IndexOf('?');
            if (query >= 0) path = path.Substring(0, query);
            if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(5).TrimStart('/', '\\');
                if (!(path.Length >= 2 && path[1] == ':')) path = "/" + path;   // no drive letter: absolute Unix path
            }
            return path;
        }

        public bool isDone { get { return _isDone; } }

        /// <summary>Null, or what went wrong.</summary>
        public string error { get { return _isDone ? _error : null; } }

        public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }

        /// <summary>The bytes as UTF-8 (without a byte order mark).</summary>
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        /// <summary>The text read as a bundle; null until done, on error, or (logged) when the text
        /// is not a bundle.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!_isDone || _error != null || _bundleFailed) return null;
                if ((object)_bundle == null)
                {
                    try { _bundle = AssetBundle.FromText(text); }
                    catch (FormatException e) { _bundleFailed = true; Debug.LogError(e.Message); return null; }
                }
                return _bundle;
            }
        }
    }
}
