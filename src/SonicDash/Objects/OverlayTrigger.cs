/*
 * Track-placed trigger that, when fired, opens or closes an overlay page, can end character
 * tutorials, can move the runner toward the middle lane, and pushes its four input-disable flags
 * into the FTUE manager. Spawn copies a template trigger's settings onto a pooled clone. All
 * instances share one static pool identifier, which is looked up on the first spawn. The optional
 * telemetry component is copied, reused or removed during Spawn, so a recycled clone matches its
 * template. Trigger does nothing while the current character's input is disabled.
 */
using UnityEngine;
using SonicDash.Utils;
using SonicDash.Player;
using SonicDash.UI;
using SonicDash.Events;
using SonicDash.FTUE;
using SonicDash.Track;


namespace SonicDash.Objects
{
    public class OverlayTrigger : MonoBehaviour, Visitable
    {
        public enum TriggerBehaviour
        {
            OpenPage,
            ClosePage,
        }

        //! Config
        [UnityEngine.SerializeField]
        private OverlayPageIdentifier m_page;
        [UnityEngine.SerializeField]
        private TriggerBehaviour m_behaviour;
        [UnityEngine.SerializeField]
        private bool m_LeftDisabled; //DISABLE LEFT INPUT
        [UnityEngine.SerializeField]
        private bool m_RightDisabled; //DISABLE RIGHT INPUT
        [UnityEngine.SerializeField]
        private bool m_JumpDisabled; //DISABLE JUMP INPUT
        [UnityEngine.SerializeField]
        private bool m_RollDisabled; //DISABLE DOWNSWIPE INPUT
        [UnityEngine.SerializeField]
        private bool m_SetToMiddleLane; // Switch to Middle Lane upon Completing Trigger
        [UnityEngine.SerializeField]
        private bool m_CompleteKnucklesTutorial; // Disables Knuckle's tutorial script to allow player Input
        [UnityEngine.SerializeField]
        private bool m_CompleteShadowTutorial; // Disables Shadow's tutorial script to allow player Input
        [UnityEngine.SerializeField]
        private bool m_CompleteBossTutorial; // Disables Boss's tutorial script to allow player Input
        
        /// <summary>
        /// Shared by every instance and resolved by name on the first Spawn only; later calls reuse
        /// it even if a different prefabPool is passed.
        /// </summary>
        static nwPrefabPool.PoolIdentifier s_triggerPool = null;        
        [UnityEngine.HideInInspector]
        public FTUEActionTelemetryEvent m_ftueEvent = null;

        /// <summary>
        /// Double dispatch: the visitor gets this concrete type through its Visit overload.
        /// </summary>
        public void Accept(Visitor vistior)
        {
            vistior.Visit(this);
        }

        public OverlayPageIdentifier Page { get { return m_page; } set { m_page = value; } }
        public TriggerBehaviour Behaviour { get { return m_behaviour; } set { m_behaviour = value; } }
        public bool LeftDisabled { get { return m_LeftDisabled; } set { m_LeftDisabled = value; } }
        public bool RightDisabled { get { return m_RightDisabled; } set { m_RightDisabled = value; } }
        public bool JumpDisabled { get { return m_JumpDisabled; } set { m_JumpDisabled = value; } }
        public bool RollDisabled { get { return m_RollDisabled; } set { m_RollDisabled = value; } }
        public bool SetToMiddleLane { get { return m_SetToMiddleLane; } set { m_SetToMiddleLane = value; } }
        public bool CompleteKnucklesTutorial { get { return m_CompleteKnucklesTutorial; } set { m_CompleteKnucklesTutorial = value; } }
        public bool CompleteShadowTutorial { get { return m_CompleteShadowTutorial; } set { m_CompleteShadowTutorial = value; } }
        public bool CompleteBossTutorial { get { return m_CompleteBossTutorial; } set { m_CompleteBossTutorial = value; } }

