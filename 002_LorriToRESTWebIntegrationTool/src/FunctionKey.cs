using System;
using System.Diagnostics;
using System.Windows.Forms;
using KCLibs.components.Hotkey;
using LorriTo.REST.WebIntegrationTool;

namespace LorriTo.REST.WCIT.FunctionKeyObject
{
    /// <summary>
    /// One saved web integration: the web address it opens and the hotkey that runs it. Saved as
    /// XML at the path that Shared.addWebIntegration returns.
    /// </summary>
    [Serializable]
    public class FunctionKey
    {
        /// <summary>
        /// The extra keys that may be held with FKey.
        /// </summary>
        public enum AdditionalKeys
        {
            None,
            Ctrl,
            Alt,
            Windows
        }

        public FunctionKey()
        {
            this.Name = "";
            this.Url = "";
            this.FKey = Keys.F1;
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public Keys FKey { get; set; }
        public AdditionalKeys AdditionalKey { get; set; }
        public AdditionalKeys AdditionalKey1 { get; set; }
        public AdditionalKeys AdditionalKey2 { get; set; }
        /// <summary>
        /// The web address that the integration opens.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Registers FKey with the extra keys as a global hotkey; throws when the combination can't
        /// be registered.
        /// </summary>
        public GlobalHotkeyComponent createHotkey()
        {
            GlobalHotkeyComponent hotkey = new GlobalHotkeyComponent();
            hotkey.HotKey = this.FKey;
            hotkey.Modifier.ModifierFlags = Shared.ModFlag(this.AdditionalKey) | Shared.ModFlag(this.AdditionalKey1) | Shared.ModFlag(this.AdditionalKey2);
            hotkey.StartHotKeyListener();
            return hotkey;
        }

        /// <summary>
        /// Runs the integration: opens Url with the system's default handler.
        /// </summary>
        public void hotKeyPressed()
        {
            Process.Start(this.Url);
        }
    }
}
