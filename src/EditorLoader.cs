/*
 * A developer-only scene object: when present with m_forceBoss set, GameFlow loads the boss on every
 * run.
 */
using UnityEngine;

public class EditorLoader : MonoBehaviour
{
    public bool m_forceBoss;
}
