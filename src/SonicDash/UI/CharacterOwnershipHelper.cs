/*
 * Reports whether the configured character is owned: kSonic always counts as owned, others only
 * when the CharacterUnLocks singleton exists and reports them unlocked; both setters do nothing.
 */
using SonicDash.Constants;
using SonicDash.Inventory;
using System;
using UnityEngine;

namespace SonicDash.UI
{
	public class CharacterOwnershipHelper : MonoBehaviour
	{
		[SerializeField]
		private CharacterDefines.Type m_character;

		public bool IsCharacterOwned
		{
			get
			{
				return this.m_character == CharacterDefines.Type.kSonic || (MonoSingleton<CharacterUnLocks>.Instance != null && MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(this.m_character));
			}
			private set
			{
			}
		}

		public bool IsCharacterNotOwned
		{
			get
			{
				return !this.IsCharacterOwned;
			}
			private set
			{
			}
		}
	}
}
