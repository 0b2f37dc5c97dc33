/*
 * Holds process-wide state: the server connection, the current organization, UI references, the
 * list of saved integrations and the global hotkeys that are registered. It stores app data and a
 * per-organization integration list as XML under the common application data folder. Adding,
 * updating or loading integrations registers hotkeys whose handlers run the matching StoredObject.
 * These steps need a set order: organizationName and menuTree must be set before
 * deserializeObjectLocs, and that list must be loaded before add, update or initHotKeys run. The
 * hotkeys and their records are kept in step by key combination, not by ID.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DocuWare.Platform.ServerClient;
using ApplicationData;
using LorriTo.REST.WCIT.FunctionKeyObject;
using CGLibs.Serialization.Convertor;
using System.IO;
using LorriTo.REST.WebIntegrationTool.Resources;
using KCLibs.components.Hotkey;
using System.Windows.Threading;
using KCLibs.components;
using LoggerProject;

namespace LorriTo.REST.WebIntegrationTool
{
    static class Shared
    {
        /// <summary>
        /// Signature of the main-window callbacks stored in showimport and showExport.
        /// </summary>
        public delegate void performMainWindowFunction();
        public static TextBlock tipsTextblock { get; set; }
        public static AppData appdata { get; set; }
        private static string commonData;
        public static ServiceConnection dwconn { get; set; }
        public static string organizationId { get; set; }
        public static string organizationName { get; set; }
        public static TreeView menuTree { get; set; }
        public static List<StoredObject> savedIntegrationLocs { get; set; }
        public static System.Windows.Forms.NotifyIcon notifyIcon { get; set; }
        private static string _defaultTip = "";
        /// <summary>
        /// Set true by the static constructor and by serializeWebIntegrations; nothing in this
        /// class clears it.
        /// </summary>
        public static bool integrationsUpdated { get; set; }
        /// <summary>
        /// Entries are matched back to their StoredObject by key and modifier flags in
        /// disposeHotkey.
        /// </summary>
        public static List<GlobalHotkeyComponent> hotkeys { get; set; }
        public static performMainWindowFunction showimport { get; set; }
        public static performMainWindowFunction showExport { get; set; }
        static Shared()
        {
            // The path ends in '/', and every path below is plain concatenation, so the logpaths
            // values must carry their own separators.
            commonData = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/";
            integrationsUpdated = true;
            hotkeys = new List<GlobalHotkeyComponent>();
        }

        /// <summary>
        /// If the file is missing, appdata keeps its current value, which is null on first use.
        /// </summary>
        public static void deserializeAppData()
        {
            if (System.IO.File.Exists(commonData + logpaths.appDataFile))
                appdata = Translate.FromXmlFile<AppData>(commonData + logpaths.appDataFile);
        }
        public static void serializeAppData()
        {
            FileInfo fileInfo = new FileInfo(commonData + logpaths.appDataFile);
            // The directory is created before writing, so the first save works on a new machine.
            if (!fileInfo.Directory.Exists)
            {
                fileInfo.Directory.Create();
            }
            Translate.ToXmlFile<AppData>(appdata, commonData + logpaths.appDataFile, false);
        }
        public static void serializeWebIntegrations()
        {
            // An organizationName that is not set is joined in as an empty string, so the list
            // would go to a folder shared by every organization.
            string appPath = commonData + logpaths.appStoreFolder + organizationName + logpaths.webIntegrationsFolder;
            FileInfo integrationDir = new FileInfo(appPath + logpaths.wcLocsFile);
            if (!integrationDir.Directory.Exists)
                integrationDir.Directory.Create();
            Translate.ToXmlFile<List<StoredObject>>(savedIntegrationLocs, appPath + logpaths.wcLocsFile, false);
            integrationsUpdated = true;
        }
        /// <summary>
        /// On first run this writes an empty list file, so later saves and reads find one. It then
        /// binds the list to the second top-level item of menuTree, which must therefore exist.
        /// </summary>
        public static void deserializeObjectLocs()
        {
            string webIntegrationLocPath = commonData + logpaths.appStoreFolder + organizationName + logpaths.webIntegrationsFolder + logpaths.wcLocsFile;
            if (File.Exists(webIntegrationLocPath))
                savedIntegrationLocs = Translate.FromXmlFile<List<StoredObject>>(webIntegrationLocPath);
            else
            {
                FileInfo integrationDir = new FileInfo(webIntegrationLocPath);
                if (!integrationDir.Directory.Exists)
                    integrationDir.Directory.Create();
                savedIntegrationLocs = new List<StoredObject>();
                Translate.ToXmlFile<List<StoredObject>>(savedIntegrationLocs, webIntegrationLocPath, false);
            }

            ((TreeViewItem)menuTree.Items[1]).ItemsSource = savedIntegrationLocs;
            ((TreeViewItem)menuTree.Items[1]).Items.Refresh();
        }

        /// <summary>
        /// Builds the integration's file path from its ID, so ID 12 gives the folder path plus
        /// '12.xml'. The hotkey is created before anything is added, so a failed registration
        /// leaves both lists and the saved file unchanged. This method does not write the
        /// FunctionKey file itself; it returns the path the record points to.
        /// </summary>
        public static string addWebIntegration(FunctionKey fkey)
        {
            try
            {
                string appPath = commonData + logpaths.appStoreFolder + organizationName + logpaths.webIntegrationsFolder;
                if (!Directory.Exists(appPath))
                    Directory.CreateDirectory(appPath);
                string finalPath = appPath + fkey.ID + ".xml";
                GlobalHotkeyComponent hotkeyComponent = fkey.createHotkey();
                StoredObject so = new StoredObject(finalPath, fkey.ID, fkey.Name, fkey.AdditionalKey, fkey.AdditionalKey1, fkey.AdditionalKey2, fkey.FKey);
                // The handler captures the record, so it reads that record's Path each time the
                // key is pressed.
                hotkeyComponent.HotKeyPressed += (sender, e) => (so).executeIntegration(sender, e, IntPtr.Zero);
                hotkeys.Add(hotkeyComponent);
                savedIntegrationLocs.Add(so);
                // The whole list is rewritten on every save.
                Translate.ToXmlFile<List<StoredObject>>(savedIntegrationLocs, appPath + logpaths.wcLocsFile, false);
                return finalPath;

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks for the first record with the same ID. If one is found, its old hotkey is removed
        /// and a new one is registered from fkey, and the record's name and keys are updated in
        /// place while its Path and ID stay the same. The tree is then refreshed and the list
        /// saved. If no ID matches, the integration is added as a new one.
        /// </summary>
        public static string updateWebIntegrations(FunctionKey fkey)
        {
            try
            {
                string appPath = commonData + logpaths.appStoreFolder + organizationName + logpaths.webIntegrationsFolder;
                foreach (StoredObject so in savedIntegrationLocs)
                {
                    if (so.ID == fkey.ID)
                    {
                        // If no registered hotkey has the old combination, only a notice is logged
                        // and the update goes on.
                        if (!disposeHotkey(so))
                        {
                            Logger.writeLog(string.Format(tips.noHotkeyFoundNotice, so.AdditionalKey.ToString() + " + " + so.AdditionalKey1.ToString() + " + " + so.AdditionalKey2.ToString(), so.FKey.ToString(), so.Name, so.ID), "");
                        }
                        GlobalHotkeyComponent hotkeyComponent=null;
                        try
                        {

                             hotkeyComponent = fkey.createHotkey();
                        }
                        catch 
                        {
                            // The record still holds its old keys here, so this call removes one
                            // more hotkey with that combination before one retry. A second failure
                            // propagates and leaves the record unchanged.
                            try
                            {
                                disposeHotkey(so);
                                hotkeyComponent = fkey.createHotkey();
                            }
                            catch (Exception ex)
                            {
                                throw ex;
                            }
                        }
                        // The old handler went with the disposed component, so the record gets a
                        // new one.
                        hotkeyComponent.HotKeyPressed += (sender, e) => (so).executeIntegration(sender, e, IntPtr.Zero);
                        hotkeys.Add(hotkeyComponent);
                        so.Name = fkey.Name;
                        so.FKey = fkey.FKey;
                        so.AdditionalKey = fkey.AdditionalKey;
                        so.AdditionalKey1 = fkey.AdditionalKey1;
                        so.AdditionalKey2 = fkey.AdditionalKey2;
                        ((TreeViewItem)menuTree.Items[1]).Items.Refresh();
                        Translate.ToXmlFile<List<StoredObject>>(savedIntegrationLocs, appPath + logpaths.wcLocsFile, false);
                        return so.Path;
                    }
                }
                return addWebIntegration(fkey);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Setting the default tip shows it at once, so tipsTextblock must already be set.
        /// </summary>
        public static string defaultTip { get{ return _defaultTip; } set { _defaultTip = value; clearTip(); } }
        public static void setTip( string s)
        {
            // The argument is a resource name, which is looked up in the tips resources.
            tipsTextblock.Text =EnumHelper.GetResource(s, typeof(tips));
        }

        public static void clearTip()
        {
            if (string.IsNullOrEmpty(defaultTip))
                tipsTextblock.Text = "";
            else
                tipsTextblock.Text =  EnumHelper.GetResource(defaultTip,typeof(tips));
        }

        /// <summary>
        /// Returns false only when the user cancels the first prompt and then answers Yes to the
        /// second; every other path returns true.
        /// </summary>
        public static bool showParamNotSetMessage( string paramMessage)
        {
            if (MessageBox.Show(tips.setRequiredParam + paramMessage, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                return true;
            else if (MessageBox.Show(tips.incompleteIntegrateDelete, "", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                return false;
            else
                return true;
        }
        public static bool disposeHotkey(StoredObject so)
        {

            // Duplicate modifiers collapse into one flag, so Ctrl, Ctrl and None give Control
            // alone. Only the first hotkey with that key and those flags is removed.
            HotkeyModifierFlags flags = ModFlag(so.AdditionalKey) | ModFlag(so.AdditionalKey1) | ModFlag(so.AdditionalKey2);
            for (int i = 0; i < hotkeys.Count; i++)
            {
                if (hotkeys[i].HotKey == so.FKey && hotkeys[i].Modifier.ModifierFlags == flags)
                {
                    try
                    {
                        hotkeys[i].StopHotKeyListener();
                        hotkeys[i].Dispose();
                    }
                    catch { }
                    hotkeys.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Passing onlyHotkeys as true keeps the tray icon, for example when the hotkeys are about
        /// to be registered again.
        /// </summary>
        public static void disposeObjects(bool onlyHotkeys=false)
        {

            // The loop runs backwards so that RemoveAt does not shift entries that have not yet
            // been visited.
            for (int j = hotkeys.Count - 1; j > -1; j--)
            {
                hotkeys[j]?.StopHotKeyListener();
                hotkeys[j].Dispose();
                hotkeys.RemoveAt(j);
            }
            if (!onlyHotkeys)
            {
                try
                {
                    // The icon is hidden, then disposed, then cleared, and errors in each step are
                    // ignored so cleanup goes on.
                    if (notifyIcon != null)
                        notifyIcon.Visible = false;
                }
                catch { }
                try
                {
                    notifyIcon?.Dispose();
                }
                catch { }
                try
                {
                    notifyIcon = null;
                }
                catch { }
               

            }
        }

        /// <summary>
        /// Registration failures do not stop the loop: the last one is kept and rethrown once every
        /// record has been tried. A file that cannot be read throws outside the inner try and ends
        /// the loop at once. Either way the error reaches the caller wrapped in
        /// RequiredParamsNotSet with an empty message, and the hotkeys already registered stay in
        /// the list.
        /// </summary>
        public static void initHotKeys()
        {
            try
            {
                Exception exception = null;
                foreach (StoredObject so in savedIntegrationLocs)
                {
                    FunctionKey fkey = Translate.FromXmlFile<FunctionKey>(so.Path);
                    try
                    {
                        GlobalHotkeyComponent hotkeyComponent = fkey.createHotkey();
                        hotkeyComponent.HotKeyPressed += (sender, e) => (so).executeIntegration(sender, e, IntPtr.Zero);
                        hotkeys.Add(hotkeyComponent);
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }

                }
                if (exception != null)
                    throw exception;
            }
            catch (System.Exception ex)
            {
                throw new RequiredParamsNotSet("", ex);
            }
        }
        /// <summary>
        /// Alt, Ctrl and Windows map to their flags, and any other value, None included, maps to
        /// None.
        /// </summary>
        public static HotkeyModifierFlags ModFlag(FunctionKey.AdditionalKeys key)
        {
            switch (key)
            {
                case FunctionKey.AdditionalKeys.Alt:
                    return HotkeyModifierFlags.Alt;
                case FunctionKey.AdditionalKeys.Ctrl:
                    return HotkeyModifierFlags.Control;
                case FunctionKey.AdditionalKeys.Windows:
                    return HotkeyModifierFlags.Windows;
                default:
                    return HotkeyModifierFlags.None;
            }
        }
    }

}
