/*
 * Plays the intro cutscene. It starts every camera animator and the Eggman animator at the same
 * normalized time, tells the current character's movement controller to play its intro, and runs a
 * coroutine. The coroutine hands the camera to one randomly chosen proxy and parents the cutscene
 * object to the character. It then waits out the remaining time and switches the camera back to
 * following. The object is destroyed either when the timer runs out or on an EndRunning event, and
 * only the timed path raises CutsceneFinished.
 */
using UnityEngine;
using System.Collections;
using SonicDash;
using SonicDash.Cameras;
using SonicDash.Player;

public class Cutscene : MonoBehaviour 
{
	[SerializeField]
	CameraProxy[] m_cameraProxies;

	[SerializeField]
	Animator[] m_cameraAnimators;

	[SerializeField]
	Animator m_eggmanAnimator;

	[SerializeField]
	float m_duration = 3.0f;

	[SerializeField]
	float m_initialShotDuration = 2.0f;

	public CameraProxy[] CameraProxies
	{
		get { return m_cameraProxies; }
	}

	public float Duration
	{
		get { return m_duration; }
	}

	public void Play(bool shortVersion)
	{
		float startTime = 0.0f;
		if(shortVersion)
		{
			// The short version skips the initial shot by starting at that shot's share of the
			// whole clip. With the defaults 2 and 3, the animators start two thirds of the way in
			// and the coroutine waits 1 second.
			startTime = (m_initialShotDuration / m_duration);
		}
		for(int i = 0; i < m_cameraAnimators.Length; ++i)
		{
			m_cameraAnimators[i].Play("Take 001", -1, startTime);
		}
		m_eggmanAnimator.Play("Eggman_Intro", -1, startTime);

		float targetDuration = m_duration - (shortVersion ? m_initialShotDuration : 0.0f);

		Team.Instance.CurrentCharacter.MainTrackMovementController.TriggerIntro( shortVersion );

		StartCoroutine(DoPlay(targetDuration));
	}

	IEnumerator DoPlay(float duration)
	{
		float elapsedTime = 0.0f;

		int proxyToUse = Random.Range(0, m_cameraProxies.Length);

		HLEventDispatch.RegisterInterest("EndRunning", this);

		CameraStateMachine.Instance.SetIntroCutsceneState(m_cameraProxies[proxyToUse]);
		// set the cutscene horizontal position to the chosen character
		transform.position = new Vector3( 0f, 0f, Team.Instance.CurrentCharacter.transform.position.z );
		// Parenting keeps the cutscene moving with the character after its z has been matched
		// once.
		transform.parent = Team.Instance.CurrentCharacter.transform;

		while(elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			yield return null;
		}

		CameraStateMachine.Instance.SetState(CameraStates.Following);

		KillCutscene();

		HLEventDispatch.GenerateEvent("CutsceneFinished");
	}

	void Event_EndRunning(PlayerStateWriter writer, string reason)
	{
		KillCutscene();
	}

	void KillCutscene()
	{
		HLEventDispatch.UnregisterInterest("EndRunning", this);
		Destroy(gameObject);
	}

}
