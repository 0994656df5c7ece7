// Engine stand-in: CameraClearFlags, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }
}
