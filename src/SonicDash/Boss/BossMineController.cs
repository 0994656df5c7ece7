/*
 * The part of a boss mine that the runner's near-miss and collision checks visit; the permanent and
 * interactable kinds derive from it.
 */
using UnityEngine;

namespace SonicDash.Boss
{
    public class BossMineController : MonoBehaviour
    {
    }
}
