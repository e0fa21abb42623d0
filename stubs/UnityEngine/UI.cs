// Stand-in for Unity's UI (Text, Image, Button, Slider), its event system's pointer types and
// UnityWebRequest, written from what the project calls.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";

        /// <summary>No font here: about half an em a character at size 14.</summary>
        public float preferredWidth => text.Length * 7f;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.Networking
{
    /// <summary>GET only: a file:// URL reads the file, http(s) goes through HttpClient.</summary>
    public class UnityWebRequest
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private Task<string> _task;
        private string _url;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isError => _task.IsFaulted || _task.IsCanceled;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { _url = uri };
        }

        public AsyncOperation Send()
        {
            var uri = new Uri(_url);
            if (!uri.IsFile)
                _task = _client.GetStringAsync(uri);
            else if (File.Exists(uri.LocalPath))
                _task = Task.FromResult(File.ReadAllText(uri.LocalPath));
            else
                _task = Task.FromException<string>(new FileNotFoundException(_url));
            downloadHandler.Task = _task;
            return new AsyncOperation { Done = () => _task.IsCompleted };
        }

        /// <summary>Nothing native to release here.</summary>
        public void Dispose() { }
    }

    public class DownloadHandler
    {
        internal Task<string> Task;
        public string text => Task.IsCompletedSuccessfully ? Task.Result : null;
    }
}
