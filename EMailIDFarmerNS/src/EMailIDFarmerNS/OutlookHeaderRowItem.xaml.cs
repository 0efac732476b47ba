/*
 * A tree row that acts as a folder header: it shows a text label, groups child rows and holds no
 * content of its own. When children are added through ChildRows, each new child is linked to this
 * header as its parent and to the header's current tree, and that tree is marked for rebuild.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Collections.ObjectModel;
using BraviVio;
using MultiColumnTreeNS;
using System.Collections.Specialized;

namespace EMailIDFarmerNS
{
    public partial class OutlookHeaderRowItem : UserControl, ITreeRowItem
    {
        MultiColumnTree _container;
        ObservableCollection<ITreeRowItem> _childRows = new ObservableCollection<ITreeRowItem>();

        public OutlookHeaderRowItem()
        {
            this.InitializeComponent();

            ItemContainerClass = ContainerClass.FolderHeader;

            _childRows.CollectionChanged += new NotifyCollectionChangedEventHandler(_childRows_CollectionChanged);
        }

        public ContainerClass ItemContainerClass { get; private set; }
        public ITreeRowItem ParentRowItem { get; set; }
        public string Header
        {
            get { return _headerText.Text; }
            set { _headerText.Text = value; }
        }
        /// <summary>
        /// Because -1 never equals 0, MultiColumnTree.AddChildToView never marks this header as
        /// EmptyRow, and SelectedItems skips it while empty folders are hidden.
        /// </summary>
        public long AssociatedContentCount { get { return -1; } }
        /// <summary>
        /// Always open, so it never keeps an empty descendant collapsed in ShowEmptyRows; writes
        /// are ignored.
        /// </summary>
        public bool IsOpened { get { return true; } set { } }
        public bool IsSelected 
        { 
            get {return false;} 
            // Reading always yields false, while writing passes the value to the direct children
            // in _childRows.
            set 
            {
                foreach (ITreeRowItem itm in _childRows)
                    itm.IsSelected = value;
            }
        }

        void _childRows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                for (int indx = 0; indx < e.NewItems.Count; indx++)
                {
                    ITreeRowItem childItem = e.NewItems[indx] as ITreeRowItem;
                    childItem.ParentRowItem = this;
                    // Children added before a tree is assigned receive null here. They get a tree
                    // only when MultiColumnTree.SetMyOwnerShip walks down to them from the tree's
                    // root collection.
                    childItem.Container = _container;
                }
            }

            if (_container != null)
                _container.NeedUpdate = true;
        }

        public int Index { get; set; }
        public MultiColumnTree Container { set { _container = value; } }
        public System.Collections.ObjectModel.ObservableCollection<ITreeRowItem> ChildRows { get { return _childRows; } }

        public void Dispose()
        {
           
        }
        public bool EmptyRow { get; set; }
    }
}
