/*
 * Converts a scrollbar's 0–1 value into a -1 to 1 cross-platform input axis value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class InputAxisScrollbar : MonoBehaviour
    {
        public string axis;  // The axis that the Scrollbar represents

        private void Update()
        {
       
        }

        public void HandleInput(float value)
        {
            // For example, 0.75 gives 0.5.
            CrossPlatformInputManager.SetAxis(axis, ((value*2f) - 1));
        }
    }
}
