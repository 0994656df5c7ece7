/*
 * Abstract runtime state of one owned sprite, pairing its Sprite data with a SpriteBehaviour.
 * Subclasses supply price and images, and durables also supply level packing and reset. The
 * in-game object and its active effect are attached by OnSpriteInstanceLoad and cleared by
 * OnSpriteInstanceUnload. SetEffectActive records the active flag at any time but toggles the
 * effect object only while both are attached. OnChangedFunc is set from outside and invoked by
 * subclasses.
 */
namespace SonicDash.Sprites
{
    using SonicDash.Constants;
	using SonicDash.Extensions;
    using SonicDash.SpriteBehaviour;
    using SonicDash.Utils;
    using System;
    using UnityEngine;

    public abstract class SpriteInstance
    {
        private Sprite m_parent = null;
        private SpriteBehaviour m_parentBehaviour = null;

        private GameObject m_inGameInstance = null;
        private ParticleSystem m_inGameActiveEffect = null;

        private bool m_behaviourActive = false;

        public SpriteInstance(Sprite parent, SpriteBehaviour parentBehaviour)
        {
            m_parent = parent;
            m_parentBehaviour = parentBehaviour;

            OnChangedFunc = null;
        }

	    public Sprite Parent
	    {
		    get { return m_parent; }
	    }

        public SpriteDefines.SpriteType Type
        {
            get { return m_parent.Type; }
        }

        public SpriteBehaviour Behaviour
        {
            get { return m_parentBehaviour; }
        }

        public virtual void Reset(PlayerStateWriter writer)
        {
        }

        /// <summary>
        /// Default of 0 for sprites with no saved state; DurableSpriteInstance returns its level
        /// here.
        /// </summary>
        public virtual int PackData()
        {
            return 0;
        }

        /// <summary>
        /// Durables return their level and consumables their rank; other types get 0.
        /// </summary>
        public virtual int GetAbstractLevel()
        {
            return 0;
        }

        public abstract int RingBreakdownValue
        {
            get;
        }

        /// <summary>
        /// Stores the references only and leaves the effect's active state as it is.
        /// </summary>
        public void OnSpriteInstanceLoad(GameObject inGameInstance, ParticleSystem inGameActiveEffect)
        {
            m_inGameInstance = inGameInstance;
            m_inGameActiveEffect = inGameActiveEffect;
        }

        public void OnSpriteInstanceUnload()
        {
            m_inGameInstance = null;
            m_inGameActiveEffect = null;
        }

        public bool IsActive()
        {
            return m_behaviourActive;
        }

        /// <summary>
        /// Acts only when the state changes. The flag is updated even when nothing is loaded, but
        /// the effect object is switched only if both references pass Unity's object check, under
        /// which destroyed objects count as missing.
        /// </summary>
        public void SetEffectActive(bool active)
        {
            if (m_behaviourActive != active)
            {
                m_behaviourActive = active;

                if (m_inGameInstance && m_inGameActiveEffect)
                {
                    m_inGameActiveEffect.gameObject.SetActive(active);
                }
            }
        }

        public abstract UnityEngine.Sprite DisplayImage
        {
            get;
        }
        
        public abstract UnityEngine.Sprite DisplayImageEvolved
        {
            get;
        }

        public abstract UnityEngine.Sprite ButtonImage
        {
            get;
        }

        /// <summary>
        /// The getter is protected, so only subclasses can read and invoke the handler, as Reset
        /// and CompleteUpgrade do with the writer.
        /// </summary>
        public SpriteInstanceChangedFunc OnChangedFunc
        {
            protected get;
            set;
        }

    }
}
