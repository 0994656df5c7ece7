/*
 * Empty class; any behaviour comes from its MonoSingleton base.
 */
using UnityEngine;

using SonicDash.Player;

namespace SonicDash.Inventory
{
	public class Currency : MonoSingleton<Currency> 
	{
	}
}
