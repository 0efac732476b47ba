/*
 * Opens the PST file named on the command line and walks every folder of its store, depth-first,
 * into a list of export items. It then hands the list to an Exporter whose presenter, handler and
 * logger are all one ConsoleOutput. Each distinct e-mail ID goes through WriteLog to standard
 * output, while folder statuses and progress go to standard error, so the IDs can be redirected on
 * their own. Export runs on the caller's thread, so the stores are released only once every folder
 * has been read.
 */
using System;
using System.Collections.Generic;
using BraviVio;

namespace BraviVio.Example
{
	/// <summary>
	/// Prints the e-mail IDs of all the folders of one PST file: dotnet run -- FILE.pst
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: dotnet run -- FILE.pst");
				// Exit code 2 marks a wrong argument count; a finished run returns 0.
				return 2;
			}
			PSTSession session = new PSTSession(args[0]);
			List<IExportItem> items = new List<IExportItem>();
			AddFolders(items, session.GetStores()[0].GetFolders());
			ConsoleOutput output = new ConsoleOutput();
			new Exporter(output, output, output).Export(items);
			session.ReleaseStores();
			return 0;
		}

		/// <summary>
		/// Each folder is added before its subfolders, so a parent always comes ahead of its
		/// children in the export order.
		/// </summary>
		private static void AddFolders(List<IExportItem> items, MAPIFolder[] folders)
		{
			foreach (MAPIFolder folder in folders)
			{
				items.Add(new FolderItem(folder));
				AddFolders(items, folder.GetSubFolders());
			}
		}

		private class FolderItem : IExportItemMAPIFolder
		{
			public FolderItem(MAPIFolder folder)
			{
				Folder = folder;
			}

			public MAPIFolder Folder { get; private set; }
		}

		/// <summary>Presenter, handler and logger in one: the IDs to standard output, the rest to standard error.</summary>
		private class ConsoleOutput : IProgressPresenter, IExportItemHandler, ILogger
		{
			public double CurrentProgressValue { set { } }
			public string CurrentProgressLabel { set { } }
			public double OverAllProgressValue { set { } }
			/// <summary>
			/// The Exporter sets this to done over total, e.g. "3/7" after the third of seven
			/// folders.
			/// </summary>
			public string OverAllFoldersLabel { set { Console.Error.WriteLine("folders done: " + value); } }
			public string OverAllItemsLabel { set { } }
			public string ProgressMessage { set { Console.Error.WriteLine(value); } }

			public void SetCurrentWorkflowStep(long stepIndex)
			{
			}

			public void NotifyStatusChanged(ExportStatus newStatus, IExportItem forThis)
			{
				// The cast holds because Main passes only FolderItem objects to the Exporter.
				Console.Error.WriteLine(((IExportItemMAPIFolder)forThis).Folder.FullFolderPath + ": " + newStatus);
			}

			public void WriteLog(string logString)
			{
				Console.Write(logString);
			}

			public string GetLogStream()
			{
				return null;
			}
		}
	}
}
