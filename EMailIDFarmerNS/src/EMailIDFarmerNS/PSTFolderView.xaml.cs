/*
 * Keeps one PSTSession for each PST file the user adds and rebuilds the tree from all of them,
 * giving each session a header row with its store's folder rows beneath. LoadView disposes and
 * clears every existing row before rebuilding, so adding or removing any file reloads the rows of
 * all files. Chosen files are opened one after another on a worker task, while the add button is
 * disabled and the wait panel shows the current path. Removing a header releases that session's
 * stores, drops it from the list and reloads.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using BraviVio;
using EMailIDFarmerNS.Resources;
using Microsoft.Win32;

namespace EMailIDFarmerNS
{
    /// <summary>
    /// The PST files the user added, each with its folders.
    /// </summary>
    public partial class PSTFolderView : UserControl, IFolderView
    {
        /// <summary>
        /// The order of this list is the order of the header rows; nothing here stops the same file
        /// being added twice.
        /// </summary>
        private List<PSTSession> _sessions = new List<PSTSession>();

        public PSTFolderView()
        {
            this.InitializeComponent();
        }

        public ICollection<IExportItem> SelectedItems
        {
            get { return this._tree.SelectedItems; }
        }

        public void LoadView()
        {
            OutlookFolderView.DisposeRows(this._tree.ChildRows);
            this._tree.ChildRows.Clear();
            foreach (PSTSession session in this._sessions)
            {
                PSTHeaderRowItem header = new PSTHeaderRowItem();
                header.OwnerSession = session;
                header.RemoveEvent += this.PSTHeader_RemoveEvent;
                this._tree.ChildRows.Add(header);
                // Index 0 is used because a PSTSession adds its file as its one store.
                OutlookFolderView.AddFolderRows(header.ChildRows, session.GetStores()[0].GetFolders());
            }
            this._tree.Update();
        }

        private async void _addPSTButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = ProductResources.PSTFilter;
            dialog.Multiselect = true;
            // Cancelling or closing the dialog gives false or null, and the view is left
            // unchanged.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // The button stays disabled for the whole add and is re-enabled only after every
            // chosen file has opened.
            this._addPSTButton.IsEnabled = false;
            this._waitProgress._statusMessage.Text = ProductResources.LoadingLabel;
            this._waitProgress.Visibility = Visibility.Visible;
            foreach (string path in dialog.FileNames)
            {
                this._waitProgress._filePath.Text = path;
                // Opened off the UI thread, so the wait progress stays drawn meanwhile.
                this._sessions.Add(await Task.Run(() => new PSTSession(path)));
            }
            this._waitProgress.Visibility = Visibility.Collapsed;
            this._addPSTButton.IsEnabled = true;
            // The tree is rebuilt once, after all the files, rather than once per file.
            this.LoadView();
        }

        private void PSTHeader_RemoveEvent(object sender)
        {
            // LoadView disposes the removed file's rows with all the others.
            PSTSession session = ((PSTHeaderRowItem)sender).OwnerSession;
            session.ReleaseStores();
            // The session is dropped before LoadView, so the rebuild no longer makes a header for
            // this file.
            this._sessions.Remove(session);
            this.LoadView();
        }
    }
}
