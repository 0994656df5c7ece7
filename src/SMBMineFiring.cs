/*
 * On leaving its animator state, tells the current boss's weapon controller to fire its primed
 * mine; entering does nothing.
 */
using SonicDash.Boss;
using UnityEngine;

public class SMBMineFiring : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
	}


	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		BossLoader.Instance.CurrentBoss.EggmanWeaponController.FirePrimedMine();
	}
}
