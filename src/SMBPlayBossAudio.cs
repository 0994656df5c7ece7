/*
 * Plays optional audio clips through the current boss's effects controller when its animator state
 * is entered or exited. A clip left unassigned means no sound at that point.
 */
using SonicDash.Boss;
using UnityEngine;

public class SMBPlayBossAudio : StateMachineBehaviour {

	[SerializeField]
	private AudioClip m_playOnEnterAudioClip;

	[SerializeField]
	private AudioClip m_playOnExitAudioClip;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if ( m_playOnEnterAudioClip != null ) {
			BossLoader.Instance.CurrentBoss.EffectsController.PlayAudioFromAnimationStateMachine( m_playOnEnterAudioClip );
		}
	}


	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if ( m_playOnExitAudioClip != null ) {
			BossLoader.Instance.CurrentBoss.EffectsController.PlayAudioFromAnimationStateMachine( m_playOnExitAudioClip );
		}
	}
}
