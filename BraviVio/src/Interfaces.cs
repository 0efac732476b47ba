namespace BraviVio
{
	/// <summary>Kind of store provider; only an unknown one is told apart.</summary>
	public enum StoreProviderTypes
	{
		Unknown
	}

	/// <summary>Kind of items a folder, a tree row or a message holds.</summary>
	public enum ContainerClass
	{
		EMail,
		FolderHeader,
		AddressBook
	}

	/// <summary>Status of one export item, as the extraction reports it.</summary>
	public enum ExportStatus
	{
		InProgress,
		Completed,
		Cancelled
	}

	/// <summary>Receives the extraction's output text.</summary>
	public interface ILogger
	{
		void WriteLog(string logString);
		string GetLogStream();
	}

	/// <summary>One thing that the extraction reads: a folder or an address-book container.</summary>
	public interface IExportItem
	{
	}

	public interface IExportItemMAPIFolder : IExportItem
	{
		MAPIFolder Folder { get; }
	}

	public interface IExportItemABContainer : IExportItem
	{
		AddressBookContainer ABContainer { get; }
	}

	/// <summary>Told when an item's export starts and ends.</summary>
	public interface IExportItemHandler
	{
		void NotifyStatusChanged(ExportStatus newStatus, IExportItem forThis);
	}

	/// <summary>Shows the extraction's progress; a value of -1 means indeterminate.</summary>
	public interface IProgressPresenter
	{
		double CurrentProgressValue { set; }
		string CurrentProgressLabel { set; }
		double OverAllProgressValue { set; }
		string OverAllFoldersLabel { set; }
		string OverAllItemsLabel { set; }
		string ProgressMessage { set; }
		void SetCurrentWorkflowStep(long stepIndex);
	}

	/// <summary>A running job that can be asked to stop.</summary>
	public interface ICancelable
	{
		void Cancel();
	}
}
