using System.Collections.ObjectModel;
using BraviVio;
using MultiColumnTreeNS;

namespace EMailIDFarmerNS
{
    public interface ITreeRowItem : System.IDisposable
    {
        int Index { get; set; }
        bool IsSelected { get; set; }
        MultiColumnTree Container { set; }
        ObservableCollection<ITreeRowItem> ChildRows { get; }
        ITreeRowItem ParentRowItem { get; set; }
        /// <summary>
        /// Rows that cannot collapse return true and ignore writes.
        /// </summary>
        bool IsOpened { get; set; }
        /// <summary>
        /// Get the associated clickable items to scan through EVERYTHING within the 
        /// PST.
        /// </summary>
        long AssociatedContentCount { get; }
        ContainerClass ItemContainerClass { get; }
        bool EmptyRow { get; set; }
    }
}
