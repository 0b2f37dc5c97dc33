// Stand-in for the outside library KCLibs.components (EnumHelper), which no package registry serves.
// Only the member that the project calls is here.
using System;
using System.Reflection;

namespace KCLibs.components
{
    public static class EnumHelper
    {
        /// <summary>
        /// The text of the resource named name in the strongly typed resource class resources.
        /// </summary>
        public static string GetResource(string name, Type resources)
        {
            return (string)resources.GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
        }
    }
}
