// Stand-in for the Standard Assets' CrossPlatformInputManager (not the original), written from its
// callers: virtual axes that the touch controls set and the game reads.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<string> s_Pressed = new HashSet<string>();

        /// <summary>Holds the axis at this value; a button is pressed when its value rises above 0.</summary>
        public static void SetAxis(string name, float value)
        {
            if (value > 0 && GetAxis(name) <= 0) s_Pressed.Add(name);
            s_Axes[name] = value;
        }

        /// <summary>The last value set, 0 if none.</summary>
        public static float GetAxis(string name)
        {
            return s_Axes.TryGetValue(name, out float v) ? v : 0;
        }

        /// <summary>True once after the button's axis rose above 0.</summary>
        public static bool GetButtonDown(string name)
        {
            return s_Pressed.Remove(name);
        }
    }
}
