/*
 * A template section: a run of template segments generated one after the other, and the lowest
 * difficulty at which the random generation may pick it.
 */
using UnityEngine;
using SonicDash.Track;

namespace SonicDash.Templates
{
    public class TemplateSection : ScriptableObject
    {
        public TemplateSegment[] m_templateSegments = null;
        public int m_minDifficulty = 1;

        public static TemplateSection Load(string name)
        {
            TemplateSection section = Resources.Load<TemplateSection>("Track/Sections/" + name);
            if (section != null)
            {
                section.name = name;
            }
            return section;
        }

        // The kind of fork the section holds, or Normal when it has none.
        public TrackSegment.Type ContainsJuntion()
        {
            for (int i = 0; i < m_templateSegments.Length; ++i)
            {
                if (m_templateSegments[i].m_type >= TrackSegment.Type.ForkLeft)
                {
                    return m_templateSegments[i].m_type;
                }
            }
            return TrackSegment.Type.Normal;
        }
    }
}
