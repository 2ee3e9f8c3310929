// Stand-in for the other parts of the Unity engine (not the engine): camera projection, animator
// states, audio, particles, renderers, time, screen, input, logging, the application, JSON and the
// attributes and yield instructions the scripts use. Nothing is drawn and no sound plays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public void ResetFieldOfView() { fieldOfView = 60; }

        float Tan { get { return Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>A perspective projection: pixels on x and y, depth in front of the camera on z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((l.x / (l.z * Tan * Aspect) + 1) / 2 * Screen.width, (l.y / (l.z * Tan) + 1) / 2 * Screen.height, l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var l = new Vector3((position.x * 2 - 1) * position.z * Tan * Aspect, (position.y * 2 - 1) * position.z * Tan, position.z);
            return transform.position + transform.rotation * l;
        }
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;
        internal AnimatorStateInfo(string name) { m_Name = name; }
        public bool IsName(string name) { return m_Name == name; }
    }

    /// <summary>Holds parameters; a played state lasts its length in the controller, then the default state returns.</summary>
    public class Animator : Behaviour
    {
        public string defaultState = "";
        public Dictionary<string, float> stateLengths = new Dictionary<string, float>();
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly Dictionary<string, object> ik = new Dictionary<string, object>();
        string m_State;
        float m_Since;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0; }
        public void Play(string stateName) { m_State = stateName; m_Since = Time.time; }
        /// <summary>
        /// The transition time is ignored: the new state starts at once, where Unity blends into it
        /// over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

        /// <summary>
        /// The layer index is ignored, so every layer reports the same single state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_State != null && stateLengths.TryGetValue(m_State, out float length) && Time.time >= m_Since + length) m_State = null;
            return new AnimatorStateInfo(m_State ?? defaultState);
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ik[goal + " position weight"] = value; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { ik[goal + " rotation weight"] = value; }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ik[goal + " position"] = goalPosition; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { ik[goal + " rotation"] = goalRotation; }
    }

    public class AudioClip : Object { }
    public class Texture : Object { }
    public class Sprite : Object { }
    public class Material : Object { public Texture mainTexture; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1, pitch = 1, maxDistance = 500;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop; in Unity it turns
        /// false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
        public Vector3[] positions = new Vector3[2];
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step, not the measured frame time as in Unity; time is worked out from
        /// frameCount through it, so 120 frames give 2 seconds.
        /// </summary>
        public static float deltaTime = 1f / 60;
        public static int frameCount { get; internal set; }
        public static float time { get { return frameCount * deltaTime; } }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    /// <summary>Axes and the mouse as the host holds them.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static bool s_Mouse;
        public static Vector3 mousePosition { get; private set; }

        public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out float v) ? v : 0; }
        /// <summary>
        /// Only the left button (0) is modelled; every other button reads false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_Mouse; }

        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
        public static void SetMouse(bool down, Vector3 position) { s_Mouse = down; mousePosition = position; }
        internal static void Reset() { s_Axes.Clear(); s_Mouse = false; mousePosition = Vector3.zero; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public static class LayerMask
    {
        static readonly string[] s_Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Casco" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(s_Layers, layerName); }
    }

    public enum SystemLanguage { English, Spanish, Unknown }

    public static class Application
    {
        static string s_Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity-standin");
        internal static bool quitRequested;

        /// <summary>From the OS culture: "es" is Spanish.</summary>
        public static SystemLanguage systemLanguage
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "es" ? SystemLanguage.Spanish : SystemLanguage.English; }
        }
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(s_Path); return s_Path; }
            set { s_Path = value; }
        }
        /// <summary>Ends the run after this frame, OnApplicationQuit first.</summary>
        public static void Quit() { quitRequested = true; }
        /// <summary>
        /// Prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    /// <summary>JSON of the public fields, handed on to System.Text.Json; bad JSON throws ArgumentException.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties, which Unity's JsonUtility leaves out
        /// because it handles fields only.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), s_Options); }
        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, s_Options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}
