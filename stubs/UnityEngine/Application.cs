// Stand-in for Unity's API (scenes, application, screen, settings, sound): Unity can't run here. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public enum RuntimePlatform { LinuxPlayer = 13, WebGLPlayer = 17 }

    public static class Application
    {
        static readonly string defaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SXS");
        internal static string path = defaultPath;
        static string made;
        // The host may point this at another folder; PlayerPrefs and save files live there.
        public static string persistentDataPath { get { Directory.CreateDirectory(path); return path; } set { path = value; PlayerPrefs.Load(); } }
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static void Quit() => Debug.Log("Application.Quit");
        internal static void Reset(bool keepFiles)
        {
            // Without keepFiles: the folder that the last reset made goes, and a new one is made when first used.
            if (!keepFiles)
            {
                if (made != null && Directory.Exists(made)) Directory.Delete(made, true);
                path = made = Path.Combine(Path.GetTempPath(), "sxs-" + Guid.NewGuid().ToString("N"));
            }
            PlayerPrefs.Load();
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 800;
        public static int height { get; private set; } = 600;
        public static bool fullScreen { get; set; }
        // The display's resolution; the host may set it.
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1920, height = 1080 };
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    // Kept in a file under Application.persistentDataPath, so settings outlast a run.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new();
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Load()
        {
            values = new();
            var file = Path.Combine(Application.path, "PlayerPrefs.txt"); // read without making the folder
            if (!System.IO.File.Exists(file)) return;
            foreach (var line in System.IO.File.ReadAllLines(file))
            {
                int i = line.IndexOf('=');
                if (i > 0) values[line[..i]] = line[(i + 1)..];
            }
        }
        public static void Save() => System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "=" + p.Value));
        static void Set(string key, string value) { values[key] = value; Save(); }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    // Reads the Resources folder that the build copies beside it, as Unity reads the project's Resources folders.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        // How many times Play was called, kept for the host.
        public int playCount;
        public void Play() => playCount++;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        static int active;
        static readonly List<(AsyncOperation op, int index)> loading = new();

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        // The load finishes after a frame: the old scene's objects go, the index becomes the active
        // scene's, and the host builds the new scene (Host.SceneLoaded).
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation { progress = 0.9f };
            loading.Add((op, sceneBuildIndex));
            return op;
        }
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);

        internal static void Finish()
        {
            foreach (var (op, index) in loading.ToList())
            {
                loading.Remove((op, index));
                foreach (var g in Host.objects.Where(g => g.transform.parent == null).ToList()) Host.DestroyNow(g);
                active = index;
                op.progress = 1;
                op.isDone = true;
                Debug.Log("Scene loaded: " + index);
                Host.SceneLoaded?.Invoke(index);
            }
        }
        internal static void Reset() { active = 0; loading.Clear(); }
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class PixelPerfectCamera : MonoBehaviour
    {
        public int assetsPPU = 100;
    }
}

namespace UnityEngine.Rendering
{
    // attack_aim names this namespace; nothing in it is called.
    internal class RenderingNamespace { }
}
