using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BraviVio
{
	/// <summary>
	/// Extracts the e-mail IDs from the senders and subjects of folders and from the entries of
	/// address-book containers, writing each ID once per export to the logger, one a line.
	/// </summary>
	public class Exporter : ICancelable
	{
		private static readonly Regex EMailIdPattern = new Regex(@"[A-Za-z0-9._%+-]+@[A-Za-z0-9-]+(\.[A-Za-z0-9-]+)*\.[A-Za-z]{2,}");

		private IProgressPresenter _presenter;
		private IExportItemHandler _handler;
		private ILogger _logger;

		/// <summary>Set by Cancel, possibly from another thread; Export clears it when it starts.</summary>
		private volatile bool _cancelled;

		public Exporter(IProgressPresenter presenter, IExportItemHandler handler, ILogger logger)
		{
			_presenter = presenter;
			_handler = handler;
			_logger = logger;
		}

		/// <summary>
		/// Stops the running export before its next row.
		/// </summary>
		public void Cancel()
		{
			_cancelled = true;
		}

		/// <summary>
		/// Runs on the caller's thread, one item after another, then moves the presenter to the report step.
		/// </summary>
		public void Export(ICollection<IExportItem> items)
		{
			_cancelled = false;
			HashSet<string> written = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			int done = 0;
			foreach (IExportItem item in items)
			{
				if (_cancelled)
				{
					break;
				}
				_handler.NotifyStatusChanged(ExportStatus.InProgress, item);
				List<string> texts = new List<string>();
				_presenter.CurrentProgressLabel = ReadRows(item, texts);
				_presenter.CurrentProgressValue = 0;
				for (int row = 0; row < texts.Count && !_cancelled; row++)
				{
					foreach (Match match in EMailIdPattern.Matches(texts[row]))
					{
						if (written.Add(match.Value))
						{
							_logger.WriteLog(match.Value + Environment.NewLine);
							_presenter.OverAllItemsLabel = written.Count.ToString();
						}
					}
					_presenter.CurrentProgressValue = (row + 1) * 100.0 / texts.Count;
				}
				if (_cancelled)
				{
					_handler.NotifyStatusChanged(ExportStatus.Cancelled, item);
					break;
				}
				done++;
				_handler.NotifyStatusChanged(ExportStatus.Completed, item);
				_presenter.OverAllProgressValue = done * 100.0 / items.Count;
				_presenter.OverAllFoldersLabel = done + "/" + items.Count;
			}
			_presenter.ProgressMessage = _cancelled ? "Operation cancelled" : "Completed";
			_presenter.SetCurrentWorkflowStep(1);
		}

		/// <summary>
		/// Puts the text of each of the item's rows into texts (a message's sender name and
		/// subject, an entry's display name) and gives the item's name.
		/// </summary>
		private static string ReadRows(IExportItem item, List<string> texts)
		{
			IExportItemMAPIFolder folderItem = item as IExportItemMAPIFolder;
			if (folderItem != null)
			{
				foreach (Message message in folderItem.Folder.GetMessages())
				{
					texts.Add(message._senderName + " " + message._subject);
					message.Dispose();
				}
				return folderItem.Folder.FolderName;
			}
			IExportItemABContainer containerItem = item as IExportItemABContainer;
			if (containerItem != null)
			{
				foreach (MailUser entry in containerItem.ABContainer.GetEntries())
				{
					texts.Add(entry.DisplayName);
					entry.Dispose();
				}
				return containerItem.ABContainer.Name;
			}
			return "";
		}
	}
}
