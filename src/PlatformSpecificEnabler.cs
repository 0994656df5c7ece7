/*
 * Sets its GameObject active or inactive once in Awake from a platform bitmask and a flag. The
 * check always tests the Android bit of m_platform.
 */
using UnityEngine;

public class PlatformSpecificEnabler : MonoBehaviour
{
    /// <summary>
    /// Each value is a distinct bit, so several can be combined in m_platform through the BitMask
    /// inspector attribute.
    /// </summary>
    public enum Platform
    {
        Android = 1 << 0,
        iOS = 1 << 1,
        AmazonUnderground = 1 << 2
    }

    [SerializeField,  BitMask(typeof(Platform))]
    private Platform m_platform = Platform.Android;

    [SerializeField]
    private bool m_enabled = true;

    void Awake()
    {
        PlatformSpecificEnabler.Platform android = PlatformSpecificEnabler.Platform.Android;
        // With the Android bit set, the object takes m_enabled. Without it, the object takes the
        // opposite, so m_enabled false with the bit clear leaves the object active.
        if( ((m_platform & android) == android) )
        {
            gameObject.SetActive( m_enabled );
        } else
        {
            gameObject.SetActive( !m_enabled );
        }
    }
}
