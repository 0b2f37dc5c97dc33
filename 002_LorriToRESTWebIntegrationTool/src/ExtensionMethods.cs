/*
 * Forces a UI element to process pending render work, and defines the serializable record of a
 * saved integration: its XML file path, ID, name and key combination. The record builds its own
 * menu label from those keys. When it runs, it loads the full FunctionKey definition from its
 * file, can bring a window to the front first, and then fires the integration. Any failure during
 * a run is logged and shown to the user instead of being thrown.
 */
using System;
using System.Windows.Threading;
using System.Windows;
using System.Runtime.InteropServices;
using WpfMessageBox = System.Windows.MessageBox;
using KCLibs.components;
using System.Xml.Serialization;
using System.Windows.Controls;
using LorriTo.REST.WCIT.FunctionKeyObject;
using KCLibs.components.Hotkey;
using CGLibs.Serialization.Convertor;
using Keys = System.Windows.Forms.Keys;

namespace LorriTo.REST.WebIntegrationTool
{
    /// <summary>
    /// Extension methods for UI elements.
    /// </summary>
    static class ExtensionMethods
    {
        /// <summary>
        /// Calling this no-op with Invoke at Render priority blocks the caller until operations
        /// queued at that priority or higher have run, which updates the element on screen.
        /// </summary>
        private static Action EmptyDelegate = delegate () { };

        /// <summary>
        /// Extension method that lets the element's dispatcher process pending render work
        /// </summary>
        /// <param name="uiElement"></param>
        public static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }
    }
    /// <summary>
    /// Stored file location and hotkey of a saved web integration.
    /// </summary>
    [Serializable]
    public class StoredObject
    {
        private string _menuname;
        private string path;

        /// <summary>
        /// Win32 call used by executeIntegration to bring the given window to the front before the
        /// integration runs.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// XML serialization needs this parameterless constructor. It starts the record with no
        /// modifiers, F1 as the key, ID -1 and empty strings.
        /// </summary>
        public StoredObject()
        {
            this.Path = "";
            this.ID = -1;
            this.Name = "";
            this.AdditionalKey = FunctionKey.AdditionalKeys.None;
            this.AdditionalKey1 = FunctionKey.AdditionalKeys.None;
            this.AdditionalKey2 = FunctionKey.AdditionalKeys.None;
            this.FKey = Keys.F1;
        }

        public StoredObject(string in_Path, int in_ID, string in_Name, FunctionKey.AdditionalKeys in_AdditionalKey, FunctionKey.AdditionalKeys in_AdditionalKey1, FunctionKey.AdditionalKeys in_AdditionalKey2, Keys in_Fkey)
        {
            Path = in_Path;
            ID = in_ID;
            Name = in_Name;
            this.AdditionalKey = in_AdditionalKey;
            this.AdditionalKey1 = in_AdditionalKey1;
            this.AdditionalKey2 = in_AdditionalKey2;
            this.FKey = in_Fkey;
        }
        /// <summary>
        /// Every assigned path, including those read back from XML, has each occurrence of
        /// WebIntegrationTool rewritten, and a null value throws.
        /// </summary>
        public string Path { get { return path; } set { path = value.Replace("WebIntegrationTool", "Web Client Integration Tool"); } }
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The label lists each non-None modifier followed by '+', then the key, then ' : ' and the
        /// name, and the digit keys D0 to D9 drop their leading D. Example: Ctrl, None and Alt with
        /// D5 and the name Invoice give 'Ctrl+Alt+5 : Invoice'.
        /// </summary>
        public string MenuName { get { return ($"{(this.AdditionalKey == FunctionKey.AdditionalKeys.None ? "" : this.AdditionalKey.ToString())}{(this.AdditionalKey == FunctionKey.AdditionalKeys.None ? "" : "+")}{(this.AdditionalKey1 == FunctionKey.AdditionalKeys.None ? "" : this.AdditionalKey1.ToString())}{(this.AdditionalKey1 == FunctionKey.AdditionalKeys.None ? "" : "+")}{(this.AdditionalKey2 == FunctionKey.AdditionalKeys.None ? "" : this.AdditionalKey2.ToString())}{(this.AdditionalKey2 == FunctionKey.AdditionalKeys.None ? "" : "+")}{(this.FKey >= Keys.D0 && this.FKey <= Keys.D9 ? this.FKey.ToString().Substring(1) : this.FKey.ToString())} : {this.Name}"); }
            set { _menuname = value; } }
        public FunctionKey.AdditionalKeys AdditionalKey { get; set; }
        public FunctionKey.AdditionalKeys AdditionalKey1 { get; set; }
        public FunctionKey.AdditionalKeys AdditionalKey2 { get; set; }
        public Keys FKey { get; set; }

        /// <summary>
        /// The definition is read from Path again on every call, so edits to that file take effect
        /// without registering the hotkey again.
        /// </summary>
        public void executeIntegration(object sender, EventArgs e, IntPtr topWinHandle)
        {
            try
            {
                FunctionKey fkey = Translate.FromXmlFile<FunctionKey>(Path);
                // A zero handle skips the focus change, as happens for the hotkey handlers
                // registered in Shared.
                if (topWinHandle != IntPtr.Zero)
                    SetForegroundWindow(topWinHandle);
                fkey.hotKeyPressed();
            }
            catch (System.Exception ex)
            {
                // A missing or unreadable file ends up here, where it is logged with the full
                // exception chain and shown to the user.
                LoggerProject.Logger.writeLog(Resources.main.failExecuteIntegrationLog, ex.FullStack());
                System.Windows.MessageBox.Show(string.Format(Resources.main.failExecuteIntegrationDisp,ex.Message));
            }
        }
        public override string ToString()
        {
            // Example: the name Invoice with ID 7 gives 'Name: Invoice, ID: 7'.
            return string.Format("Name: {0}, ID: {1}", Name, ID);
        }
    }
}
