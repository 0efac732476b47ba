/*
 * Switches between two content panels, one for Outlook and one for PST, according to which of two
 * radio buttons is checked. The panels are supplied from outside through OutlookTabItem and
 * PSTTabItem. TabHeaderSelected and TabHeaderDeSelected check which radio button raised the event,
 * then show or hide the matching panel and ask the newly selected one to load its view through
 * IFolderView.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EMailIDFarmerNS
{
    public partial class MainTab : UserControl
    {
        public MainTab()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns null when neither radio button is checked, including when IsChecked is null
        /// rather than false.
        /// </summary>
        public UIElement SelectedTabItem
        {
            get
            {
                if (_outlookRadio.IsChecked == true)
                {
                    return _outlookTabItem;
                }
                else if (_fromPSTRadio.IsChecked == true)
                {
                    return _PSTTabItem;
                }

                return null;
            }
        }

        private UIElement _outlookTabItem;
        private UIElement _PSTTabItem;

        public UIElement OutlookTabItem
        {
            get
            {
                return this._outlookTabItem;
            }
            set
            {
                    this._outlookTabItem = value;
                    // A panel assigned while its radio button is unchecked keeps whatever
                    // Visibility it already had; it is forced visible only when its radio button
                    // is checked.
                    if((_outlookRadio.IsChecked == true) && (value != null))
                        this._outlookTabItem.Visibility = Visibility.Visible;
            }
        }

        public UIElement PSTTabItem
        {
            get
            {
                return this._PSTTabItem;
            }
            set
            {
               
                    this._PSTTabItem = value;
                    if ((_fromPSTRadio.IsChecked == true) && (value != null))
                        this._PSTTabItem.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The panel is cast to IFolderView before LoadView is called. The Outlook panel is made
        /// visible before its view loads, while the PST panel is made visible after.
        /// </summary>
        private void TabHeaderSelected(object sender, RoutedEventArgs e)
        {
            if (sender == _outlookRadio)
            {
                if (OutlookTabItem != null)
                {
                    OutlookTabItem.Visibility = Visibility.Visible;
                    (OutlookTabItem as IFolderView).LoadView();
                }
            }
            else if (sender == _fromPSTRadio)
            {
                if (PSTTabItem != null)
                {
                    (PSTTabItem as IFolderView).LoadView();
                    PSTTabItem.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so a deselected panel keeps its layout space.
        /// </summary>
        private void TabHeaderDeSelected(object sender, RoutedEventArgs e)
        {
            if (sender == _outlookRadio)
            {
                if (OutlookTabItem != null)
                    OutlookTabItem.Visibility = Visibility.Hidden;
            }
            else if (sender == _fromPSTRadio)
            {
                if (PSTTabItem != null)
                    PSTTabItem.Visibility = Visibility.Hidden;
            }
        }
    }

    class HeaderTabItem
    {
        public string Content { get; set; }
        public Uri ImageUri { get; set; }

    }
    
}
