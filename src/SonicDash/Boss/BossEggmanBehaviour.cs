/*
 * The boss battle: once started (with the run) the boss flies ahead of the runner and fires mines
 * onto the track; each interactable mine the runner knocks out hits the boss, and after enough hits
 * the boss plays its outro and leaves.
 */
using UnityEngine;

namespace SonicDash.Boss
{
    public class BossEggmanBehaviour : MonoBehaviour
    {
        [SerializeField]
        private int m_hitsToDefeat = 3;

        private int m_hits;

        public BossEggmanWeaponController WeaponController { get; private set; }
        public BossMovementController MovementController { get; private set; }
        public BossEggmanEffectsController EffectsController { get; private set; }
        public BossEggmanAnimationController AnimationController { get; private set; }
        public bool IsDefeated { get { return m_hits >= m_hitsToDefeat; } }

        void Awake()
        {
            WeaponController = GetComponent<BossEggmanWeaponController>();
            MovementController = GetComponent<BossMovementController>();
            EffectsController = GetComponent<BossEggmanEffectsController>();
            AnimationController = GetComponent<BossEggmanAnimationController>();
            HLEventDispatch.RegisterInterest("StartRunning", this);
            HLEventDispatch.RegisterInterest("EndRunning", this);
        }

        void OnDestroy()
        {
            HLEventDispatch.UnregisterAllInterests(this);
        }

        public void StartBehaviour()
        {
            m_hits = 0;
            AnimationController.TriggerIntro();
            EffectsController.TriggerIntroStartEffects();
            EffectsController.TriggerIntroEffects();
            MovementController.Following = true;
            WeaponController.Firing = true;
            AnimationController.SetCanFire(true);
        }

        public void TakeHit()
        {
            if (IsDefeated)
            {
                return;
            }
            m_hits++;
            AnimationController.TriggerTakeHit(Random.Range(0, 100));
            EffectsController.TriggerTakeHit();
            if (IsDefeated)
            {
                WeaponController.Firing = false;
                MovementController.Following = false;
                AnimationController.SetCanFire(false);
                AnimationController.TriggerOutro();
                EffectsController.TriggerOutroEffects();
                Debug.Log("Boss defeated");
            }
        }

        // A boss run has no intro cutscene: the camera follows the runner at once and the
        // cutscene's end is raised here.
        void Event_StartRunning()
        {
            StartBehaviour();
            Cameras.CameraStateMachine.Instance.SetState(Cameras.CameraStates.Following);
            HLEventDispatch.GenerateEvent("CutsceneFinished");
        }

        void Event_EndRunning(PlayerStateWriter writer, string reason)
        {
            WeaponController.Firing = false;
            MovementController.Following = false;
        }
    }
}
