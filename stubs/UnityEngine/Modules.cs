// Stand-in for the Unity engine's modules (not the engine): UI graphics, the event system, scene
// loading, the VR device settings, the audio mixer and the ad service. They hold what the game sets.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
    public class StandaloneInputModule : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of this frame: every object not kept is destroyed first.</summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = Engine.sceneName }; }
    }
}

namespace UnityEngine.VR
{
    /// <summary>Stand-in for the VR device: it only holds the state the game sets.</summary>
    public static class VRSettings
    {
        static string s_Pending;
        public static string[] supportedDevices = { "None", "cardboard" };
        public static string loadedDeviceName { get; private set; } = "";
        public static bool enabled;

        /// <summary>The device loads at the end of the frame; "None" unloads it.</summary>
        public static void LoadDeviceByName(string deviceName) { s_Pending = deviceName; }

        internal static void ApplyPending()
        {
            if (s_Pending == null) return;
            loadedDeviceName = s_Pending == "None" ? "" : s_Pending;
            s_Pending = null;
        }
        internal static void Reset() { s_Pending = null; loadedDeviceName = ""; enabled = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_Params.TryGetValue(name, out value); }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>
    /// Stand-in for the ad service: supported and ready once initialized. No video is watched here,
    /// so a shown placement reports Skipped; only a test's own call may make the next result Finished.
    /// </summary>
    public static class Advertisement
    {
        static ShowResult s_Next = ShowResult.Skipped;
        public static string gameId = "";
        public static bool testMode = true;
        public static bool isSupported { get; set; } = true;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string appId, bool testMode) { isInitialized = true; }
        public static bool IsReady() { return isSupported && isInitialized; }
        public static bool IsReady(string placementId) { return IsReady(); }

        public static void Show() { Console.WriteLine("[ad shown]"); }
        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[ad shown: " + placementId + "]");
            ShowResult result = s_Next;
            s_Next = ShowResult.Skipped;
            options?.resultCallback?.Invoke(result);
        }

        /// <summary>For a test only: the next shown placement reports this result.</summary>
        public static void SetNextResultForTest(ShowResult result) { s_Next = result; }
        internal static void Reset() { s_Next = ShowResult.Skipped; isSupported = true; isInitialized = false; }
    }
}
