/*
 * Engine stand-in: missing art, a blank placeholder material.
 */
namespace UnityEngine
{
    public class Material : Object
    {
        public void SetColor(string name, Color value)
        {
        }
    }
}
