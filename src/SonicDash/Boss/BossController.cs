using UnityEngine;

using SonicDash.Objects;
using SonicDash.Track;
using SonicDash.Utils;

namespace SonicDash.Boss
{
    //!  BossController class to provide the access to gameobjects that participates into the Boss battle
    public class BossController : MonoBehaviour
    {
        BossEggmanBehaviour m_eggmanBoss = null;

        public BossEggmanBehaviour EggmanBehaviour { get { return m_eggmanBoss; } }
        public BossEggmanWeaponController EggmanWeaponController { get { return m_eggmanBoss.WeaponController; } }
        public BossMovementController MovementController { get { return m_eggmanBoss.MovementController; } }
        public BossEggmanEffectsController EffectsController { get { return m_eggmanBoss.EffectsController; } }

        // Finds the boss behaviour on this game object and optionally starts it.
        public void Initialise(bool startBehaviour)
        {
            m_eggmanBoss = GetComponent<BossEggmanBehaviour>();
            if (startBehaviour)
            {
                m_eggmanBoss.StartBehaviour();
            }
        }

        #region Templates access
        public TrackGeneratorTemplates GetBossTemplates()
        {
            return GetComponent<TrackGeneratorTemplates>();
        }

        public SpeedDescriptor GetSpeedDescriptor()
        {
            return GetComponent<SpeedDescriptor>();
        }
        #endregion

        #region Delegate methods

        // Removes a mine from the weapon controller's registry
        public void RemoveMinePosition(BossMine mine)
        {
            if (m_eggmanBoss != null)
            {
                m_eggmanBoss.WeaponController.RemoveMinePosition(mine);
            }
        }

        // Adds a mine to the weapon controller's registry
        public void AddMinePosition(BossMine mine)
        {
            if(m_eggmanBoss != null)
            {
                m_eggmanBoss.WeaponController.AddMinePosition(mine);
            }
        }
        #endregion
    }
}
