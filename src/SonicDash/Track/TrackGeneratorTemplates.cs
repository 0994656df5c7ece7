/*
 * Loads a group's TemplateSectionList from Resources under "Track/" plus the group's name. It does
 * this either for this component's serialized group when Start runs, or, through the static
 * helpers, for any group or track parameter, handing the loaded list to a TrackGenerator.
 */
using UnityEngine;
using SonicDash;
using SonicDash.Utils;
using SonicDash.Templates;
using SonicDash.Player;

namespace SonicDash.Track
{
	public class TrackGeneratorTemplates : MonoBehaviour
	{
		/// <summary>
		/// Set once the load attempt in LoadTemplates has run, even when Resources.Load found
		/// nothing and TemplateSections is null.
		/// </summary>
		public bool IsLoaded { get; private set; }

		[SerializeField]
		private TemplateGroups.Group m_group;
		private TemplateSectionList m_list;

		public TemplateSectionList TemplateSections
		{
			get
			{
				return m_list;
			}
		}

		void Start()
		{
			LoadTemplates();
		}

		void LoadTemplates()
		{
			string path = string.Format("{0}{1}", "Track/", TemplateGroups.GetNameForGroup(m_group));

			m_list = Resources.Load<TemplateSectionList>(path);
			IsLoaded = true;
		}

		/// <summary>
		/// Maps the parameter string to a group; an unknown parameter returns false without loading
		/// anything.
		/// </summary>
		public static bool TryLoadTrackTemplatesIntoGenerator(string trackParamter, TrackGenerator generator)
		{
			TemplateGroups.Group group;
			bool result = TemplateGroups.TryGetGroupForParameter(trackParamter, out group);

			if (result)
			{
				return TryLoadTrackTemplatesIntoGenerator(group, generator);
			}

			return false;
		}

		/// <summary>
		/// Returns false for Group.NONE or when no asset exists at the path. Only a found list
		/// reaches OverrideTemplates, called with true.
		/// </summary>
		public static bool TryLoadTrackTemplatesIntoGenerator(TemplateGroups.Group group, TrackGenerator generator)
		{

			if (group != TemplateGroups.Group.NONE)
			{

				string path = string.Format("{0}{1}", "Track/", TemplateGroups.GetNameForGroup(group));
 
				TemplateSectionList list = Resources.Load<TemplateSectionList>(path);

				if (list)
				{
					generator.OverrideTemplates(list, true);
					return true;
				}
			}

			return false;
		}

	}
}
