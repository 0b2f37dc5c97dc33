/*
 * Builds a read-only, scrollable RichTextBox holding the RTF license file found beside the
 * executing assembly.
 */
namespace AlvaDex.BootStrap.UX.Readers
{

    using System.IO;
    using System.Text;
    using System.Reflection;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    class LicenseRtfReader
    {

        public LicenseRtfReader()
        {
        }

        private string GetFallbackLicenseFilePath()
        {
            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(directory, "license.rtf");
        }
        public RichTextBox GetLicenseBox()
        {
            var path = GetFallbackLicenseFilePath();

            // The file text is re-encoded with the system default code page into a stream, which
            // TextRange.Load parses as RTF into a new FlowDocument. A missing file makes
            // File.ReadAllText throw, and nothing here catches it.
            MemoryStream stream = new MemoryStream(Encoding.Default.GetBytes(File.ReadAllText(path)));
            var doc = new FlowDocument();
            TextRange documentTextRange = new TextRange(doc.ContentStart, doc.ContentEnd);
            documentTextRange.Load(stream, DataFormats.Rtf);
            
            return new RichTextBox(doc) { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, IsReadOnly = true, FontSize = 2, FontWeight = FontWeights.Light };
        
        }
    }
}
