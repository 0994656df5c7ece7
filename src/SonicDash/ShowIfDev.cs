/*
 * Deactivates its game object as soon as Awake runs, without checking any condition.
 */
using UnityEngine;

namespace SonicDash
{
	public class ShowIfDev : MonoBehaviour
	{
		void Awake()
		{
			gameObject.SetActive(false);
		}

	}
}
