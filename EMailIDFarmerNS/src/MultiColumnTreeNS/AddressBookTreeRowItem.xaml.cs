/*
 * Shows one address book container as a row of a multi-column tree, with an expand toggle, a check
 * box and an indented header. Rows form a tree through ChildRows: adding a child gives it this row
 * as parent, the same tree control and a depth one deeper. Opening or closing a row walks its
 * descendants recursively to show or collapse them. Checking a row copies its state to its
 * non-empty children, and selection changes are reported to the tree through SetSelectionDirty.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EMailIDFarmerNS;
using EMailIDFarmerNS.Resources;
using BraviVio;

namespace MultiColumnTreeNS
{
	public partial class AddressBookTreeRowItem : UserControl, IExportItemABContainer, ITreeRowItem, IDisposable
	{
		private int _depth;
		private AddressBookContainer _abContainer;
		private MultiColumnTree _container;

		public int Index { get; set; }
		public long AssociatedContentCount => _abContainer.ContentCount;

		public AddressBookContainer ABContainer
		{
			get { return _abContainer; }
			set
			{
				_abContainer = value;
				// The value must not be null, since its Name is read at once to fill the header.
				_header.Text = _abContainer.Name;
			}
		}

		public bool IsSelected
		{
			get => _checkBox.IsChecked == true;
			set
			{
				_checkBox.IsChecked = value;
				// Container must already be set. The tree is notified on every assignment, even
				// when the value is unchanged.
				_container.SetSelectionDirty("");
			}
		}

		public string Header
		{
			get { return _header.Text; }
			set { _header.Text = value; }
		}

		public int Depth
		{
			get { return _depth; }
			set
			{
				// Zero and negative values are ignored and the old depth is kept. Each level
				// indents by 24 pixels, so depth 2 gives a 48-pixel padder.
				if (value > 0)
				{
					_depth = value;
					_padderCanvas.Width = _depth*24;
				}
			}
		}

		public AddressBookTreeRowItem()
		{
			InitializeComponent();
			this.Focusable = true;
			this._childRowCollection.CollectionChanged += this._childRowCollection_CollectionChanged;
			ItemContainerClass = ContainerClass.AddressBook;
		}

		private void _childRowCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null && e.NewItems.Count > 0)
			{
				_toggleBtn.Visibility = Visibility.Visible;
				_checkBox.ToolTip = ProductResources.TreeItemExcludeChildren;
				// Every added item must be an AddressBookTreeRowItem, since the loop casts each
				// one. A child of a root at depth 0 gets depth 1.
				foreach (AddressBookTreeRowItem itm in e.NewItems)
				{
					itm.ParentRowItem = this;
					itm.Container = _container;
					itm.Depth = this.Depth + 1;
				}
			}
			if (_container != null)
			{
				_container.NeedUpdate = true;
			}
		}

		public MultiColumnTree Container
		{
			set { _container = value;}
		}

		public ITreeRowItem ParentRowItem { get; set; }

		private ObservableCollection<ITreeRowItem> _childRowCollection = new ObservableCollection<ITreeRowItem>();
		public ObservableCollection<ITreeRowItem> ChildRows => _childRowCollection;

		private bool _isOpened = true;

		public bool IsOpened
		{
			get
			{
				return _isOpened;
			}
			set
			{
				if (_isOpened != value)
				{
					// Opening sets the flag before ShowChildren runs, and closing hides the
					// children before clearing it, because both walks skip a row whose IsOpened is
					// false.
					if (value)
					{
						_isOpened = value;
						ShowChildren(this);
					}
					else
					{
						HideChildren(this);
						_isOpened = value;
					}
				}
			}
		}

		private void HideChildren(AddressBookTreeRowItem parentRow)
		{
			// Recursion stops at closed rows, since their children were already collapsed when
			// those rows closed.
			if (parentRow.IsOpened)
			{
				foreach (AddressBookTreeRowItem child in parentRow._childRowCollection)
				{
					child.Visibility = Visibility.Collapsed;
					child._checkBox.IsEnabled = false;
					child._toggleBtn.IsEnabled = false;
					HideChildren(child);
				}
			}
		}

		/// <summary>
		/// Returns whether parentRow ends up visible. With HideEmptyFolder on, a row with a content
		/// count of 0 and no visible descendant is collapsed. For example, an empty leaf collapses,
		/// but an empty folder holding one non-empty child stays shown.
		/// </summary>
		private bool ShowChildren(AddressBookTreeRowItem parentRow)
		{
			var returnValue = false;
			if (parentRow.IsOpened)
			{
				foreach (AddressBookTreeRowItem child in parentRow._childRowCollection)
				{
					child._checkBox.IsEnabled = true;
					child._toggleBtn.IsEnabled = true;
					// The recursive call comes before ||, so every child is visited rather than
					// stopping after the first visible one.
					returnValue = ShowChildren(child) || returnValue;
				}
			}
			if (_container.HideEmptyFolder && (parentRow.AssociatedContentCount == 0)
			    && (!returnValue))
			{
				parentRow.Visibility = Visibility.Collapsed;
			}
			else
			{
				parentRow.Visibility = Visibility.Visible;
			}
			return parentRow.Visibility == Visibility.Visible;
		}

		private void ToggleBtn_Click(object sender, RoutedEventArgs e)
		{
			IsOpened = !_isOpened;
		}

		private void _checkBox_Checked(object sender, RoutedEventArgs e)
		{
			// Holding Shift changes only this row. Otherwise the new state is copied to each
			// non-empty child, and that child's IsSelected setter also reports the change.
			if(Keyboard.Modifiers != ModifierKeys.Shift)
			{
				foreach (var child in ChildRows)
				{
					if (!child.EmptyRow)
					{
						child.IsSelected = _checkBox.IsChecked == true;
					}
				}
			}
			_container.SetSelectionDirty("");
		}

		public void BringIntoView()
		{
			// The row's place in the panel counts only the rows above it that are shown.
			_container._scrollViewer.ScrollToVerticalOffset(TranslatePoint(new Point(0, 0), _container.RootPanel).Y);
		}

		private void _header_GotFocus(object sender, RoutedEventArgs e)
		{
			_header.Background = new SolidColorBrush(Colors.SkyBlue);
		}

		private void _header_MouseDown(object sender, MouseButtonEventArgs e)
		{
			_header.Focus();
		}

		private void _header_LostFocus(object sender, RoutedEventArgs e)
		{
			_header.Background = null;
		}

		private void _header_KeyUp(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Space:
				{
					_checkBox.IsChecked = !_checkBox.IsChecked;
					break;
				}
			}
		}

		public void Dispose()
		{
			// The row disposes the container it was given.
			_abContainer.Dispose();
		}

		public ContainerClass ItemContainerClass { get; private set; }
		public bool EmptyRow { get; set; }
	}
}
