/*
 * Exposes one public method that freezes the game through the Team singleton.
 */
using UnityEngine;
using SonicDash.Player;

public class CharacterSwitchEvents : MonoBehaviour
{
    public void StartLoadingNextZone()
    {
        Team.Instance.FreezeGame ();
    }
}
