/*
 * A Button that also invokes a serialised UnityEvent when the pointer is pressed, after the normal
 * button handling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SonicDash.UI
{
	public class ExtendedButton: Button
	{
		[SerializeField]
		public UnityEvent m_pointerDown = new UnityEvent();
		
		
		public override void OnPointerDown(PointerEventData eventData) 
		{ 
			base.OnPointerDown (eventData);
			if( m_pointerDown != null )
			{
				m_pointerDown.Invoke();
			}
		}
	}
}
