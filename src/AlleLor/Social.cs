/*
 * Social's Init is an empty hook and changes no state.
 */
using UnityEngine;

namespace AlleLor
{
	public class Social
	{	
		public static void Init()
		{
			// Do nothing.		
		}
		
	}
}