        /// <summary>
        /// Every configurable property is copied field by field because the pooled clone may still
        /// hold values from an earlier use. The clone is reparented last, keeping its world
        /// position through SetParent's default.
        /// </summary>
        public static OverlayTrigger Spawn(OverlayTrigger source, nwPrefabPool prefabPool, Transform parent)
        {
            if (s_triggerPool == null)
            {
                s_triggerPool = prefabPool.GetPool("OverlayTrigger");
            }
            GameObject clone = prefabPool.Spawn(s_triggerPool);
            
            OverlayTrigger trigger = clone.GetComponent<OverlayTrigger>();
            trigger.Page = source.Page;
            trigger.Behaviour = source.Behaviour;
            trigger.LeftDisabled = source.LeftDisabled;
            trigger.RightDisabled = source.RightDisabled;
            trigger.JumpDisabled = source.JumpDisabled;
            trigger.RollDisabled = source.RollDisabled;
            trigger.SetToMiddleLane = source.SetToMiddleLane;
            trigger.CompleteKnucklesTutorial = source.CompleteKnucklesTutorial;
            trigger.CompleteShadowTutorial = source.CompleteShadowTutorial;
            trigger.CompleteBossTutorial = source.CompleteBossTutorial;
            trigger.transform.SetParent(parent);

            // Three cases. If the template has telemetry, the clone's existing component is reused
            // or a new one is added, then five fields are copied. If the template has none but the
            // clone kept one from earlier pool use, it is destroyed and the reference cleared.
            // Otherwise nothing happens.
            var sourceFTUEEvent = source.gameObject.GetComponent<FTUEActionTelemetryEvent>();
            if(sourceFTUEEvent != null)
            {
                if (trigger.m_ftueEvent == null)
                    trigger.m_ftueEvent = trigger.gameObject.AddComponent<FTUEActionTelemetryEvent>();
                trigger.m_ftueEvent.StepName = sourceFTUEEvent.StepName;
                trigger.m_ftueEvent.StepID = sourceFTUEEvent.StepID;
                trigger.m_ftueEvent.EventPriority = sourceFTUEEvent.EventPriority;
                trigger.m_ftueEvent.RequiresFTUEToBeActive = sourceFTUEEvent.RequiresFTUEToBeActive;
                trigger.m_ftueEvent.PhaseToSendOn = sourceFTUEEvent.PhaseToSendOn;
            }
            else if (trigger.m_ftueEvent != null)
            {
                // Unity destroys the component later in the frame, so the field is nulled at once
                // to keep Trigger from firing it.
                Destroy(trigger.m_ftueEvent);
                trigger.m_ftueEvent = null;
            }
            
            return trigger;
        }

        public void Trigger()
        {
            // This early return skips everything below, including the flag updates and telemetry,
            // so a trigger passed while input is locked has no effect.
            if (!Team.Instance.CurrentCharacter.EnableInput)
                return;
            
            // An invalid page skips only the overlay step; tutorial, lane, flag and telemetry
            // handling still run.
            if ( Page != OverlayPageIdentifier.invalid )
            { 
                if( Behaviour == TriggerBehaviour.OpenPage )
                {
                    // Hides the knuckle_slam page first so that page and the new one are not shown
                    // together.
                    if (OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.knuckle_slam)) 
                    {
                        OverlaySystem.Instance.HidePage(OverlayPageIdentifier.knuckle_slam);
                    }
                    OverlaySystem.Instance.ShowPage(Page);
                }
                else
                {
                    OverlaySystem.Instance.HidePage(Page);
                }
            }

            if (CompleteKnucklesTutorial)
                MonoSingleton<FTUEManager>.Instance.CompleteKnucklesTutorial();

            if (CompleteShadowTutorial)
                MonoSingleton<FTUEManager>.Instance.CompleteShadowTutorial();

            if (CompleteBossTutorial)
                MonoSingleton<FTUEManager>.Instance.CompleteBossTutorial();

            if (SetToMiddleLane)
            {
                // These are two separate checks, and the lane is read again for the second. A
                // runner in Right is sent Left, and a runner in Left is sent Right. Middle
                // triggers neither.
                if (Team.Instance.CurrentCharacter.TrackRunner.GetCurrentLane() == TrackPiece.Lane.Right)
                {
                    Team.Instance.CurrentCharacter.TrackRunner.SwitchLanes(TrackRunner.Direction.Left, true);
                }
                if (Team.Instance.CurrentCharacter.TrackRunner.GetCurrentLane() == TrackPiece.Lane.Left)
                {
                    Team.Instance.CurrentCharacter.TrackRunner.SwitchLanes(TrackRunner.Direction.Right, true);
                }
            }
            

            // These are assigned whether true or false, so a trigger with all four cleared lifts
            // any restriction an earlier trigger set.
            MonoSingleton<FTUEManager>.Instance.LeftDisabled = m_LeftDisabled;
            MonoSingleton<FTUEManager>.Instance.RightDisabled = m_RightDisabled;
            MonoSingleton<FTUEManager>.Instance.JumpDisabled = m_JumpDisabled;
            MonoSingleton<FTUEManager>.Instance.RollDisabled = m_RollDisabled;

            // Fired last, after the overlay, tutorial, lane and input changes have been applied.
            if (m_ftueEvent != null)
            {
                m_ftueEvent.TriggerFTUEActionTelemetryEvent();
            }
        }
    }
}
