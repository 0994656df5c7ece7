/*
 * Runs a per-character dash attack. While the current character's setup is both enabled and
 * Active, every frame kills enemies within its affect distance and awards rings per kill.
 * OnDashActivated turns Active on; OnDashEnded, StartRunning and EndRunning turn it off. Each
 * event acts only on the setup matching the character that is current when it arrives. Setups are
 * found by a linear search on character type, and the first match wins.
 */
using SonicDash.Constants;
using SonicDash.Objects;
using SonicDash.Player;
using System;
using UnityEngine;

namespace SonicDash.Gameplay
{
	public class DashAttackController : MonoSingleton<DashAttackController>
	{
		[System.Serializable]
		public class DashAttackCharacterSetup
		{
			public CharacterDefines.Type m_character;
			public bool Active
			{
				get { return m_active; }
				set { m_active = value; }
			}
			/// <summary>
			/// Runtime state only. It is not serialized, so it starts false and changes only
			/// through the dash and run events.
			/// </summary>
			private bool m_active;

			public bool m_enabled = true;

			public float m_affectDistance = 15f;
			public int m_rings_per_enemy = 5;
			public int m_rings_per_obstacle = 5;

			public string m_abilityNameStringID = string.Empty;
			public string m_abilityName = string.Empty;
		}

		[SerializeField] DashAttackCharacterSetup[] m_characterSetups = null;

		public void Start()
		{
			HLEventDispatch.RegisterInterest("StartRunning", this);
			HLEventDispatch.RegisterInterest("EndRunning", this);
			HLEventDispatch.RegisterInterest("OnDashActivated", this);
			HLEventDispatch.RegisterInterest("OnDashEnded", this);
		}

		public void UpdateStrings(Lorsalio.Localisation.HLLanguageStrings languageStrings )
		{
			for ( int i = 0; i < m_characterSetups.Length; ++i )
			{
				// Enum.Parse throws if the ID names no LanguageStringIdentifier, so every setup
				// needs a valid ID before this runs.
				Lorsalio.Localisation.LanguageStringIdentifier stringID = (Lorsalio.Localisation.LanguageStringIdentifier)System.Enum.Parse( typeof( Lorsalio.Localisation.LanguageStringIdentifier ), m_characterSetups[i].m_abilityNameStringID );
				m_characterSetups[i].m_abilityName = languageStrings.GetString( stringID );
			}
		}

		private void Update()
		{
			if(null == Team.Instance)
			{
				return;
			}

			int dashAttackID = -1;
			if (GetCurrentCharacterSetupID(ref dashAttackID) 
			&& IsActiveForCharacter(dashAttackID))
			{
				// Kills repeat every frame while Active, so the distance acts as a zone that
				// travels with the character; the returned count drives the score.
				int killedEnemies = Enemy.KillOverDistance(Team.Instance.CurrentCharacter.CurrentPosition, m_characterSetups[dashAttackID].m_affectDistance);
				AddEnemyScore(dashAttackID, killedEnemies);
				if(killedEnemies > 0)
				{
					// The kill animation fires only on frames where at least one enemy died.
					Team.Instance.CurrentCharacter.AnimationController.TriggerSmashModeKill();
				}
			}
		}

		public bool IsActiveForCharacter(int charID)
		{
			return (m_characterSetups[charID].m_enabled && m_characterSetups[charID].Active);
		}

		public void AddEnemyScore(int charID, int numKilled)
		{
			// Kills are scored as collected rings; for example, 3 kills with the default 5 rings
			// per enemy add 15.
			Scoring.Instance.AddScore(Scoring.ScoreCriteria.RingsCollected, numKilled * m_characterSetups[charID].m_rings_per_enemy);
		}

		public void AddObstacleScore(int charID, int numKilled)
		{
			Scoring.Instance.AddScore(Scoring.ScoreCriteria.RingsCollected, numKilled * m_characterSetups[charID].m_rings_per_obstacle);
		}

		/// <summary>
		/// On no match, returns false and leaves charID untouched; callers start it at -1 and index
		/// only after a true result.
		/// </summary>
		public bool GetCurrentCharacterSetupID(ref int charID)
		{
			for(int i = 0; i < m_characterSetups.Length; ++i)
			{
				if(m_characterSetups[i].m_character == Team.Instance.CurrentCharacterType)
				{
					charID = i;
					return true;
				}
			}

			return false;
		}

		void Event_StartRunning()
		{
			int id = -1;
			if(GetCurrentCharacterSetupID(ref id))
			{
				m_characterSetups[id].Active = false;
			}
		}

		void Event_EndRunning(PlayerStateWriter writer, string reason)
		{
			int id = -1;
			if(GetCurrentCharacterSetupID(ref id))
			{
				m_characterSetups[id].Active = false;
			}
		}

		void Event_OnDashActivated()
		{
			int id = -1;
			if(GetCurrentCharacterSetupID(ref id))
			{
				// A disabled setup is forced inactive, so IsActiveForCharacter stays false for it
				// even during a dash.
				if(m_characterSetups[id].m_enabled)
				{
					m_characterSetups[id].Active = true;
				}
				else
				{
					m_characterSetups[id].Active = false;
				}
			}
		}

		void Event_OnDashEnded()
		{
			int id = -1;
			if(GetCurrentCharacterSetupID(ref id))
			{
				m_characterSetups[id].Active = false;
			}
		}

		public bool GetName(CharacterDefines.Type character, ref string name)
		{
			for( int i = 0; i < m_characterSetups.Length; ++i )
			{
				if( m_characterSetups[i].m_character == character && m_characterSetups[i].m_enabled )
				{
					// Reads the string through the global language table by raw ID rather than the
					// m_abilityName cached by UpdateStrings. Disabled setups are skipped, so their
					// character reports no name.
					name = Lorsalio.Localisation.HLLanguage.Strings.GetString( m_characterSetups[i].m_abilityNameStringID );
					return true;
				}
			}

			return false;
		}
	}
}
