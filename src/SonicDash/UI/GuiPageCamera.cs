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

            // a duplicate destroys itself; a registered camera that has since been
            // destroyed (its scene unloaded) gives way to this one.
            if (cameraComponent != null)
            {
                if (GetCameraFromTag(gameObject.tag) != null)
                {
                    Destroy(gameObject);
                }
                else
                {
                    s_cameraRegistry[gameObject.tag] = cameraComponent;
                }
            }
        }
    }
}
