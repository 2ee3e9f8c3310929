/*
 * Activates every child of the rig whenever it is enabled, edit mode included. At Start it creates
 * an EventSystem with a standalone input module if the scene has none, so the on-screen controls
 * can receive UI events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityStandardAssets.CrossPlatformInput
{
    [ExecuteInEditMode]
    public class MobileControlRig : MonoBehaviour
    {
        private void OnEnable()
        {
            CheckEnableControlRig();
        }


        private void Start()
        {
            var esystem = FindObjectOfType<EventSystem>();
            if (esystem == null)
            {
                GameObject go = new GameObject("EventSystem");
                go.AddComponent<EventSystem>();
                go.AddComponent<StandaloneInputModule>();
            }
        }


        private void CheckEnableControlRig()
        {
            EnableControlRig(true);
        }


        private void EnableControlRig(bool enabled)
        {
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(enabled);
            }
        }
    }
}
