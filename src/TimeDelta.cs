/*
 * Frame time steps: Independent is the last frame's step unaffected by the time scale.
 */
using UnityEngine;

public static class TimeDelta
{
    public static float Independent
    {
        get { return Time.unscaledDeltaTime; }
    }
}
