/*
 * Represents the top row for one PST session in a multi-column tree: it shows the session's file
 * path, holds the folder rows beneath it and passes tick changes down to them. Rows added to its
 * child collection are adopted by setting their parent and container, and the container is then
 * flagged for update. Its remove button raises RemoveEvent with the header itself as the sender.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using BraviVio;
using MultiColumnTreeNS;

namespace EMailIDFarmerNS
{
    public partial class PSTHeaderRowItem : UserControl, ITreeRowItem
    {
        public delegate void RemoveEventHandler(object sender);
        public event RemoveEventHandler RemoveEvent;

        PSTSession _ownerSession;
        MultiColumnTree _container;

        /// <summary>
        /// Always reports itself as expanded and ignores assignments, so the header cannot be
        /// collapsed.
        /// </summary>
        public bool IsOpened
        {
            get
            {
                return true;
            }
            set{}
        }

        public ContainerClass ItemContainerClass { get; private set; }

        #region ITreeRowItem implementation
        private ObservableCollection<ITreeRowItem> _childRows = new ObservableCollection<ITreeRowItem>();

        public ITreeRowItem ParentRowItem { get; set; }

        /// <summary>
        /// Always reads as unselected, while a write goes to every direct child, which applies or
        /// ignores it by its own rules.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return false;
            }
            set
            {
                foreach (ITreeRowItem row in _childRows)
                {
                    row.IsSelected = value;
                }
            }
        }

        /// <summary>
        /// Returns -1 rather than a real count, because the header has no folder of its own.
        /// </summary>
        public long AssociatedContentCount
        {
            get { return -1;}
        }

        #endregion



        public PSTHeaderRowItem()
        {
            InitializeComponent();

            this.ItemContainerClass = ContainerClass.EMail;
            
            this._childRows.CollectionChanged += _childRows_CollectionChanged;

        }
        void _childRows_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // assume ChildRowItems only sets multicolumntreenrowitem
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                // Each added item is cast to MultiColumnTreeRowItem and given the container held
                // at that moment, so Container should be set before rows are added.
                for (int i = 0; i < e.NewItems.Count; ++i)
                {
                    ITreeRowItem row = e.NewItems[i] as MultiColumnTreeRowItem;
                    row.ParentRowItem = this;
                    row.Container = this._container;
                }
            }

            if (_container != null)
            {
                this._container.NeedUpdate = true;
            }
        }

        public PSTSession OwnerSession
        {
            get
            {
                return _ownerSession;
            }
            set
            {
                // The value must not be null, because its path is copied straight into the header
                // text.
                _ownerSession = value;
                _headerText.Text = _ownerSession.PSTFilePath;
            }
        }

        #region Copied from MultiColumnTreeRowItem
        public bool EmptyRow { get; set; }
        public int Index { get; set; }
        public MultiColumnTree Container
        {
            set
            {
                _container = value;
            }
        }
        public ObservableCollection<ITreeRowItem> ChildRows
        {
            get
            {
                return this._childRows;
            }
        }
        #endregion

        public void Dispose()
        {

        }

        private void _removeButton_Click(object sender, RoutedEventArgs e)
        {
            // The event is invoked without a null check, so a handler must be attached before the
            // button is clicked.
            this.RemoveEvent(this);
        }
    }
}
