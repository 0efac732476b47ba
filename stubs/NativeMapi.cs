// Stand-in for the native MAPI layer (Outlook's MAPI subsystem and the product's native MAPI helper), which is not on this machine: it works on plain files, see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace BraviVio
{
	// Opaque native interfaces: BraviVio only holds pointers to them, and the stand-in leaves those null.
	internal struct IMsgStore { }
	internal struct IMAPIFolder { }
	internal struct IMAPITable { }
	internal struct IMAPISession { }
	internal struct IAddrBook { }
	internal struct IMAPIContainer { }
	internal struct IMailUser { }
	internal struct IMessage { }

	/// <summary>A counted block of bytes, as MAPI hands out entry IDs.</summary>
	internal unsafe struct _SBinary
	{
		public uint cb;
		public byte* lpb;
	}

	/// <summary>
	/// A message store is a zip archive (directories are folders, each .eml entry a message); the
	/// default profile is the folder named by MAPI_PROFILE_DIR, whose *.pst files are its stores and
	/// whose *.txt files are its address-book containers, one entry a line. An entry ID holds
	/// "file|path inside the file". Table rows give the entry ID as an IntPtr to an _SBinary.
	/// </summary>
	internal static unsafe class NativeMethods
	{
		private const string ProfileVariable = "MAPI_PROFILE_DIR";

		/// <summary>The native helper's licence check: the stand-in has no key check and refuses every user and key.</summary>
		internal static void InitializeMapi(sbyte* userName, sbyte* regKey)
		{
			throw new UnauthorizedAccessException("The licence key was refused.");
		}

		internal static void OleUninitialize()
		{
		}

		internal static void MAPIUninitialize()
		{
		}

		internal static void FreeEntryId(_SBinary* entryId)
		{
			Marshal.FreeHGlobal((IntPtr)entryId->lpb);
			Marshal.FreeHGlobal((IntPtr)entryId);
		}

		/// <summary>Opens a store file; a missing file or one that is no zip throws.</summary>
		internal static _SBinary* OpenMsgStore(string path)
		{
			using (ZipFile.OpenRead(path))
			{
			}
			return AllocEntryId(Path.GetFullPath(path), "");
		}

		/// <summary>Rows of the default profile's stores: entry ID, display name.</summary>
		internal static List<object[]> GetStoresTable()
		{
			return ProfileFiles("*.pst").Select(p => new object[] { (IntPtr)OpenMsgStore(p), Path.GetFileName(p) }).ToList();
		}

		/// <summary>Rows of the folders just under a store's top or under a folder: entry ID, display name, message count.</summary>
		internal static List<object[]> GetHierarchyTable(_SBinary* folderId)
		{
			string file, folder;
			ReadEntryId(folderId, out file, out folder);
			using (ZipArchive zip = ZipFile.OpenRead(file))
			{
				// A folder may stand as its own directory entry or only in the paths of its messages.
				var folders = new SortedSet<string>(StringComparer.Ordinal);
				foreach (ZipArchiveEntry entry in zip.Entries)
				{
					string path = entry.FullName.Replace('\\', '/');
					for (int slash = path.IndexOf('/'); slash >= 0; slash = path.IndexOf('/', slash + 1))
					{
						folders.Add(path.Substring(0, slash + 1));
					}
				}
				return folders.Where(f => f.Length > folder.Length && f.StartsWith(folder, StringComparison.Ordinal) && f.IndexOf('/', folder.Length) == f.Length - 1)
					.Select(f => new object[] { (IntPtr)AllocEntryId(file, f), f.Substring(folder.Length, f.Length - folder.Length - 1), Messages(zip, f).Count() })
					.ToList();
			}
		}

		/// <summary>Rows of a folder's messages: entry ID, sender name, sent time, subject, flags, class, size.</summary>
		internal static List<object[]> GetContentsTable(_SBinary* folderId)
		{
			string file, folder;
			ReadEntryId(folderId, out file, out folder);
			var rows = new List<object[]>();
			using (ZipArchive zip = ZipFile.OpenRead(file))
			{
				foreach (ZipArchiveEntry entry in Messages(zip, folder))
				{
					Dictionary<string, string> headers = ReadHeaders(entry);
					rows.Add(new object[] { (IntPtr)AllocEntryId(file, entry.FullName), Header(headers, "From"), Header(headers, "Date"),
						Header(headers, "Subject"), 0, "IPM.Note", (uint)entry.Length });
				}
			}
			return rows;
		}

		/// <summary>Rows of the default profile's address-book containers: entry ID, display name, entry count.</summary>
		internal static List<object[]> GetAddressBookTable()
		{
			return ProfileFiles("*.txt").Select(p => new object[] { (IntPtr)AllocEntryId(Path.GetFullPath(p), ""), Path.GetFileName(p), (uint)Entries(p).Count }).ToList();
		}

		/// <summary>Rows of a container's entries: entry ID, display name, address type.</summary>
		internal static List<object[]> GetContainerTable(_SBinary* containerId)
		{
			string file, unused;
			ReadEntryId(containerId, out file, out unused);
			return Entries(file).Select((line, i) => new object[] { (IntPtr)AllocEntryId(file, i.ToString()), line, "SMTP" }).ToList();
		}

		private static string[] ProfileFiles(string pattern)
		{
			string profile = Environment.GetEnvironmentVariable(ProfileVariable);
			if (string.IsNullOrEmpty(profile) || !Directory.Exists(profile))
			{
				return new string[0];
			}
			string[] files = Directory.GetFiles(profile, pattern);
			Array.Sort(files, StringComparer.Ordinal);
			return files;
		}

		private static List<string> Entries(string file)
		{
			return File.ReadAllLines(file).Where(line => line.Trim().Length > 0).ToList();
		}

		private static IEnumerable<ZipArchiveEntry> Messages(ZipArchive zip, string folder)
		{
			return zip.Entries.Where(e => e.FullName.EndsWith(".eml", StringComparison.OrdinalIgnoreCase)
				&& e.FullName.Replace('\\', '/').LastIndexOf('/') + 1 == folder.Length && e.FullName.Replace('\\', '/').StartsWith(folder, StringComparison.Ordinal));
		}

		/// <summary>RFC 822 headers up to the first empty line; folded lines join the header above.</summary>
		private static Dictionary<string, string> ReadHeaders(ZipArchiveEntry entry)
		{
			var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string last = null;
			using (var reader = new StreamReader(entry.Open()))
			{
				for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
				{
					int colon = line.IndexOf(':');
					if ((line[0] == ' ' || line[0] == '\t') && last != null)
					{
						headers[last] += " " + line.Trim();
					}
					else if (colon > 0)
					{
						last = line.Substring(0, colon).Trim();
						headers[last] = line.Substring(colon + 1).Trim();
					}
				}
			}
			return headers;
		}

		private static string Header(Dictionary<string, string> headers, string name)
		{
			string value;
			return headers.TryGetValue(name, out value) ? value : "";
		}

		private static _SBinary* AllocEntryId(string file, string path)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(file + "|" + path);
			_SBinary* entryId = (_SBinary*)Marshal.AllocHGlobal(sizeof(_SBinary));
			entryId->cb = (uint)bytes.Length;
			entryId->lpb = (byte*)Marshal.AllocHGlobal(bytes.Length);
			Marshal.Copy(bytes, 0, (IntPtr)entryId->lpb, bytes.Length);
			return entryId;
		}

		private static void ReadEntryId(_SBinary* entryId, out string file, out string path)
		{
			string id = Encoding.UTF8.GetString(entryId->lpb, (int)entryId->cb);
			int bar = id.LastIndexOf('|');
			file = id.Substring(0, bar);
			path = id.Substring(bar + 1);
		}
	}
}
