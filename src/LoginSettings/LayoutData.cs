/*
 * Plain data pairing a layout id with a theme id, and a map that lists layouts.
 */
using System.Collections.Generic;

namespace BoardKings.LoginSettings
{
    public class LayoutData
    {
        public LayoutData()
        {
        }

        public string Id { get; set; }

        public int ThemeId { get; set; }
    }

    public class LayoutMap
    {
        public LayoutMap()
        {
        }

        /// <summary>
        /// The parameterless constructor does not create the list, so it stays null until it is
        /// assigned.
        /// </summary>
        public List<LayoutData> Layouts { get; set; }
    }
}
