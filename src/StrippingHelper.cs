/*
 * Declares a MonoBehaviour that holds only private fields of engine and game component types, with
 * no methods.
 */
using UnityEngine;
using SonicDash.UI.Content;
using SonicDash.Particles;

public class StrippingHelper : MonoBehaviour {

	private facecamera faceCamera;

	private Projector projector;

	private ParticleActivation particleActivation;

	private ParticleInhibitor particleInhibitor;

	/// <summary>
	/// The audio and player types are written with full namespaces, since only the UI.Content and
	/// Particles namespaces are imported here.
	/// </summary>
	private SonicDash.Audio.AudioActivation audioActivation;

	private CharacterShadow characterShadow;

	private CharacterAnimationEvents animationEvents;

	private SonicDash.Audio.MusicChangeController musicChangeController;

	private AudioSource audioSource;

	private AudioEchoFilter echoFilter;

	private AudioReverbFilter reverbFilter;

	private TrailRenderer trailRenderer;

	/// <summary>
	/// AnimatorClipInfo is a struct, so this field holds a value, not a reference.
	/// </summary>
	private AnimatorClipInfo clipInfo;

	private AnimatorOverrideController overrideController;

	private SonicDash.Player.Components.TeamSwapCharacterInformation teamSwapCharacterInformation;

	private TeamSwapInformation teamSwapInformation;

	private SonicDash.Player.Components.CharacterSwapController characterSwapController;
}
