/*
 * Engine stand-in: the base of the UI layouts. While switched on, a layout places its children at
 * each canvas update, before the graphics are rebuilt, as the engine does.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        private static readonly List<LayoutGroup> s_active = new List<LayoutGroup>();

        public RectOffset padding { get; set; } = new RectOffset();

        public abstract void SetLayoutVertical();

        protected override void OnEnable()
        {
            base.OnEnable();
            s_active.Add(this);
        }

        protected override void OnDisable()
        {
            s_active.Remove(this);
            base.OnDisable();
        }

        internal static void LayoutAll()
        {
            foreach (LayoutGroup layout in s_active.ToArray())
            {
                if (layout != null)
                {
                    layout.SetLayoutVertical();
                }
            }
        }

        internal static void Reset()
        {
            s_active.Clear();
        }
    }
}
