/*
 * Engine stand-in: a UI control that can be pressed, as a plain state holder.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable { get; set; } = true;

        public virtual bool IsInteractable()
        {
            return interactable;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }
    }
}
