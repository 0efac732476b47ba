using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using BraviVio;
using MultiColumnTreeNS;

namespace EMailIDFarmerNS
{
    /// <summary>
    /// The stores and the address book of the default Outlook profile.
    /// </summary>
    public partial class OutlookFolderView : UserControl, IFolderView
    {
        private Session _session;

        public OutlookFolderView()
        {
            this.InitializeComponent();
        }

        public ICollection<IExportItem> SelectedItems
        {
            get { return this._tree.SelectedItems; }
        }

        public void LoadView()
        {
            DisposeRows(this._tree.ChildRows);
            this._tree.ChildRows.Clear();
            if (this._session != null)
            {
                this._session.ReleaseStores();
            }
            this._session = new Session(false);
            this._session.Logon();

            foreach (MessageStore store in this._session.GetStores())
            {
                OutlookHeaderRowItem storeHeader = new OutlookHeaderRowItem();
                storeHeader.Header = store.StoreName;
                this._tree.ChildRows.Add(storeHeader);
                AddFolderRows(storeHeader.ChildRows, store.GetFolders());
            }

            AddressBook addressBook = this._session.OpenAddressBook();
            OutlookHeaderRowItem addressBookHeader = new OutlookHeaderRowItem();
            addressBookHeader.Header = addressBook.AddressBookName;
            this._tree.ChildRows.Add(addressBookHeader);
            foreach (AddressBookContainer container in addressBook.GetContainers())
            {
                AddressBookTreeRowItem row = new AddressBookTreeRowItem();
                row.ABContainer = container;
                addressBookHeader.ChildRows.Add(row);
            }
            this._tree.Update();
        }

        /// <summary>
        /// Adds a row for each folder and, below it, its subfolders all the way down; a row is
        /// added to its parent before its own children, since children take its depth then.
        /// </summary>
        internal static void AddFolderRows(ObservableCollection<ITreeRowItem> parentRows, MAPIFolder[] folders)
        {
            foreach (MAPIFolder folder in folders)
            {
                MultiColumnTreeRowItem row = new MultiColumnTreeRowItem();
                row.Folder = folder;
                parentRows.Add(row);
                AddFolderRows(row.ChildRows, folder.GetSubFolders());
            }
        }

        /// <summary>
        /// Disposes the rows and their children; header rows hold nothing to free themselves.
        /// </summary>
        internal static void DisposeRows(IEnumerable<ITreeRowItem> rows)
        {
            foreach (ITreeRowItem row in rows)
            {
                DisposeRows(row.ChildRows);
                row.Dispose();
            }
        }
    }
}
