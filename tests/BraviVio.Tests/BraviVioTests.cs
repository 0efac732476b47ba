/*
 * Tests a mail library that reads a ".pst" built here as a zip archive, with entry paths as
 * folders and .eml text as messages. They also cover a Session that finds stores and contact lists
 * in the directory named by MAPI_PROFILE_DIR, and an Exporter that collects email addresses from
 * folders or address book containers. Each test writes its input files into a fresh temporary
 * directory, then checks the folder tree, counts and names. Export tests pass one Recorder as
 * presenter, item handler and logger, so that a single object captures progress, status changes
 * and the written log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using BraviVio;
using Xunit;

namespace BraviVio.Tests
{
	// One class, so the tests that set MAPI_PROFILE_DIR never run at the same time.
	public class BraviVioTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test writes into its own temporary
		/// directory.
		/// </summary>
		private readonly string _dir = Directory.CreateTempSubdirectory("bravivio").FullName;

		public void Dispose()
		{
			// The variable is cleared before the directory goes, so a test that never sets it sees
			// no profile.
			Environment.SetEnvironmentVariable("MAPI_PROFILE_DIR", null);
			Directory.Delete(_dir, true);
		}

		/// <summary>
		/// Each entry path becomes a zip entry; a path ending in "/" with empty text, such as
		/// "Sent/", yields a folder with no messages.
		/// </summary>
		private string WritePst(string name, params (string Path, string Text)[] entries)
		{
			string path = Path.Combine(_dir, name);
			using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
			{
				foreach (var entry in entries)
				{
					// The writer is disposed before the archive, so each entry's text is flushed
					// before the zip is closed.
					using (var writer = new StreamWriter(zip.CreateEntry(entry.Path).Open()))
					{
						writer.Write(entry.Text);
					}
				}
			}
			return path;
		}

		private static string Mail(string from, string subject)
		{
			// The body holds an address that no export test expects to see, so only the From and
			// Subject headers are scanned.
			return "From: " + from + "\r\nSubject: " + subject + "\r\nDate: Mon, 7 Dec 2026 10:00:00 +0000\r\n\r\nbody nobody@body.example\r\n";
		}

		[Fact]
		public void InitializeRefusesEveryKey()
		{
			// Any user and key are expected to be rejected with this exception.
			Assert.Throws<UnauthorizedAccessException>(() => MAPIInit.Initialize("user", "ABCD-1234"));
		}

		[Fact]
		public void PstSessionGivesNestedFoldersAsInTheFile()
		{
			// Work and Deep exist only through the path of c.eml, and Sent exists only through its
			// directory entry.
			string path = WritePst("mail.pst",
				("Inbox/a.eml", Mail("a@example.com", "one")),
				("Inbox/b.eml", Mail("b@example.com", "two")),
				("Inbox/Work/Deep/c.eml", Mail("c@example.com", "three")),
				("Sent/", ""));
			PSTSession session = new PSTSession(path);

			MessageStore store = Assert.Single(session.GetStores());
			Assert.Equal("mail.pst", store.StoreName);
			Assert.Equal(path, session.PSTFilePath);
			MAPIFolder[] top = store.GetFolders();
			Assert.Equal(new[] { "Inbox", "Sent" }, top.Select(f => f.FolderName));
			// Counts cover direct messages only: Inbox has a.eml and b.eml (2), and c.eml under
			// Deep is not counted.
			Assert.Equal(new[] { 2, 0 }, top.Select(f => f.ContentCount));
			Assert.All(top, f => Assert.Null(f.ParentFolder));
			Assert.All(top, f => Assert.Same(store, f.OwnerStore));
			MAPIFolder work = Assert.Single(top[0].GetSubFolders());
			Assert.Same(top[0], work.ParentFolder);
			Assert.Equal(0, work.ContentCount);
			MAPIFolder deep = Assert.Single(work.GetSubFolders());
			// Names are joined with a backslash, even though the entry path used "/".
			Assert.Equal("Inbox\\Work\\Deep", deep.FullFolderPath);
			Assert.Equal(1, deep.ContentCount);
			Assert.Equal(ContainerClass.EMail, deep.DefaultItemType);
			Assert.Empty(deep.GetSubFolders());

			deep.Dispose();
			// A second Dispose is expected not to throw.
			deep.Dispose();
			session.ReleaseStores();
			Assert.Empty(session.GetStores());
		}

		[Fact]
		public void PstSessionOnAMissingFileFails()
		{
			Assert.Throws<FileNotFoundException>(() => new PSTSession(Path.Combine(_dir, "missing.pst")));
		}

		[Fact]
		public void LogonOpensTheProfileStoresAndContainers()
		{
			WritePst("a.pst", ("Inbox/a.eml", Mail("a@example.com", "one")));
			WritePst("b.pst", ("Inbox/", ""));
			// The blank line should not count as an entry, so ContentCount is 2.
			File.WriteAllLines(Path.Combine(_dir, "Contacts.txt"), new[] { "Ann <ann@example.com>", "", "bob@example.com" });
			Environment.SetEnvironmentVariable("MAPI_PROFILE_DIR", _dir);

			Session session = new Session(false);
			session.Logon();
			Assert.Equal(new[] { "a.pst", "b.pst" }, session.GetStores().Select(s => s.StoreName));
			AddressBookContainer container = Assert.Single(session.OpenAddressBook().GetContainers());
			Assert.Equal("Contacts.txt", container.Name);
			Assert.Equal(2u, container.ContentCount);
			session.ReleaseStores();

			// A second Logon with no profile directory is expected to find no stores or
			// containers.
			Environment.SetEnvironmentVariable("MAPI_PROFILE_DIR", null);
			session.Logon();
			Assert.Empty(session.GetStores());
			Assert.Empty(session.OpenAddressBook().GetContainers());
		}

		[Fact]
		public void ExportWritesEachIdOnceFromSendersAndSubjects()
		{
			PSTSession session = new PSTSession(WritePst("mail.pst",
				("Inbox/a.eml", Mail("Ann <ann@example.com>", "ask bob.smith@mail.example.org")),
				("Inbox/b.eml", Mail("no address", "nothing")),
				("Sent/c.eml", Mail("ANN@example.com", "cc carl@example.net."))));
			var recorder = new Recorder();
			List<IExportItem> items = FolderItems(session);

			new Exporter(recorder, recorder, recorder).Export(items);

			// Ann appears once despite "Ann" and "ANN"; the trailing period after carl is dropped;
			// and the order follows first appearance.
			Assert.Equal("ann@example.com\nbob.smith@mail.example.org\ncarl@example.net\n", recorder.Log.Replace("\r\n", "\n"));
			// One InProgress/Completed pair is expected for each top-level folder, Inbox then
			// Sent.
			Assert.Equal(new[] { ExportStatus.InProgress, ExportStatus.Completed, ExportStatus.InProgress, ExportStatus.Completed }, recorder.Statuses);
			Assert.Equal(100, recorder.OverAll);
			Assert.Equal("2/2", recorder.Folders);
			Assert.Equal("3", recorder.Items);
			Assert.Equal("Completed", recorder.Message);
			Assert.Equal(1, recorder.Step);
		}

		[Fact]
		public void ExportReadsAddressBookEntries()
		{
			File.WriteAllLines(Path.Combine(_dir, "Contacts.txt"), new[] { "Ann <ann@example.com>", "Nobody" });
			Environment.SetEnvironmentVariable("MAPI_PROFILE_DIR", _dir);
			Session session = new Session(false);
			var recorder = new Recorder();

			// The "Nobody" line has no address and yields nothing; the current label is the
			// container's name.
			new Exporter(recorder, recorder, recorder).Export(session.OpenAddressBook().GetContainers().Select(c => (IExportItem)new ContainerItem(c)).ToList());

			Assert.Equal("ann@example.com", recorder.Log.Trim());
			Assert.Equal("Contacts.txt", recorder.Label);
		}

		[Fact]
		public void CancelStopsTheExportAndTheNextExportRunsWhole()
		{
			PSTSession session = new PSTSession(WritePst("mail.pst",
				("A/a.eml", Mail("a@example.com", "")),
				("B/b.eml", Mail("b@example.com", "")),
				("C/c.eml", Mail("c@example.com", ""))));
			List<IExportItem> items = FolderItems(session);
			var recorder = new Recorder();
			var exporter = new Exporter(recorder, recorder, recorder);
			// Cancel is called inside the first Completed notification, so only folder A is
			// exported.
			recorder.OnCompleted = exporter.Cancel;

			exporter.Export(items);

			Assert.Equal("a@example.com", recorder.Log.Trim());
			Assert.Equal(new[] { ExportStatus.InProgress, ExportStatus.Completed }, recorder.Statuses);
			Assert.Equal("Operation cancelled", recorder.Message);
			Assert.Equal(1, recorder.Step);

			recorder.OnCompleted = null;
			// Only the statuses are reset, and Log keeps growing; the later check counts statuses
			// alone, expecting all three folders this time.
			recorder.Statuses.Clear();
			exporter.Export(items);
			Assert.Equal(3, recorder.Statuses.Count(s => s == ExportStatus.Completed));
			Assert.Equal("Completed", recorder.Message);
		}

		private static List<IExportItem> FolderItems(PSTSession session)
		{
			// Only the first store's top-level folders are wrapped as export items.
			return session.GetStores()[0].GetFolders().Select(f => (IExportItem)new FolderItem(f)).ToList();
		}

		private class FolderItem : IExportItemMAPIFolder
		{
			public FolderItem(MAPIFolder folder) { Folder = folder; }
			public MAPIFolder Folder { get; }
		}

		private class ContainerItem : IExportItemABContainer
		{
			public ContainerItem(AddressBookContainer container) { ABContainer = container; }
			public AddressBookContainer ABContainer { get; }
		}

		private class Recorder : IProgressPresenter, IExportItemHandler, ILogger
		{
			public string Log = "", Label, Folders, Items, Message;
			public double OverAll;
			public long Step = -1;
			public List<ExportStatus> Statuses = new List<ExportStatus>();
			public Action OnCompleted;

			/// <summary>
			/// The current progress value is accepted and ignored.
			/// </summary>
			public double CurrentProgressValue { set { } }
			public string CurrentProgressLabel { set { Label = value; } }
			public double OverAllProgressValue { set { OverAll = value; } }
			public string OverAllFoldersLabel { set { Folders = value; } }
			public string OverAllItemsLabel { set { Items = value; } }
			public string ProgressMessage { set { Message = value; } }
			public void SetCurrentWorkflowStep(long stepIndex) { Step = stepIndex; }

			public void NotifyStatusChanged(ExportStatus newStatus, IExportItem forThis)
			{
				Statuses.Add(newStatus);
				if (newStatus == ExportStatus.Completed)
				{
					// The hook runs after the status is recorded, so the cancelling folder's
					// Completed is still counted.
					OnCompleted?.Invoke();
				}
			}

			/// <summary>
			/// The log accumulates every write, and GetLogStream returns all the text written so
			/// far.
			/// </summary>
			public void WriteLog(string logString) { Log += logString; }
			public string GetLogStream() { return Log; }
		}
	}
}
