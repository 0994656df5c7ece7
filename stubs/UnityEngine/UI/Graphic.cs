/*
 * Engine stand-in: the base of the UI graphics as a plain state holder (colour, material). Nothing
 * is drawn; a mesh effect's ModifyMesh can be run on a VertexHelper directly.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        protected static Mesh s_Mesh;

        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }
}
