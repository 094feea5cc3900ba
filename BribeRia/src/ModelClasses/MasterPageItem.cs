/*
 * Menu entry pairing a title and icon with the Type of page to open.
 */
using System;

namespace BribeRia.ModelClasses
{
    public class MasterPageItem
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public Type TargetType { get; set; }
    }
}
