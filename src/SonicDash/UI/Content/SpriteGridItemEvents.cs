/*
 * Fires one of several editor-assigned UnityEvents picked by an Event value, so a caller can set
 * off a grid item's visual or sound reaction without holding references to the individual events.
 * Each serialized field pairs with the enum member of the same name, minus the m_ prefix.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SonicDash.UI.Content
{
	public class SpriteGridItemEvents : MonoBehaviour
	{
		[SerializeField]
		private UnityEvent m_OnRemoved;
		[SerializeField]
		private UnityEvent m_OnEnabled;
		[SerializeField]
		private UnityEvent m_OnDisabledSlotsFull;
		[SerializeField]
		private UnityEvent m_OnDisabledDuplicateBehaviour;
		[SerializeField]
		private UnityEvent m_OnDeselect;
		[SerializeField]
		private UnityEvent m_OnSelect;
		[SerializeField]
		private UnityEvent m_OnEmpty;
		[SerializeField]
		private UnityEvent m_OnEquipped;
		[SerializeField]
		private UnityEvent m_OnIsDurable;
		[SerializeField]
		private UnityEvent m_OnIsConsumable;
		[SerializeField]
		private UnityEvent m_OnAddSlot;
		[SerializeField]
		private UnityEvent m_OnNewlyCreatedSlot;
		[SerializeField]
		private UnityEvent m_OnRecipeFilterOn;
		[SerializeField]
		private UnityEvent m_OnRecipeFilterOff;

		/// <summary>
		/// None is the first member, so it is the default value of an Event field. It has no case
		/// in TriggerEvent, so passing it does nothing.
		/// </summary>
		public enum Event { None, OnRemoved, OnEnabled, OnDisabledSlotsFull, OnDisabledDuplicateBehaviour, OnDeselect, OnSelect, OnEmpty, OnEquipped, OnIsDurable, OnIsConsumable, OnAddSlot, OnNewlyCreatedSlot, OnRecipeFilterOn, OnRecipeFilterOff }

		/// <summary>
		/// Invokes only the one event matched by value. Any value not listed, such as None or an
		/// out-of-range cast integer, falls through the switch silently.
		/// </summary>
		public void TriggerEvent(Event triggerEvent)
		{
			switch (triggerEvent)
			{
				// The case order need not follow the enum order because the switch matches by
				// value.
				case Event.OnEnabled:
					m_OnEnabled.Invoke();
					break;
				case Event.OnDisabledSlotsFull:
					m_OnDisabledSlotsFull.Invoke();
					break;
				case Event.OnDisabledDuplicateBehaviour:
					m_OnDisabledDuplicateBehaviour.Invoke();
					break;
				case Event.OnRemoved:
					m_OnRemoved.Invoke();
					break;
				case Event.OnSelect:
					m_OnSelect.Invoke();
					break;
				case Event.OnDeselect:
					m_OnDeselect.Invoke();
					break;
				case Event.OnEmpty:
					m_OnEmpty.Invoke();
					break;
				case Event.OnEquipped:
					m_OnEquipped.Invoke();
					break;
				case Event.OnIsDurable:
					m_OnIsDurable.Invoke();
					break;
				case Event.OnIsConsumable:
					m_OnIsConsumable.Invoke();
					break;
				case Event.OnAddSlot:
					m_OnAddSlot.Invoke();
					break;
				case Event.OnNewlyCreatedSlot:
					m_OnNewlyCreatedSlot.Invoke();
					break;
				case Event.OnRecipeFilterOn:
					m_OnRecipeFilterOn.Invoke();
					break;
				case Event.OnRecipeFilterOff:
					m_OnRecipeFilterOff.Invoke();
					break;
			}
		}
	}
}
