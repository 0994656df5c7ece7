using UnityEngine;

namespace SonicDash.Boss
{
    //! Provides means to control Eggman animations
    public class BossEggmanAnimationController : MonoBehaviour
    {
        [SerializeField] private Animator m_animator = null;

        private int m_onOutroTaunt = Animator.StringToHash("OnOutroTaunt");
        private int m_onTakeHit = Animator.StringToHash("OnTakeHit");
        private int m_onTakeHitIndex = Animator.StringToHash("OnTakeHitIndex");
        private int m_onFire = Animator.StringToHash("OnFire");
        private int m_introTaunt = Animator.StringToHash("OnIntro");
        private int m_canFire = Animator.StringToHash("CanFire");
        private int m_canFireMultiple = Animator.StringToHash("CanFireMultiple");

        [SerializeField] private int m_maxTakeHitVariants = 4;

        //Trigger outro taunt
        public void TriggerOutro()
        {
            SetTrigger(m_onOutroTaunt);
        }

        //Trigger eggman take hit animation
        public void TriggerTakeHit(int ramdomValue)
        {
            // picks the take hit variant from the given value modulo the number of variants
            SetInt(m_onTakeHitIndex, ramdomValue % m_maxTakeHitVariants);

            SetTrigger(m_onTakeHit);
        }

        //Trigger eggman firing animations
        public void TriggerFire()
        {
            SetTrigger(m_onFire);
        }

        //Trigger intro taunt
        public void TriggerIntro()
        {
            SetTrigger(m_introTaunt);
        }

        //Makes transitioning to the firing animation possible
        public void SetCanFire(bool canFire)
        {
            SetBool(m_canFire, canFire);
        }

        public void SetCanFireMultiple(bool canFireMultiple)
        {
            SetBool(m_canFireMultiple, canFireMultiple);
        }

        // Sets animator float value of specific hash 
        private void SetFloat(int hash, float val)
        {
            if (m_animator != null)
            {
                m_animator.SetFloat(hash, val);
            }
        }

        // Sets animator int value of specific hash 
        private void SetInt(int hash, int val)
        {
            if (m_animator != null)
            {
                m_animator.SetInteger(hash, val);
            }
        }

        // Sets animator bool value of specific hash 
        private void SetBool(int hash, bool val)
        {
            if (m_animator != null)
            {
                m_animator.SetBool(hash, val);
            }
        }

        // Sets animator trigger of specific hash 
        private void SetTrigger(int hash)
        {
            if (m_animator != null)
            {
                m_animator.SetTrigger(hash);
            }
        }
        
    }
}
