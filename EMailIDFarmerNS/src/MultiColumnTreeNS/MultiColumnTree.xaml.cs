/*
 * Shows a tree of ITreeRowItem rows as a flat StackPanel, one element per row in depth-first
 * order. Rows enter through ChildRows; adding them hands this tree to each row and its descendants
 * and sets NeedUpdate. Update rebuilds the panel only while that flag is set, and during the
 * rebuild it numbers each row and flags it as EmptyRow or not. HideEmptyFolder collapses or
 * restores the flagged rows. SelectedItems runs any pending Update and then reads the selection
 * directly from the panel, and SelectionDirty fires whenever HideEmptyFolder changes or
 * SetSelectionDirty is called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using BraviVio;
using EMailIDFarmerNS;
using System.Collections.Specialized;
using System.Windows;


namespace MultiColumnTreeNS
{
    public partial class MultiColumnTree : UserControl
    {
        /// <summary>
        /// Private backing delegate for SelectionDirty; the explicit add and remove accessors only
        /// combine handlers into it.
        /// </summary>
        SelectionDirtyEventHandler EventNotifier;
        public event SelectionDirtyEventHandler SelectionDirty
        {
            add { EventNotifier += value; }
            remove { EventNotifier -= value; }
        } 
        /// <summary>
        /// Passes sender to every attached handler and does nothing when none is attached.
        /// </summary>
        public void SetSelectionDirty(object sender)
        {
            if (EventNotifier != null)
                EventNotifier(sender);
        }


        public MultiColumnTree()
        {
            this.InitializeComponent();

            RecursiveSelection = true;

            _childRowCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(_childRowCollection_CollectionChanged);
        }
        public bool NeedUpdate { get; set; }
        public bool RecursiveSelection { get; set; }
        void _childRowCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // New rows and all their descendants get this tree as their Container.
            if (e.NewItems != null)
            {
                foreach (ITreeRowItem itm in e.NewItems)
                {
                    SetMyOwnerShip(itm);
                }
            }

            // A Reset event carries neither new nor old items and comes once the collection is
            // empty; ownership is then cleared for the rows the panel still holds.
            if (e.OldItems == null && e.NewItems == null)
            {
                foreach (ITreeRowItem itm in _rootContainer.Children)
                {
                    ClearMyOwnerShip(itm);
                }
            }

            // The panel itself is not touched here; changes show up at the next Update or the next
            // read of SelectedItems.
            NeedUpdate = true;        
        }
        void SetMyOwnerShip(ITreeRowItem itm)
        {
            itm.Container = this;

            foreach (ITreeRowItem citm in itm.ChildRows)
                SetMyOwnerShip(citm);
        }
        void ClearMyOwnerShip(ITreeRowItem itm)
        {
            itm.Container = null;

            foreach (ITreeRowItem citm in itm.ChildRows)
                ClearMyOwnerShip(citm);
        }

        int _indxCounter;

        private System.Collections.ObjectModel.ObservableCollection<ITreeRowItem> _childRowCollection = new ObservableCollection<ITreeRowItem>();
        public System.Collections.ObjectModel.ObservableCollection<ITreeRowItem> ChildRows { get { return _childRowCollection; } }

        /// <summary>
        /// Rebuilds the panel from scratch only when NeedUpdate is set, so repeated calls are
        /// cheap. The counter is reset either way, so indices always start at 0.
        /// </summary>
        public void Update()
        {
            _indxCounter = 0;

            if (NeedUpdate)
            {
                _rootContainer.Children.Clear();
                foreach (ITreeRowItem itm in _childRowCollection)
                    AddChildToView(itm);
            }

            NeedUpdate = false;
        }
        bool AddChildToView(ITreeRowItem itm)
        {
            bool headerEmpty = true;

            // Indices follow depth-first order: a root A with children B and C gets A=0, B=1 and
            // C=2, and the next root gets 3.
            itm.Index = _indxCounter++;
            _rootContainer.Children.Add(itm as UIElement);

            foreach (ITreeRowItem citm in itm.ChildRows)
            {
                // The recursive call sits to the left of && so that it runs for every child. With
                // the operands swapped, short-circuiting would stop adding the remaining children
                // to the panel once one child turned out to be non-empty.
                headerEmpty = this.AddChildToView(citm) && headerEmpty;
            }

            // A row counts as empty only when all its descendants are empty and its own content
            // count is exactly 0, so a header's -1 never qualifies.
            itm.EmptyRow = headerEmpty && (itm.AssociatedContentCount == 0);

            if (itm.EmptyRow && _hideEmptyFolders)
            {
                // An empty row that is hidden is deselected as well as collapsed.
                itm.IsSelected = false;
                (itm as UIElement).Visibility = Visibility.Collapsed;
            }

            return itm.EmptyRow;            
        }

        private bool _hideEmptyFolders = false;
        public bool HideEmptyFolder
        {
            get { return _hideEmptyFolders; }
            set
            {
                // Assigning the current value does nothing and raises no event.
                if (_hideEmptyFolders != value)
                {
                    _hideEmptyFolders = value;
                    if (value)
                        HideEmptyRows();
                    else
                        ShowEmptyRows();

                    this.SetSelectionDirty(this);
                }
            }
        }

        void HideEmptyRows()
        {
            // Relies on the EmptyRow flags from the last Update; rows added since then are not in
            // the panel yet.
            foreach (ITreeRowItem row in _rootContainer.Children)
            {
                if (row.EmptyRow)
                {
                    (row as UIElement).Visibility = Visibility.Collapsed;
                }
            }
        }

        void ShowEmptyRows()
        {
            foreach (ITreeRowItem row in _rootContainer.Children)
            {
                // An empty row stays collapsed while a row above it is closed.
                ITreeRowItem parent = row.ParentRowItem;
                // Walks up while each ancestor is open; parent ends up null only when every
                // ancestor is open.
                while (parent != null && parent.IsOpened)
                    parent = parent.ParentRowItem;
                if (row.EmptyRow && parent == null)
                {
                    (row as UIElement).Visibility = Visibility.Visible;
                }
            }
        }

        public StackPanel RootPanel { get { return _rootContainer; } }

        private List<IExportItem> _selectedItems = new List<IExportItem>();

        public System.Collections.Generic.ICollection<BraviVio.IExportItem> SelectedItems 
        { 
            get 
            {
                if (this.NeedUpdate)
                {
                    this.Update();
                }
                // The same list instance is cleared and refilled on each read, so a caller that
                // keeps the returned collection will see it change on the next read.
                _selectedItems.Clear();

                // While hiding, only rows with AssociatedContentCount above 0 are taken. This is
                // stricter than EmptyRow: a folder with a count of 0 but non-empty children is
                // left out, as is any header with -1.
                for (int indx = 0; indx < _rootContainer.Children.Count; indx++)
                {                
                    // Exclude empty rows if hidden
                    if (!_hideEmptyFolders || (_rootContainer.Children[indx] as ITreeRowItem).AssociatedContentCount > 0)
                    {
                        if ((_rootContainer.Children[indx] as ITreeRowItem).IsSelected)
                        {
                            _selectedItems.Add(_rootContainer.Children[indx] as IExportItem);
                        }
                    }
                }

                return _selectedItems;
            }
        }
    }
}
