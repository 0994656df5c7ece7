/*
 * Shows only the child objects listed for the character passed to the OnCharacterChange(character)
 * override from BoundPropertyModifier. The serialized array is sized to the count of
 * CharacterDefines.Type values and indexed by the enum's integer value, not by each entry's
 * m_character field, so entry order must match the enum.
 */
namespace SonicDash.UI
{
	using System;

	using SonicDash.Constants;
	using SonicDash.Utils;
	using UnityEngine;
	
	public class PerCharacterObject : BoundPropertyModifier
	{
		[Serializable]
		protected class CharacterChildObjects
		{
			public	CharacterDefines.Type	m_character;
			public	GameObject[]			m_children;
		}

		[SerializeField]
		CharacterChildObjects[] m_characterChildObjects = new CharacterChildObjects[EnumUtilities.GetCount<CharacterDefines.Type>()];
		
		private void OnEnable()
		{
			base.OnEnable();
		}

		public override void	OnCharacterChange()
		{
			base.OnCharacterChange();
		}

		public override void OnCharacterChange(CharacterDefines.Type character)
		{
			// Deactivating every listed child of every character first leaves only the new
			// character's objects active; null slots are skipped.
			for (int i = 0; i < m_characterChildObjects.Length; i++)
			{
				for(int j = 0; j < m_characterChildObjects[i].m_children.Length; ++j)
				{
					if(m_characterChildObjects[i].m_children[j] != null)
					{
						m_characterChildObjects[i].m_children[j].SetActive(false);
					}
				}
			}

			if(m_characterChildObjects[(int)character].m_children.Length == 0) 
			{ 
				return; 
			}
			
			for(int i = 0; i < m_characterChildObjects[(int)character].m_children.Length; ++i)
			{
				if(m_characterChildObjects[(int)character].m_children[i] != null)
				{
					m_characterChildObjects[(int)character].m_children[i].SetActive(true);
				}
			}
		}
	}
}
