using System.Windows;

namespace AlvaDex.BootStrap.UX
{
    /// <summary>
    /// A page that the engine view shows.
    /// </summary>
    public interface IVisualPageContent
    {
        FrameworkElement Page { get; }

        string PageName { get; }

        void Initialize(EngineModel Model);

        /// <summary>
        /// False when the page is to be skipped.
        /// </summary>
        bool OnBeforeShowPage();
    }
}
