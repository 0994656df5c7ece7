/*
 * Shades a graphic's gradient in a character's team colours.
 */
using SonicDash.Constants;
using SonicDash.Player;
using SonicDash.Player.Components;
using UnityEngine;

namespace SonicDash.UI.Content
{
    /// <summary>
    /// Looks up the character's team-swap information and copies its start and end gradient colours
    /// onto this object's Gradient component.
    /// </summary>
    [RequireComponent(typeof(global::Gradient))]
    public class TeamColouriserGradient : MonoBehaviour
    {
        public void Colourise(CharacterDefines.Type character)
        {
            TeamSwapCharacterInformation info = CharacterInformationController.Instance.GetTeamSwapCharacterInformation(character);
            // RequireComponent keeps a Gradient on this object, so GetComponent finds one.
            global::Gradient gradient = GetComponent<global::Gradient>();
            gradient.StartColour = info.GradientStart;
            gradient.EndColour = info.GradientEnd;
        }
    }
}
