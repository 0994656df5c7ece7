/*
 * Engine stand-in: a rigid body without simulation. MovePosition and MoveRotation place the
 * transform at once.
 */
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }
    }
}
