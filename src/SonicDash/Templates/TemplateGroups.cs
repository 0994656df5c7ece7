/*
 * The named groups of track templates. Each group is a TemplateSectionList under Resources/Track/,
 * named as the group; an event's Track parameter names the group its run uses.
 */
using System;

namespace SonicDash.Templates
{
    public static class TemplateGroups
    {
        public enum Group
        {
            NONE,
            Standard,
            Junctions,
            Boss,
            Rails,
            Enerbeam,
            Event,
        }

        public static string GetNameForGroup(Group group)
        {
            return group.ToString();
        }

        public static bool TryGetGroupForParameter(string parameter, out Group group)
        {
            if (!string.IsNullOrEmpty(parameter) && Enum.TryParse(parameter.Trim(), true, out group) && group != Group.NONE)
            {
                return true;
            }
            group = Group.NONE;
            return false;
        }
    }
}
