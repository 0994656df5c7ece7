/*
 * A component that only holds two material arrays and a suffix string as inspector data.
 */
using UnityEngine;

namespace SonicDash.Utils
{
		public class MultiExporterMaterials : MonoBehaviour
		{
				public Material[] m_originalMaterials;
				public Material[] m_replacementMaterials;
				public string m_suffix = string.Empty;
		}
}
