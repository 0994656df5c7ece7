/*
 * Lets a character carry its own swap settings in place of the shared defaults.
 */
using UnityEngine;

namespace SonicDash.Player.Components
{
    public class CharacterSwapControllerParametersOverride : MonoBehaviour
    {
        [SerializeField]
        public CharacterSwapControllerParameters m_characterSwapParameters;
    }
}
