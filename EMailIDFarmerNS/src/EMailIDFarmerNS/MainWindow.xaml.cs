using System.Collections.Generic;
using System.Threading;
using System.Windows;
using BraviVio;
using EMailIDFarmerNS.Resources;

namespace EMailIDFarmerNS
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private Thread _exportThread;

        public MainWindow()
        {
            this.InitializeComponent();
            this.Title = ProductResources.ApplicationName;
            if (((App)Application.Current).Preferences._md)
            {
                this.Title += " (" + ProductResources.TrialVersionMark + ")";
            }
            this._mainTab.OutlookTabItem = this._outlookView;
            this._mainTab.PSTTabItem = this._pstView;
        }

        internal Exporter Exporter { get; set; }

        internal OutputLogger Logger { get; set; }

        /// <summary>
        /// Selects the page of a workflow step: 0 the source, 1 the report with the logger's text.
        /// </summary>
        public void SetCurrentWorkflowStep(long stepIndex)
        {
            this._workflowTabs.SelectedIndex = (int)stepIndex;
            if (stepIndex == 1)
            {
                this._reportText.Text = this.Logger.GetLogStream();
            }
        }

        /// <summary>
        /// Called once the licence passed.
        /// </summary>
        public void Unlock()
        {
            this.Title = ProductResources.ApplicationName;
            this._unlockMenuItem.Visibility = Visibility.Collapsed;
        }

        private void _unlockMenuItem_Click(object sender, RoutedEventArgs e)
        {
            RegistrationWindow registrationWindow = new RegistrationWindow(this);
            registrationWindow.Owner = this;
            registrationWindow.ShowDialog();
        }

        private void _aboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            AboutWindow aboutWindow = new AboutWindow();
            aboutWindow.Owner = this;
            aboutWindow.ShowDialog();
        }

        private void _hideEmptyFolders_Changed(object sender, RoutedEventArgs e)
        {
            this._outlookView._tree.HideEmptyFolder = this._hideEmptyFolders.IsChecked == true;
            this._pstView._tree.HideEmptyFolder = this._hideEmptyFolders.IsChecked == true;
        }

        private void _extractButton_Click(object sender, RoutedEventArgs e)
        {
            if (this._exportThread != null && this._exportThread.IsAlive)
            {
                // Null when the user chose not to see this message again.
                StatefulWindow message = StatefulWindow.GetWindow("OperationInProgressMessage");
                if (message != null)
                {
                    message._messageText.Text = ProductResources.OperationInProgressMessage;
                    message.Owner = this;
                    message.ShowDialog();
                }
                return;
            }

            // The tree's list is refilled on every read, so the worker gets a copy taken here on
            // the UI thread.
            IFolderView view = this._mainTab.SelectedTabItem as IFolderView;
            List<IExportItem> items = view == null ? new List<IExportItem>() : new List<IExportItem>(view.SelectedItems);
            // The cancel button disables itself when clicked; each extraction may be cancelled.
            this._statusBar._cancelButton.IsEnabled = true;
            this._exportThread = new Thread(() => this.Exporter.Export(items));
            this._exportThread.IsBackground = true;
            this._exportThread.Start();
        }
    }
}
