/*
 * Registers for the StartRunning event on Awake; each time it fires without a loaded boss, a fresh
 * cutscene copy is spawned and played.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SonicDash.Boss;

public class IntroCutscene : MonoSingleton<IntroCutscene>
{
	[SerializeField]
	private Cutscene m_cutscenePrefab;
   
    private bool m_shortVersion = false;

    protected override void Awake()
    {
        base.Awake();

        HLEventDispatch.RegisterInterest("StartRunning", this);
    }

    private void Event_StartRunning()
    {
        if( BossLoader.Instance.IsBossLoaded() == true )
        {
            return;
        }

        var cutscene = Instantiate(m_cutscenePrefab.gameObject).GetComponent<Cutscene>();
        cutscene.Play(m_shortVersion);

        // Only the first play is full; later runs get the short version.
        m_shortVersion = true;
    }
}
