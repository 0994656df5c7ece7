/*
 * Declares a void callback that takes only a PlayerStateWriter.
 */
using UnityEngine;

namespace SonicDash.Inventory
{
    public delegate void PurchaseDelegate(PlayerStateWriter writer);
}
