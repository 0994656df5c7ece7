/*
 * Engine stand-in: a camera as a plain state holder. Nothing is drawn.
 */
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60.0f;
        public float farClipPlane { get; set; } = 1000.0f;
        public float[] layerCullDistances { get; set; } = new float[32];
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0.0f);
    }
}
