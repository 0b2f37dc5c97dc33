// Stand-in for the outside library KCLibs.components (EnumHelper), which no package registry serves.
// Only the member that the project calls is here.
using System;
using System.Reflection;

namespace KCLibs.components
{
    public static class EnumHelper
    {
        /// <summary>
        /// The text of the resource named name in the strongly typed resource class resources;
        /// null when that class has no such resource.
        /// </summary>
        public static string GetResource(string name, Type resources)
        {
            PropertyInfo property = resources.GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return property == null ? null : (string)property.GetValue(null);
        }
    }
}
