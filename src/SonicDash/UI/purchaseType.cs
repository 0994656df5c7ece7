/*
 * Four payment kinds: Rings is the default 0 and IgnorePayment is 3.
 */
using UnityEngine;

namespace SonicDash.UI
{
    public enum purchaseType
    {
        Rings,
        RedRings,
        Money,
        IgnorePayment
    };
}
