/*
 * A group of track template sections (Resources/Track/<group>.json). It names its sections, which
 * are loaded from Resources/Track/Sections/<name>.json the first time Templates is read.
 */
using UnityEngine;

namespace SonicDash.Templates
{
    public class TemplateSectionList : ScriptableObject
    {
        [SerializeField]
        private string[] m_sections = null;
        private TemplateSection[] m_templates = null;

        public TemplateSection[] Templates
        {
            get
            {
                if (m_templates == null)
                {
                    m_templates = new TemplateSection[m_sections.Length];
                    for (int i = 0; i < m_sections.Length; ++i)
                    {
                        m_templates[i] = TemplateSection.Load(m_sections[i]);
                    }
                }
                return m_templates;
            }
        }
    }
}
