using System.Windows;

namespace LorriTo.REST.WebIntegrationTool
{
    /// <summary>
    /// The tool's start: opens MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
