/*
 * A component that only holds a suffix string as inspector data.
 */
using UnityEngine;

namespace SonicDash.Utils
{
		public class MultiExporterObjects : MonoBehaviour
		{
				public string m_suffix = string.Empty;
		}
}
