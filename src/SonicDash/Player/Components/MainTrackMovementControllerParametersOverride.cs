/*
 * Lets a scene object carry its own set of main-track movement values.
 */
namespace SonicDash.Player.Components
{
    using UnityEngine;

    public class MainTrackMovementControllerParametersOverride : MonoBehaviour
    {
        [SerializeField] public MainTrackMovementControllerParameters  m_mainTrackMovementParameters;
    }
}
