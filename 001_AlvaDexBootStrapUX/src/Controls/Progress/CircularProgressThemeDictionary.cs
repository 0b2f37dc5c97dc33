using System.Windows;

namespace AlvaDex.BootStrap.UX.Controls.Progress
{
    /// <summary>styles and themes</summary>
    internal class CircularProgressThemeDictionary : ResourceDictionary
    {
        /// <summary>ctor</summary>
        public CircularProgressThemeDictionary()
        {
        }
    }
}
