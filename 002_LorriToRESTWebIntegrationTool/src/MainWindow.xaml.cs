/*
 * Edits and saves web integrations, each a FunctionKey that opens a web address on a global
 * hotkey. The constructor loads the shared application data, registers the saved hotkeys and
 * starts with an empty draft. Choosing a tree entry reads that integration from its XML file into
 * the editor, and Save writes the editor back. The editing field records which saved integration
 * the editor holds. App data, including the next integration ID, is written back when the window
 * closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ApplicationData;
using CGLibs.Serialization.Convertor;
using LoggerProject;
using LorriTo.REST.WCIT.FunctionKeyObject;
using Keys = System.Windows.Forms.Keys;

namespace LorriTo.REST.WebIntegrationTool
{
    /// <summary>
    /// The tool's window: the saved integrations in menuTree and the editor of one integration.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The saved integration in the editor; null while a new one is drafted.
        /// </summary>
        private FunctionKey editing;

        /// <summary>
        /// Loads the settings and the saved integrations of the first organization and registers
        /// their hotkeys.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // The pickers list every enum value, so the SelectedItem casts in Save_Click yield a
            // Keys or AdditionalKeys value.
            fKeyBox.ItemsSource = Enum.GetValues(typeof(Keys));
            additionalKeyBox.ItemsSource = additionalKey1Box.ItemsSource = additionalKey2Box.ItemsSource = Enum.GetValues(typeof(FunctionKey.AdditionalKeys));

            Shared.tipsTextblock = tipsTextblock;
            Shared.menuTree = menuTree;
            // Once minimizing has hidden the window, the tray icon is the way back;
            // double-clicking it shows and restores the window.
            Shared.notifyIcon = new System.Windows.Forms.NotifyIcon { Icon = System.Drawing.SystemIcons.Application, Text = Title, Visible = true };
            Shared.notifyIcon.DoubleClick += (sender, e) => { Show(); WindowState = WindowState.Normal; };

            Shared.deserializeAppData();
            // With no saved app data a fresh AppData is used, so the reads below have a list of
            // organizations to look at.
            if (Shared.appdata == null)
                Shared.appdata = new AppData();
            // Only the first organization is used; with none, the name is empty.
            Shared.organizationName = Shared.appdata.organizations.Count > 0 ? Shared.appdata.organizations[0] : "";
            Shared.deserializeObjectLocs();
            try
            {
                Shared.initHotKeys();
            }
            catch (RequiredParamsNotSet ex)
            {
                Logger.writeLog("Not every saved hotkey could be registered.", ex.FullStack());
                MessageBox.Show("Not every saved hotkey could be registered: " + ex.InnerException?.Message);
            }
            // Starts with an empty draft, so the first Save creates a new integration.
            showIntegration(null);
        }

        private void showIntegration(FunctionKey fkey)
        {
            editing = fkey;
            // A null integration shows a new FunctionKey's defaults: empty texts, F1 and the first
            // extra-key value.
            FunctionKey shown = fkey ?? new FunctionKey();
            nameBox.Text = shown.Name;
            urlBox.Text = shown.Url;
            fKeyBox.SelectedItem = shown.FKey;
            additionalKeyBox.SelectedItem = shown.AdditionalKey;
            additionalKey1Box.SelectedItem = shown.AdditionalKey1;
            additionalKey2Box.SelectedItem = shown.AdditionalKey2;
        }

        private void menuTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            StoredObject so = e.NewValue as StoredObject;
            // Any other kind of tree entry clears the editor to a new draft.
            if (so == null)
            {
                showIntegration(null);
                return;
            }
            try
            {
                // If the file can't be read, the editor is left as it was.
                showIntegration(Translate.FromXmlFile<FunctionKey>(so.Path));
            }
            catch (Exception ex)
            {
                Logger.writeLog("The web integration could not be read.", ex.FullStack());
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves the integration in the editor: registers its hotkey, updates the saved list and
        /// writes the integration to the path that the list gives it.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Name is checked before Url, so with both blank only Name is reported.
            string missing = string.IsNullOrWhiteSpace(nameBox.Text) ? "Name" : string.IsNullOrWhiteSpace(urlBox.Text) ? "Url" : null;
            if (missing != null)
            {
                if (!Shared.showParamNotSetMessage(missing))
                    showIntegration(null);
                return;
            }

            // A new draft takes the current counter and then advances it: with webIntegrationID 7
            // the integration gets ID 7 and the counter becomes 8.
            FunctionKey fkey = editing ?? new FunctionKey { ID = Shared.appdata.webIntegrationID++ };
            fkey.Name = nameBox.Text;
            fkey.Url = urlBox.Text;
            fkey.FKey = (Keys)fKeyBox.SelectedItem;
            fkey.AdditionalKey = (FunctionKey.AdditionalKeys)additionalKeyBox.SelectedItem;
            fkey.AdditionalKey1 = (FunctionKey.AdditionalKeys)additionalKey1Box.SelectedItem;
            fkey.AdditionalKey2 = (FunctionKey.AdditionalKeys)additionalKey2Box.SelectedItem;
            try
            {
                Translate.ToXmlFile<FunctionKey>(fkey, Shared.updateWebIntegrations(fkey), false);
                // Keeping the saved object as editing makes the next Save update it instead of
                // creating another with a new ID.
                editing = fkey;
                ((TreeViewItem)menuTree.Items[1]).Items.Refresh();
            }
            catch (Exception ex)
            {
                Logger.writeLog("The web integration could not be saved.", ex.FullStack());
                MessageBox.Show(ex.Message);
            }
        }

        private void Field_GotFocus(object sender, RoutedEventArgs e)
        {
            Shared.setTip((string)((FrameworkElement)sender).Tag);
        }

        private void Field_LostFocus(object sender, RoutedEventArgs e)
        {
            Shared.clearTip();
        }

        /// <summary>
        /// Minimizing hides the window in the tray; the hotkeys keep working.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
                Hide();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Shared.disposeObjects();
            // Writing the app data on close keeps the ID counter that Save advanced for the next
            // run.
            Shared.serializeAppData();
        }
    }
}
