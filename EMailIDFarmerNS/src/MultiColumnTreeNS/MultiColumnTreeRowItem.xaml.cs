/*
 * Displays one MAPI folder as a row in a multi-column tree, with the folder name, its item count,
 * an indent for its depth and a check box. Child rows added to its collection take this row as
 * parent, inherit its container and sit one level deeper, and the container is flagged for update.
 * Opening or closing the row walks its descendants to reveal or collapse them, hiding empty
 * folders when the container asks for it. Tick changes can be pushed down to child rows and are
 * always reported to the container through SetSelectionDirty.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

using BraviVio;
using EMailIDFarmerNS.Resources;
using EMailIDFarmerNS;

namespace MultiColumnTreeNS
{
    /// <summary>
    /// Interaction logic for MultiColumnTreeRowItem.xaml
    /// </summary>
    public partial class MultiColumnTreeRowItem : System.Windows.Controls.UserControl, IExportItemMAPIFolder, ITreeRowItem
    {
        private bool _emptyRow = false;
        public int Index { get; set; }
        private MAPIFolder _MAPIFolder;
        public MAPIFolder Folder 
        { 
            get
            {
                return _MAPIFolder;
            }
            // Needs a non-null folder; the count label is written only when the count is above
            // zero, so 12 items show as " [12] " and an empty folder leaves the label as it was.
            set
            {
                _MAPIFolder = value;
                _header.Text = _MAPIFolder.FolderName;
                ItemContainerClass = value.DefaultItemType;
                
                if (_MAPIFolder.ContentCount > 0)
                {
                    this._headerCount.Text = " [" + _MAPIFolder.ContentCount.ToString() + "] ";
                }
            }
        }

        public ContainerClass ItemContainerClass
        {
            get;
            private set;
        }
        
        public bool IsSelected
        {
            get
            {
                // An indeterminate (null) check box reads as unselected.
                return this._checkBox.IsChecked == true;
            }
            set
            {
                // A disabled row ignores ticks, so recursive ticking from a parent skips empty
                // rows; an untick always applies, so a hidden empty row can be cleared.
                if (this.IsEnabled == true || value == false)
                {
                    this._checkBox.IsChecked = value;
                }
            }
        }

        public string Header
        {
            get
            {
                return _header.Text;
            }
            set
            {
                _header.Text = value;
            }
        }

        public int Depth
        {
            get
            {
                return _depth;
            }
            set
            {
                // Zero and negative depths are ignored; each level indents by 24 units, so depth 3
                // gives a padding canvas 72 wide.
                if ( value > 0)
                {
                    _depth = value;
                    this._padderCanvas.Width = _depth * 24;
                }
            }
        }

        public long AssociatedContentCount
        {
            get
            {
                // Requires Folder to be set first.
                return _MAPIFolder.ContentCount;
            }
        }

        public bool EmptyRow
        {
            get
            {
                return _emptyRow;
            }
            set
            {
                _emptyRow = value;

                // An empty row is disabled, which also makes ticks on it ignored.
                this.IsEnabled = !_emptyRow;
            }
        }

        int _depth;

        MultiColumnTree _container;
        /// <summary>
        /// Rows start out expanded.
        /// </summary>
        bool _isOpened = true;
        ObservableCollection<ITreeRowItem> _childRowCollection = new ObservableCollection<ITreeRowItem>();

        public MultiColumnTreeRowItem()
        {
            InitializeComponent();
            this.Focusable = true;

            _childRowCollection.CollectionChanged += _childRows_CollectionChanged;   
        }

        void _childRows_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // assume ChildRowItems only sets multicolumntreenrowitem
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                this._toggleBtn.Visibility = System.Windows.Visibility.Visible;
                this._checkBox.ToolTip = ProductResources.TreeItemExcludeChildren;
                for (int i = 0; i < e.NewItems.Count; ++i)
                {
                    MultiColumnTreeRowItem row = e.NewItems[i] as MultiColumnTreeRowItem;
                    row.ParentRowItem = this;
                    // Children take the container and depth this row has when they are added;
                    // later changes to either are not passed down to them.
                    row.Container = this._container;
                    row.Depth = this.Depth + 1;
                }
            }

            if (_container != null)
            {
                this._container.NeedUpdate = true;
            }
        }



        public MultiColumnTree Container
        {
            set
            {
                _container = value;
            }
        }
        public ITreeRowItem ParentRowItem { get; set; }
        public ObservableCollection<ITreeRowItem> ChildRows
        {
            get
            {
                return _childRowCollection;
            }
        }
        public bool IsOpened
        {
            get
            {
                return _isOpened;
            }
            set
            {
                // ShowChildren and HideChildren only walk the children of a row whose IsOpened is
                // true, so the flag is set before showing and cleared only after hiding.
                if ( _isOpened != value)
                {
                    if (value == true)
                    {
                        _isOpened = value;
                        ShowChildren(this);
                        return;
                    }
                    HideChildren(this);
                    _isOpened = value;
                    
                }
            }
        }
        private void HideChildren(MultiColumnTreeRowItem parentRow)
        {
            if (parentRow.IsOpened == true)
            {
                // Recursion stops at a child that is itself closed, leaving that child's
                // descendants as they are.
                foreach (MultiColumnTreeRowItem item in parentRow._childRowCollection)
                {
                        item.Visibility = Visibility.Collapsed;
                        item._checkBox.IsEnabled = false;
                        item._toggleBtn.IsEnabled = false;
                        HideChildren(item);
                }
            }
        }

        /// <summary>
        /// Make the child row visible dependant on the following:
        /// 1. The parent row == IsOpened (Expanded)
        /// 2. The container IsHidden property for empty folders.
        /// </summary>
        private bool ShowChildren(MultiColumnTreeRowItem parentRow)
        {
            // Returns whether parentRow ends up visible. A row is collapsed only when the
            // container hides empty folders, its folder has zero items and no descendant stayed
            // visible, so an empty folder with a child holding 5 items stays visible. Every row
            // walked must have Folder set, and this row's container is used for the whole walk.
            bool isOpenedContent = false;
            if (parentRow.IsOpened == true)
            {

                foreach (MultiColumnTreeRowItem item in parentRow._childRowCollection)
                {
                    item._checkBox.IsEnabled = true;
                    item._toggleBtn.IsEnabled = true;
                    // The recursive call comes first so it runs for every child even after an
                    // earlier child returned true; with the operands swapped, || would skip it.
                    isOpenedContent = ShowChildren(item) || isOpenedContent;
                }
            }

            // Visiblility depending on if the parent is expanded
            // Visibility showing/hiding empty folders.
            if (
                this._container.HideEmptyFolder == true && 
                parentRow.Folder.ContentCount == 0 && 
                !isOpenedContent 
                )
            {
                parentRow.Visibility = Visibility.Collapsed;
            }
            else
            {
                parentRow.Visibility = Visibility.Visible;
            }
            return parentRow.Visibility == Visibility.Visible;
        }
        // Show/Hide events.
        private void ToggleBtn_Click(object sender, RoutedEventArgs e)
        {
            this.IsOpened = !this._isOpened;
        }

        private void _checkBox_Checked(object sender, RoutedEventArgs e)
        {
            // Holding Shift changes only this row; otherwise, when RecursiveSelection is on, the
            // row's tick state is pushed to each direct child.
            if (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.Shift)
            {
                if (_container.RecursiveSelection == true)
                {
                    foreach (ITreeRowItem row in ChildRows)
                    {
                        row.IsSelected = (this._checkBox.IsChecked == true);
                    }
                }
            }
            // The container is notified on every call, with an empty string argument.
            _container.SetSelectionDirty("");
        }
        /// <summary>
        /// Scrolls the container's viewer to this row's vertical offset within RootPanel, which
        /// puts the row at the top when the viewer can scroll that far.
        /// </summary>
        public void BringIntoView()
        {
            // The row's place in the panel counts only the rows above it that are shown.
            this._container._scrollViewer.ScrollToVerticalOffset(this.TranslatePoint(new Point(0, 0), this._container.RootPanel).Y);
        }
        /// <summary>
        /// Highlights the header while it has keyboard focus; losing focus clears the highlight.
        /// </summary>
        private void _header_GotFocus(object sender, RoutedEventArgs e)
        {
            this._header.Background = new SolidColorBrush(Colors.SkyBlue);
        }

        private void _header_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicking the header gives it focus, so it gets the highlight and the following key
            // presses.
            this._header.Focus();
        }

        private void _header_LostFocus(object sender, RoutedEventArgs e)
        {
            this._header.Background = null;
        }
        private void _header_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            { 
                case System.Windows.Input.Key.Space:
                    // Space flips the tick; a null (indeterminate) state stays null, because
                    // negating a null bool? gives null.
                    this._checkBox.IsChecked = !this._checkBox.IsChecked;
                    break;
            }
        }

        public void Dispose()
        {
            // Disposes the folder this row shows, so Folder must be set.
            Folder.Dispose();
        }
    }
}
