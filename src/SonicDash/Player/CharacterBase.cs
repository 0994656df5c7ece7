/*
 * Holds the component references and input state that all playable characters share. EnableInput
 * reads true only while input is enabled and the pause system is not paused; the stored flag
 * survives a pause. SetActive and StartTeamSwap both set input and Hibernate together.
 * StartTeamSwap uses the swap controller fetched in Start, so Start must run first.
 */
using UnityEngine;
using SonicDash.Player.Components;
using SonicDash.Constants;
using SonicDash.Track;

namespace SonicDash.Player
{
	//MonoBehaviour that contains components that all playable characters should have
	public class CharacterBase : MonoBehaviour
	{
		[SerializeField] protected MainTrackMovementController m_MainTrackMovementController;
		[SerializeField] protected AnimationController m_animationController;

    	protected CharacterDefines.Type m_characterDefineType;
		protected CharacterSwapController m_characterSwapController;
		protected bool m_characterInputEnabled;
		protected Rigidbody m_rigidBody;

		public MainTrackMovementController MainTrackMovementController { get { return m_MainTrackMovementController; } }
		public AnimationController AnimationController { get { return m_animationController; } }
		public Rigidbody CharacterRigidBody { get { return m_rigidBody; } }
		public CharacterSwapController SwapController { get { return m_characterSwapController; } }
        public bool EnableInput { get
			{ 
				// Enabling input during a pause still reads false until the pause ends, with no
				// need to set it again.
				return m_characterInputEnabled && !MonoSingleton<PauseSystem>.Instance.IsPaused; 
			} 
			set
			{
				m_characterInputEnabled = value;
			}
		}
		public bool Hibernate { get; set; }

		public CharacterDefines.Type GetCharacterType()
		{
			return m_characterDefineType;
		}

		public void SetCharType(CharacterDefines.Type charType)
		{
			m_characterDefineType = charType;
		}

		public void Start()
		{
			// Looked up on this same GameObject, and only here; StartTeamSwap depends on it being
			// set.
			m_characterSwapController = GetComponent<CharacterSwapController>();
		}

		public void StartTeamSwap(TrackPiece.Lane lane)
		{
			EnableInput = false;
			// Unlike SetActive, a swap leaves the character both input-disabled and not
			// hibernating.
			Hibernate = false;
			m_characterSwapController.StartSwap();
		}

		public void SetActive(bool active)
		{
			EnableInput = active;
			// Hibernate is always the inverse of the requested input state here.
			Hibernate = !active;
		}
	}
}
