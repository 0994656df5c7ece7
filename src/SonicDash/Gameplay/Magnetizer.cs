/*
 * Pulls rings toward the current character each frame from two independent sources. One is a
 * magnet powerup toggled by OnMagnetActivated and OnMagnetEnded, which uses this component's
 * shared distance and time. The other is a per-character ability whose setup becomes Active when a
 * dash starts. Both can pull in the same frame. The character ability is suspended in tunnels
 * during a dash and restored on exit. Run start, run end and revive clear both sources.
 */
using SonicDash.Constants;
using SonicDash.Objects;
using SonicDash.Player;
using SonicDash.Track;
using UnityEngine;

namespace SonicDash.Gameplay
{
	public class Magnetizer : MonoSingleton<Magnetizer>
	{
		public enum MagneticObject
		{
			Rings,
			All
		}

		[System.Serializable]
		public class MagnetizerCharacterSetup
		{
			public CharacterDefines.Type m_character;
			public MagneticObject m_magneticObjects;
			public bool Active
			{
				get { return m_active; }
				set { m_active = value; }
			}
			/// <summary>
			/// The auto-property is not serialized, so it starts false and only the event handlers
			/// change it.
			/// </summary>
			private bool m_active { get; set; }
			public bool m_enabled = true;
			public float m_atractionTimeToReachCharacter = 0.5f;
			public float m_atractionDistance = 15f;
			public string m_abilityNameStringID = string.Empty;
			public string m_abilityName = string.Empty;
		}
		[SerializeField] MagnetizerCharacterSetup[] m_characterSetups = null;
		[SerializeField] float m_magnetDistance = 15f;
		[SerializeField] float m_magnetTimeToReach = 0.5f;
		bool m_activeAsPowerup = false;
		MagneticObject m_magnetizerMagneticObjects;

		/// <summary>
		/// Looks up the setup for the given character and falls back to 1 second when none
		/// matches.
		/// </summary>
		public float GetAttractionTime(CharacterDefines.Type characterType)
		{
			for(int id = 0; id < m_characterSetups.Length; ++id)
			{
				if(m_characterSetups[id].m_character == characterType)
				{
					return m_characterSetups[id].m_atractionTimeToReachCharacter;
				}
			}
			// default value:
			return 1.0f;
		}

		public void UpdateStrings(Lorsalio.Localisation.HLLanguageStrings languageStrings )
		{
			for ( int i = 0; i < m_characterSetups.Length; ++i )
			{
				// Enum.Parse throws for an ID that names no LanguageStringIdentifier, so every
				// setup needs a valid ID.
				Lorsalio.Localisation.LanguageStringIdentifier stringID = (Lorsalio.Localisation.LanguageStringIdentifier)System.Enum.Parse( typeof( Lorsalio.Localisation.LanguageStringIdentifier ), m_characterSetups[i].m_abilityNameStringID );
				m_characterSetups[i].m_abilityName = languageStrings.GetString( stringID );
			}
		}

		private void Start()
		{
			HLEventDispatch.RegisterInterest("StartRunning", this);
			HLEventDispatch.RegisterInterest("EndRunning", this);
			HLEventDispatch.RegisterInterest("OnDashActivated", this);
			HLEventDispatch.RegisterInterest("OnDashEnded", this);
			HLEventDispatch.RegisterInterest("EnterTunnel", this);
			HLEventDispatch.RegisterInterest("ExitTunnel", this);
			HLEventDispatch.RegisterInterest("OnMagnetActivated", this);
			HLEventDispatch.RegisterInterest("OnMagnetEnded", this);
			HLEventDispatch.RegisterInterest( "OnRevive", this );
		}

		private void Update()
		{
			if(null == Team.Instance)
			{
				return;
			}

			if(m_activeAsPowerup)
			{
				// Powerup pulls use this component's distance and time rather than any setup's;
				// the object filter comes from the activation event.
				LightWeightRingStreak.MagnetizeRingsAtDistanceFromCharacter(Team.Instance.CurrentCharacter.CurrentPosition, m_magnetDistance, m_magnetTimeToReach, m_magnetizerMagneticObjects);
			}

			int id = -1;
			// Active is only ever set true for enabled setups, so no separate m_enabled check is
			// needed here.
			if(GetCurrentCharacterSetupID(ref id)
			&& m_characterSetups[id].Active)
			{
				LightWeightRingStreak.MagnetizeRingsAtDistanceFromCharacter(Team.Instance.CurrentCharacter.CurrentPosition, m_characterSetups[id].m_atractionDistance, m_characterSetups[id].m_atractionTimeToReachCharacter, m_characterSetups[id].m_magneticObjects);
			}
		}

		private bool GetCurrentCharacterSetupID(ref int charID)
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

		private void Event_StartRunning()
		{
			int id = -1;
			if(GetCurrentCharacterSetupID(ref id))
			{
				m_characterSetups[id].Active = false;
			}

			m_activeAsPowerup = false;
		}

		private void Event_EndRunning(PlayerStateWriter writer, string reason)
		{
			int id = -1;
			if(GetCurrentCharacterSetupID(ref id))
			{
				m_characterSetups[id].Active = false;
			}

			m_activeAsPowerup = false;
		}

		/// <summary>
		/// A revive clears both the powerup and the character ability just as a run end does; the
		/// null writer is fine because the handler does not read it.
		/// </summary>
		void Event_OnRevive() {
			Event_EndRunning( null, string.Empty );
		}

		private void Event_OnDashActivated()
		{
			int id = -1;
			if(GetCurrentCharacterSetupID(ref id))
			{
				// A disabled setup is forced off, so Update never pulls for it.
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

		private void Event_OnDashEnded()
		{
			int id = -1;
			if(GetCurrentCharacterSetupID(ref id))
			{
				m_characterSetups[id].Active = false;
			}
		}

		void Event_EnterTunnel()
		{
			// Only acts during a dash, so a tunnel outside a dash leaves the setup alone. On exit,
			// Event_OnDashActivated checks m_enabled again.
			if(Dashing.Instance.IsDashing)
			{
				Event_OnDashEnded();
			}
		}

		void Event_ExitTunnel()
		{
			if(Dashing.Instance.IsDashing)
			{
				Event_OnDashActivated();
			}
		}

		/// <summary>
		/// The event payload selects Rings or All for the powerup only; character setups keep their
		/// own filter.
		/// </summary>
		void Event_OnMagnetActivated(MagneticObject magnetType)
		{
			m_activeAsPowerup = true;
			m_magnetizerMagneticObjects = magnetType;
		}

		void Event_OnMagnetEnded()
		{
			m_activeAsPowerup = false;
		}

		public bool GetName(CharacterDefines.Type character, ref string name)
		{
			for( int i = 0; i < m_characterSetups.Length; ++i )
			{
				if( m_characterSetups[i].m_character == character && m_characterSetups[i].m_enabled )
				{
					// Disabled setups are skipped, so their character reports no ability name; the
					// string is read by raw ID, not from the cached m_abilityName.
					name = Lorsalio.Localisation.HLLanguage.Strings.GetString( m_characterSetups[i].m_abilityNameStringID );
					return true;
				}
			}

			return false;
		}
	}
}
