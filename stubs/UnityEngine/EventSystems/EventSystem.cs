/*
 * Engine stand-in: the UI event system. The last one enabled is current; there is no raycasting,
 * the host delivers UI events itself.
 */
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected override void OnEnable()
        {
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }
}
