/*
 * A void callback with the same PlayerStateWriter-only signature as PurchaseDelegate.
 */
using UnityEngine;
using SonicDash.Inventory;

namespace SonicDash.Sprites
{
	public delegate void SpriteInstanceChangedFunc(PlayerStateWriter writer);
}
