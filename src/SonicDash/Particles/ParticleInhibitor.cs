/*
 * Marks particle effects of prefabs loaded from asset bundles that are held back on devices that
 * can't afford them; StrippingHelper refers to it so the build keeps the class.
 */
using UnityEngine;

namespace SonicDash.Particles
{
    public class ParticleInhibitor : MonoBehaviour
    {
    }
}
