using UnityEngine;
using System;
using System.Collections.Generic;

namespace SonicDash.UI
{
    /// <summary>
    /// This class is used to register cameras with the menu system for use by canvases.
    /// Canvases will look for cameras using a game object's tag.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class GuiPageCamera : MonoBehaviour
    {
        /// <summary>
        /// Maps the string name of a camera to the camera object itself.
        /// </summary>
        static private Dictionary<String, Camera> s_cameraRegistry = new Dictionary<String, Camera>();

        /// <summary>
        /// Returns the camera with the passed tag, or null if no such camera exists.
        /// </summary>
        /// <param name="tag">The desired camera's tag.</param>
        /// <returns>The camera component of the camera with the passed tag, or null.</returns>
        static public Camera GetCameraFromTag(String tag)
        {
            Camera retVal;
            s_cameraRegistry.TryGetValue(tag, out retVal);
            return retVal;
        }

        void Awake()
        {
            Camera cameraComponent = GetComponent<Camera>();

            // the only difference between this method and just
            // calling GetCameraFromTag is that in the later case
            // we also want to do the destruction stuff,
            // which means we would be doing two tag lookups if we called it.
            if (cameraComponent != null)
            {
                if (s_cameraRegistry.ContainsKey(gameObject.tag))
                {
                    Destroy(gameObject);
                }
                else
                {
                    s_cameraRegistry.Add(gameObject.tag, cameraComponent);
                }
            }
        }
    }
}
