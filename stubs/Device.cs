// Stand-in for the Unity engine (not the engine): the phone as the scripts see it (screen, input, cameras,
// permission, log) and the phone app's Java activity, all set or read by the host.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width, height;
    }

    public static class Time
    {
        public static float realtimeSinceStartup => (float)(DateTime.Now - Process.GetCurrentProcess().StartTime).TotalSeconds;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum UserAuthorization { WebCam = 1 }
    public class AsyncOperation { }

    public static class Application
    {
        public static RuntimePlatform platform;
        public static bool quitting; // set by Quit: the host ends its frame loop
        static readonly HashSet<UserAuthorization> allowed = new HashSet<UserAuthorization>();

        public static void Quit() => quitting = true;

        // The user allows at once.
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            allowed.Add(mode);
            return new AsyncOperation();
        }

        public static bool HasUserAuthorization(UserAuthorization mode) => allowed.Contains(mode);

        internal static void Reset()
        {
            quitting = false;
            allowed.Clear();
        }
    }

    public enum KeyCode { Escape = 27 }
    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public class Gyroscope
    {
        public bool enabled;
        public Vector3 rotationRateUnbiased;
    }

    // What the host set for the current frame only.
    public static class Input
    {
        public static Touch[] touches;
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector2? press; // mouse button 0 went down here, in GUI coordinates (0,0 top left)
        public static Gyroscope gyro = new Gyroscope();

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && press != null;

        internal static void EndFrame()
        {
            touches = new Touch[0];
            keysDown.Clear();
            press = null;
            gyro.rotationRateUnbiased = new Vector3();
        }
    }

    public struct WebCamDevice
    {
        public string name;
        public bool isFrontFacing;
    }

    // A camera of the phone plays at the size it asked for, from its first frame after Play; until then
    // its size is the engine's 16x16 placeholder.
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices = new WebCamDevice[0];
        static readonly List<WebCamTexture> starting = new List<WebCamTexture>();
        public string deviceName;
        public bool isPlaying;
        readonly int requestedWidth, requestedHeight;

        public WebCamTexture() : this("", 640, 480, 30) { }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            (this.requestedWidth, this.requestedHeight) = (requestedWidth, requestedHeight);
            width = height = 16;
        }

        public void Play()
        {
            isPlaying = true;
            starting.Add(this);
        }

        public void Stop() => isPlaying = false;

        // A frame passes: each camera started since the last one delivers its first image.
        internal static void NextFrame()
        {
            foreach (WebCamTexture t in starting)
                (t.width, t.height) = (t.requestedWidth, t.requestedHeight);
            starting.Clear();
        }
    }

    // The phone app's Java side: each call goes to the log and returns the type's default.
    public class AndroidJavaObject : IDisposable
    {
        readonly string name;

        public AndroidJavaObject(string name) { this.name = name; }

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            Debug.Log($"{name}.{methodName}({string.Join(", ", args)})");
            return default;
        }

        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(name + "." + fieldName);

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
