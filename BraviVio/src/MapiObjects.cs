using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace BraviVio
{
	#region MAPIFolder
	public partial class MAPIFolder
	{
		/// <summary>
		/// Folders from the rows of a hierarchy table: entry ID, name, message count.
		/// </summary>
		internal static unsafe MAPIFolder[] FromHierarchyTable(List<object[]> rows, MessageStore ownerStore, MAPIFolder parentFolder)
		{
			MAPIFolder[] folders = new MAPIFolder[rows.Count];
			for (int i = 0; i < rows.Count; i++)
			{
				MAPIFolder folder = new MAPIFolder();
				folder._pEntryId = (_SBinary*)(IntPtr)rows[i][0];
				folder.FolderName = (string)rows[i][1];
				folder.FullFolderPath = parentFolder == null ? folder.FolderName : parentFolder.FullFolderPath + "\\" + folder.FolderName;
				folder.ContentCount = (int)rows[i][2];
				folder.m_DefaultItemType = ContainerClass.EMail;
				folder._isValidFolder = true;
				folder.OwnerStore = ownerStore;
				folder.ParentFolder = parentFolder;
				folders[i] = folder;
			}
			return folders;
		}

		/// <summary>
		/// The folders just under this one.
		/// </summary>
		public unsafe MAPIFolder[] GetSubFolders()
		{
			return FromHierarchyTable(NativeMethods.GetHierarchyTable(_pEntryId), OwnerStore, this);
		}

		/// <summary>
		/// The folder's messages with their contents columns; the caller disposes them.
		/// </summary>
		internal unsafe List<Message> GetMessages()
		{
			List<Message> messages = new List<Message>();
			foreach (object[] row in NativeMethods.GetContentsTable(_pEntryId))
			{
				Message message = new Message();
				message._pEntryId = (_SBinary*)(IntPtr)row[(int)ColumnIndex.kEntryIdIndx];
				message._senderName = (string)row[(int)ColumnIndex.kSenderNameIndx];
				message._sentOn = (string)row[(int)ColumnIndex.kSentTimeIndx];
				message._subject = (string)row[(int)ColumnIndex.kSubjectIndx];
				// MSGFLAG_READ is the lowest flag bit.
				message._read = ((int)row[(int)ColumnIndex.kMsgFlagsIndx] & 1) != 0;
				if ((string)row[(int)ColumnIndex.kMsgClassIndx] == "IPM.Note")
				{
					message._messageClass = ContainerClass.EMail;
				}
				message._messageSize = (uint)row[(int)ColumnIndex.kMsgSizeIndx];
				message.OwnerSession = OwnerStore.OwnerSession;
				messages.Add(message);
			}
			return messages;
		}

		/// <summary>
		/// Frees the entry ID once; a second Dispose finds it null.
		/// </summary>
		private unsafe void FreeFolderObject()
		{
			if (_pEntryId != null)
			{
				NativeMethods.FreeEntryId(_pEntryId);
				_pEntryId = null;
			}
		}
	}
	#endregion

	#region PSTSession
	/// <summary>
	/// A session on one PST file, which is its only store.
	/// </summary>
	public class PSTSession : Session
	{
		/// <summary>Path of the PST file.</summary>
		public string PSTFilePath { get; private set; }

		/// <summary>
		/// Opens the file; a missing file or one that is no store throws.
		/// </summary>
		public unsafe PSTSession(string pstFilePath) : base(false)
		{
			PSTFilePath = pstFilePath;
			_storesList = new ArrayList();
			AddStore(NativeMethods.OpenMsgStore(pstFilePath), Path.GetFileName(pstFilePath));
		}
	}
	#endregion

	#region AddressBook
	public partial class AddressBook
	{
		/// <summary>
		/// The address book's containers.
		/// </summary>
		public unsafe AddressBookContainer[] GetContainers()
		{
			List<object[]> rows = NativeMethods.GetAddressBookTable();
			AddressBookContainer[] containers = new AddressBookContainer[rows.Count];
			for (int i = 0; i < rows.Count; i++)
			{
				containers[i] = new AddressBookContainer();
				containers[i].thisEntryIDP = (_SBinary*)(IntPtr)rows[i][0];
				containers[i].Name = (string)rows[i][1];
				containers[i].ContentCount = (uint)rows[i][2];
			}
			return containers;
		}

		/// <summary>
		/// The address book holds no entry ID of its own; it is only marked invalid.
		/// </summary>
		private void FreeAddressBookObject()
		{
			thisInvalid = true;
		}
	}
	#endregion

	#region AddressBookContainer
	public partial class AddressBookContainer
	{
		/// <summary>
		/// The container's entries; the caller disposes them.
		/// </summary>
		internal unsafe List<MailUser> GetEntries()
		{
			List<MailUser> entries = new List<MailUser>();
			foreach (object[] row in NativeMethods.GetContainerTable(thisEntryIDP))
			{
				MailUser entry = new MailUser(null, (_SBinary*)(IntPtr)row[(int)ColumnIndex.kEntryId]);
				entry.DisplayName = (string)row[(int)ColumnIndex.kDisplayName];
				entries.Add(entry);
			}
			return entries;
		}

		/// <summary>
		/// Frees the entry ID once; a second Dispose finds it null.
		/// </summary>
		private unsafe void FreeContainerObject()
		{
			if (thisEntryIDP != null)
			{
				NativeMethods.FreeEntryId(thisEntryIDP);
				thisEntryIDP = null;
			}
			thisInvalid = true;
		}
	}
	#endregion

	#region MailUser
	internal partial class MailUser
	{
		/// <summary>
		/// Frees the entry ID once; a second Dispose finds it null.
		/// </summary>
		private unsafe void FreeMailUserObject()
		{
			if (_pEntryId != null)
			{
				NativeMethods.FreeEntryId(_pEntryId);
				_pEntryId = null;
			}
		}
	}
	#endregion

	#region Message
	internal partial class Message
	{
		/// <summary>
		/// Frees the entry ID once; a second Dispose finds it null.
		/// </summary>
		private unsafe void FreeMessageObject()
		{
			if (_pEntryId != null)
			{
				NativeMethods.FreeEntryId(_pEntryId);
				_pEntryId = null;
			}
		}
	}
	#endregion
}
