// Stand-in for the Unity engine's platform side: Time, Application (a desktop platform), Input,
// Screen (a phone held upright), Debug, JsonUtility, and the Android bridge, which is never reached
// on the desktop platform and only records its calls.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public enum KeyCode { Escape }

    public static class Application {
        static string _persistentDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Sunflower");

        public static int targetFrameRate;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>Created on first use; a test may point it at another folder.</summary>
        public static string persistentDataPath {
            get => Directory.CreateDirectory(_persistentDataPath).FullName;
            set => _persistentDataPath = value;
        }

        public static void Quit() => Host.quitRequested = true;

        /// <summary>Prints the address and opens nothing.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Input {
        public static bool multiTouchEnabled = true;
        public static bool GetKeyDown(KeyCode key) => Host.keyDown == key;
    }

    public static class Screen {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Hands on to System.Text.Json with public fields included.</summary>
    public static class JsonUtility {
        static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), _options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, _options);
    }

    public class AndroidJavaObject : IDisposable {
        public void Dispose() { }

        public T Call<T>(string methodName, params object[] args) {
            Debug.Log("AndroidJavaObject.Call " + methodName);
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) => Debug.Log("AndroidJavaClass " + className);

        public T GetStatic<T>(string fieldName) {
            Debug.Log("AndroidJavaClass.GetStatic " + fieldName);
            return default;
        }
    }
}
