// Substituto do motor Unity: tempo, registro, dados do jogador, tela, entrada, GPS e a rede (WWW).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>O tempo do último quadro, dado pelo hospedeiro em Engine.Frame.</summary>
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always LinuxPlayer in this stub, whatever machine runs it, unlike Unity, which
            // reports the platform the player actually runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>A pasta de UNITY_PERSISTENT_DATA_PATH, ou uma pasta fixa na home do usuário.</summary>
        public static string persistentDataPath
        {
            get
            {
                string pasta = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(pasta))
                    pasta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "TotalQuiz");
                Directory.CreateDirectory(pasta);
                return pasta;
            }
        }
    }

    /// <summary>Chaves e valores guardados num arquivo da pasta persistente, uma linha cada.</summary>
    public static class PlayerPrefs
    {
        private static string Arquivo
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Le()
        {
            if (!File.Exists(Arquivo))
                return new Dictionary<string, string>();
            return File.ReadAllLines(Arquivo).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]);
        }

        public static string GetString(string key)
        {
            return Le().TryGetValue(key, out string valor) ? valor : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Le();
            prefs[key] = value;
            File.WriteAllLines(Arquivo, prefs.Select(p => p.Key + "\t" + p.Value));
        }

        public static void DeleteAll()
        {
            File.Delete(Arquivo);
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Width and height are fixed at 480 by 800 here, unlike Unity, which reports the
            // current screen size.
            get { return 480; }
        }

        public static int height
        {
            get { return 800; }
        }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        private static readonly LocationService _location = new LocationService();

        /// <summary>A posição do ponteiro, dada pelo hospedeiro.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>Os toques na tela, dados pelo hospedeiro.</summary>
        public static readonly List<Touch> touches = new List<Touch>();

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static LocationService location
        {
            get { return _location; }
        }
    }

    public enum LocationServiceStatus
    {
        Stopped,
        Initializing,
        Running,
        Failed
    }

    public struct LocationInfo
    {
        public float latitude;
        public float longitude;
    }

    /// <summary>O GPS: a posição de UNITY_LOCATION ("latitude,longitude"); sem ela, falha.</summary>
    public class LocationService
    {
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData { get; private set; }

        /// <summary>
        /// This stub ignores the accuracy and at once sets status to Running or Failed, unlike
        /// Unity, which first reports Initializing while the device starts.
        /// </summary>
        public void Start(float desiredAccuracyInMeters)
        {
            string[] posicao = (Environment.GetEnvironmentVariable("UNITY_LOCATION") ?? string.Empty).Split(',');
            if (posicao.Length == 2
                && float.TryParse(posicao[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float latitude)
                && float.TryParse(posicao[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float longitude))
            {
                lastData = new LocationInfo { latitude = latitude, longitude = longitude };
                status = LocationServiceStatus.Running;
            }
            else
                status = LocationServiceStatus.Failed;
        }

        public void Stop()
        {
            status = LocationServiceStatus.Stopped;
        }
    }

    public static class TouchScreenKeyboard
    {
        public static bool visible
        {
            // Always false in this stub, unlike Unity, where it tells whether the on-screen
            // keyboard is shown.
            get { return false; }
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> campos = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            campos.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>Um pedido HTTP assíncrono: GET sem formulário, POST form-urlencoded com um. UNITY_WWW_HOST troca o endereço.</summary>
    public class WWW
    {
        private static readonly HttpClient _cliente = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private volatile bool _pronto;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            Uri destino = new Uri(url);
            string servidor = Environment.GetEnvironmentVariable("UNITY_WWW_HOST");
            if (!string.IsNullOrEmpty(servidor))
                destino = new Uri(new Uri(servidor), destino.PathAndQuery);
            Interlocked.Increment(ref Engine.pendentes);
            Task.Run(() => Pede(destino, form));
        }

        private async Task Pede(Uri destino, WWWForm form)
        {
            try
            {
                using HttpResponseMessage resposta = form == null
                    ? await _cliente.GetAsync(destino)
                    : await _cliente.PostAsync(destino, new FormUrlEncodedContent(form.campos));
                byte[] bytes = await resposta.Content.ReadAsByteArrayAsync();
                bytesDownloaded = bytes.Length;
                text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
                if ((int)resposta.StatusCode >= 400)
                    error = (int)resposta.StatusCode + " " + resposta.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                _pronto = true;
                Interlocked.Decrement(ref Engine.pendentes);
            }
        }

        public bool isDone
        {
            get { return _pronto; }
        }

        public string text { get; private set; } = string.Empty;
        /// <summary>
        /// On success error stays an empty string here, unlike Unity's WWW, whose error is null
        /// when there is none.
        /// </summary>
        public string error { get; private set; } = string.Empty;
        public int bytesDownloaded { get; private set; }
    }
}
