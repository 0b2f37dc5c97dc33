/*
 * Replaces the CircularProgressThemeDictionary merged into an element's resources. The new
 * dictionary, if a Uri is given, is inserted first. Then every other dictionary of that type is
 * removed, so at most one remains. A null Uri removes them all. Merged dictionaries of other types
 * are left untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AlvaDex.BootStrap.UX.Controls.Progress
{
    /// <summary>ThemeManager for dynamically allocating themes</summary>
    internal class CircularProgressThemeSelector
    {

        /// <summary>Switches the Dictionary</summary>
        public static void ApplyTheme(FrameworkElement targetElement, Uri dictionaryUri)
        {
            if (targetElement == null)
            {
                // don't bother
                return;
            }

            // preserve reference to dictionary we're using
            CircularProgressThemeDictionary newDictionary = null;

            if (dictionaryUri != null)
            {
                newDictionary = new CircularProgressThemeDictionary();
                newDictionary.Source = dictionaryUri;
                // Inserted at index 0, the lowest-precedence merged slot, since later merged
                // dictionaries win lookups.
                targetElement.Resources.MergedDictionaries.Insert(0, newDictionary);
            }

            // sweep away any dictionaries we previously loaded
            List<CircularProgressThemeDictionary> obsoleteDictionaries = targetElement.Resources.MergedDictionaries
                .OfType<CircularProgressThemeDictionary>()
                .ToList();
            foreach (CircularProgressThemeDictionary dictionaryToRemove in obsoleteDictionaries)
            {
                // Reference comparison keeps only the instance just added.
                if (!ReferenceEquals(newDictionary, dictionaryToRemove))
                {
                    targetElement.Resources.MergedDictionaries.Remove(dictionaryToRemove);
                }
            }
        }

    }
}
