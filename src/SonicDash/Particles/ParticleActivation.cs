/*
 * Marks particle effects of prefabs loaded from asset bundles that are switched on with their
 * object; StrippingHelper refers to it so the build keeps the class.
 */
using UnityEngine;

namespace SonicDash.Particles
{
    public class ParticleActivation : MonoBehaviour
    {
    }
}
