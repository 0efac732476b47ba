/*
 * Unlocks the application from the typed user id and key. The click handler passes both to the
 * initializer, writes values under a current-user registry key, clears a preferences flag, asks
 * the owning main window to unlock, then closes. Any exception shows the failure message and
 * leaves the window open.
 */
using System;
using System.Windows;
using Microsoft.Win32;

namespace EMailIDFarmerNS {

    public partial class RegistrationWindow : Window {

        private MainWindow _ownerWindow;

        public RegistrationWindow(MainWindow ownerWindow) {
            this.InitializeComponent();
            this._userId.Focus();
            // Kept so that a successful click can unlock the window that opened this one.
            this._ownerWindow = ownerWindow;
        }
        private void button1_Click(object sender, RoutedEventArgs e) {
            try {
                BraviVio.MAPIInit.Initialize(this._userId.Text.Trim(), this._registrationKey.Text.Trim());
                RegistryKey subkey = Registry.CurrentUser.OpenSubKey("Software\\VELSALOR-evneLin\\EF-L1", true);
                subkey.SetValue("lt-ef", "private-ef");
                byte[] value = new byte[2];
                subkey.SetValue("mode-ef", value);
                MessageBox.Show(this, EMailIDFarmerNS.Resources.ProductResources.UnlockPassMessage);
                ((App)Application.Current).Preferences._md = false;
                this._ownerWindow.Unlock();
                this.Close();
            } catch (Exception) {
                MessageBox.Show(this, EMailIDFarmerNS.Resources.ProductResources.UnlockFailMessage);
            }
        }
    }
}
