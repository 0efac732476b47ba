using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;

namespace BraviVio
{
	#region MessageStore
	/// <summary>
	/// Wraps a native store interface and its entry ID. Dispose releases the interface and frees
	/// the entry ID through NativeMethods.FreeEntryId.
	/// </summary>
	public class MessageStore : IDisposable
	{
		/// <summary>IMsgStore interface representing this message store.</summary>
		internal unsafe IMsgStore *pIMessageStore;

		/// <summary>EntryID of the message store.</summary>
		internal unsafe _SBinary *pEntryId;

		/// <summary>Type of the store provider, see MessageStore.StoreProvider.</summary>
		internal  StoreProviderTypes _storeProvider;

		/// <summary>Whether this store is the current user's default store.</summary>
		internal bool _isDefaultStore;
		
		/// <summary>The store name.</summary>
		public string StoreName;

		/// <summary>Session that owns this message.</summary>
		public Session OwnerSession;

		/// <summary>Type of the store provider.</summary>
		public StoreProviderTypes StoreProvider 
		{
			get { return this._storeProvider; }
		}
			
		/// <summary>Whether this store is the current user's default store.</summary>
		public bool IsDefaultStore
		{
			get { return this._isDefaultStore; }
		}

		#region Constructors and Destructor
		/// <summary>
		/// A new store holds no native pointers, has an empty name and an unknown provider, and is
		/// not the default store.
		/// </summary>
		public unsafe MessageStore() 
		{
			pEntryId = null;
			pIMessageStore = null;
			StoreName = "";
			_storeProvider = StoreProviderTypes.Unknown;
			_isDefaultStore = false;
		}

		/// <summary>
		/// C# Dispose design.
		/// </summary>
		private void FreeMessageObject() 
		{
            unsafe
            {
                // The null checks and the resets to null mean that a second Dispose releases the
                // store and frees the entry ID only once.
                if (pIMessageStore != null)
                {
                    Marshal.Release((IntPtr)pIMessageStore);
                    pIMessageStore = null;
                }
                if (pEntryId != null)
                {
                    NativeMethods.FreeEntryId(pEntryId);
                    pEntryId = null;
                }
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected virtual void Dispose(bool disposing) 
		{
			// The entry ID is freed only on the disposing path; this class declares no finalizer,
			// so it is released only through Dispose.
			if (disposing) 
			{ 
				FreeMessageObject();
			} 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose() 
		{
			// Take yourself off of the finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			Dispose(true);              
			GC.SuppressFinalize(this);
		}
		#endregion

		/// <summary>
		/// The folders just under the store's top.
		/// </summary>
		public unsafe MAPIFolder[] GetFolders()
		{
			return MAPIFolder.FromHierarchyTable(NativeMethods.GetHierarchyTable(pEntryId), this, null);
		}
	}
	#endregion

	#region MAPIFolder
	/// <summary>
	/// Represents a MAPI folder.
	/// </summary>  
	public partial class MAPIFolder : IDisposable
	{
		/// <summary>lpIMAPIFolder of CMapiFolder.</summary>
		internal unsafe IMAPIFolder *_pIMAPIFolder;

		/// <summary>lpMAPITable of CMapiFolder.</summary>
		internal unsafe IMAPITable *_pContentsTable;

		/// <summary>Entry ID of CMapiFolder.</summary>
		internal unsafe _SBinary *_pEntryId;

		/// <summary>Folder class.</summary>
		internal ContainerClass m_DefaultItemType;

		/// <summary>Number of items in a folder.</summary>
		public int ContentCount;

		/// <summary>Number of unread items in a folder.</summary>
		internal uint ContentUnreadCount;

		/// <summary>Whether the folder belongs to current session.</summary>
		internal bool _isValidFolder;

		/// <summary>Name of the folder.</summary>
		public string FolderName;

		/// <summary>Full folder path.</summary>
		public string FullFolderPath;

		/// <summary>Message store that owns this folder.</summary>
		public MessageStore OwnerStore;

		/// <summary>Parent folder of this folder. If the folder is a top level folder (a folder resting just under root in MAPI) the member is null. </summary>
		public MAPIFolder ParentFolder;

		/// <summary>Folder class.</summary>
		public ContainerClass DefaultItemType
		{
			get{return this.m_DefaultItemType;}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected virtual void Dispose(bool disposing) 
		{
			if (disposing) 
			{ 
				// Native folder resources are released only when Dispose is called explicitly,
				// never on the finalizer path.
				FreeFolderObject();
			} 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose() 
		{
			// Take yourself off of the finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			Dispose(true);              
			GC.SuppressFinalize(this);
		}

		#region *** ContentsTable - Content Selection
		/// <summary>Indexes of content selection.</summary>
		private enum ColumnIndex 
		{
			/// <summary>EntryId.</summary>
			kEntryIdIndx = 0,
			/// <summary>SenderName.</summary>
			kSenderNameIndx = 1,
			/// <summary>SentTime.</summary>
			kSentTimeIndx = 2,
			/// <summary>Subject.</summary>
			kSubjectIndx = 3,
			/// <summary>Message flags.</summary>
			kMsgFlagsIndx = 4,
			/// <summary>Message class.</summary>
			kMsgClassIndx = 5,
			/// <summary>Size.</summary>
			kMsgSizeIndx = 6,
			/// <summary>Number of columns.</summary>
			kLastIndx = 7
		};
		#endregion
	}
	#endregion

	#region MAPIInit

	/// <summary>
	/// Represents MAPIInit object of C++ class.
	/// </summary>
	public class MAPIInit
	{
		#region MAPI Data Members
		public UInt32 ulVersion;  

		/// <summary>Initialization flags.</summary>
		public UInt32 ulFlags;

		/// <summary>Log mode, FALSE = GUI, TRUE = UI.</summary>
		public bool _logModeDll;
		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public MAPIInit()
		{
			// Both values start at zero until set by the caller.
			ulVersion = 0;
			ulFlags = 0;
		}
		
		#endregion Constructors/Destructor
		
		/// <summary>
		/// Initialize the MAPI.
		/// </summary>
		public unsafe static void Initialize(string userName, string regKey)
		{
            // Both strings are copied to unmanaged ANSI buffers and freed as soon as
            // InitializeMapi returns, so the native side must copy anything it keeps. A null
            // string becomes a null pointer, and freeing that does nothing.
            sbyte* userNamePtr = (sbyte*)Marshal.StringToHGlobalAnsi(userName).ToPointer();
            sbyte* regKeyPtr = (sbyte*)Marshal.StringToHGlobalAnsi(regKey).ToPointer();
            NativeMethods.InitializeMapi(userNamePtr, regKeyPtr);
            Marshal.FreeHGlobal((IntPtr)userNamePtr);
            Marshal.FreeHGlobal((IntPtr)regKeyPtr);
		}

		/// <summary>
		/// Un-initialize the MAPI.
		/// </summary>
		public static void Uninitialize() 
		{
			// MAPI is shut down before OLE, since MAPI still holds COM objects; both calls run
			// every time, whether or not Initialize succeeded.
			NativeMethods.MAPIUninitialize();
			NativeMethods.OleUninitialize();
		}

		/// <summary>
		/// Returns LogModeDll.
		/// </summary>
		public static bool IsLogModeDll() 
		{
			// This always returns false; the _logModeDll field is not read.
			return false;
		}

	}
	#endregion Class MAPIInit

	#region Session
	/// <summary>
	/// Holds the native session, the store table and the address book; a null pointer means that
	/// object is not held. Opened stores are kept in _storesList.
	/// </summary>
	public class Session
	{
		//--- Internal Data Members

		/// <summary>Debug flag.</summary>
		internal bool _debug;
		
		/// <summary>Session object.</summary>
		internal unsafe IMAPISession *m_lpMAPISession;

		/// <summary>Message store table.</summary>
		internal unsafe IMAPITable *m_lpMessageStoreTable;

		/// <summary>Address book.</summary>
		internal unsafe IAddrBook *m_lpAddrBook;
		
	    /// <summary>Holds all opened stores in the session.</summary>       
		internal System.Collections.ArrayList _storesList;

		//--- Constructors and Destructor

		/// <summary>
		/// Constructor
		/// </summary>
        public unsafe Session(bool debug)
		{
			// Initialize the data members.
			_debug = debug;
			m_lpMAPISession = null;
			m_lpMessageStoreTable = null;
			m_lpAddrBook = null;
			// A null list means no stores are open; ReleaseStores treats it as nothing to release.
			_storesList = null;
		}

		/// <summary>
		/// Releases all the opened stores.
		/// </summary>
		public void ReleaseStores() 
		{
			int i;
			if (_storesList != null) 
			{
				// Each store is disposed in list order; a store whose entry ID is already freed
				// does nothing on a second Dispose.
				for (i = 0; i < _storesList.Count; i++) 
				{
					((MessageStore)_storesList[i]).Dispose();
				}
			}
			// The whole list is dropped after disposing, so a later call sees null and disposes
			// nothing again.
			_storesList = null;
		}

		/// <summary>
		/// Logs on to the default profile and opens all its stores.
		/// </summary>
		public unsafe void Logon()
		{
			_storesList = new ArrayList();
			foreach (object[] row in NativeMethods.GetStoresTable())
			{
				AddStore((_SBinary*)(IntPtr)row[0], (string)row[1]);
			}
		}

		/// <summary>
		/// The opened stores; none before Logon or after ReleaseStores.
		/// </summary>
		public MessageStore[] GetStores()
		{
			return _storesList == null ? new MessageStore[0] : (MessageStore[])_storesList.ToArray(typeof(MessageStore));
		}

		/// <summary>
		/// Opens the session's address book.
		/// </summary>
		public AddressBook OpenAddressBook()
		{
			AddressBook addressBook = new AddressBook();
			addressBook.AddressBookName = "Address Book";
			addressBook.OwnerSession = this;
			return addressBook;
		}

		/// <summary>
		/// Keeps an opened store, which takes over the entry ID.
		/// </summary>
		internal unsafe void AddStore(_SBinary* entryId, string storeName)
		{
			MessageStore store = new MessageStore();
			store.pEntryId = entryId;
			store.StoreName = storeName;
			store.OwnerSession = this;
			_storesList.Add(store);
		}
	}
	#endregion

	#region AddressBook
	public partial class AddressBook : IDisposable
	{
		private bool thisInvalid;
		internal unsafe IMAPISession* thisMAPISessionP;
		internal unsafe IAddrBook* thisAdrBookP;
		internal unsafe IMAPIContainer* thisRootContainerP;
		public string AddressBookName;
		public Session OwnerSession;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected virtual void Dispose(bool disposing) 
		{
			if (disposing) 
			{ 
				// Runs only when disposing; FreeAddressBookObject is not reached from a finalizer.
				FreeAddressBookObject();
			} 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose() 
		{
			// Take yourself off of the finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			Dispose(true);              
			GC.SuppressFinalize(this);
		}
	}
    #endregion

	#region AddressBookContainer
	public partial class AddressBookContainer : IDisposable
	{
		/// <summary>Indexes of content selection.</summary>
		private enum ColumnIndex
		{
			/// <summary>Number of columns.</summary>
			kColumnCount = 3,
			/// <summary>Address type.</summary>
			kAdrType = 2,
			/// <summary>Display name.</summary>
			kDisplayName = 1,
			/// <summary>Entry ID.</summary>
			kEntryId = 0
		};

		/// <summary> TRUE if this object is no longer valid. </summary>
		internal bool thisInvalid;

		/// <summary> Entry ID. </summary>
		internal unsafe _SBinary *thisEntryIDP;

		/// <summary> IMAPIContainer. </summary>
		internal unsafe IMAPIContainer *thisContainerP;

		/// <summary> IMAPITable. </summary>
		internal unsafe IMAPITable *thisContentsTableP;

		/// <summary> IAddrBook. </summary>
		internal unsafe IAddrBook *thisOwnerAdrBookP;

		/// <summary>Name of the container.</summary>
		public string Name;

		/// <summary>Number of items in the container.</summary>
		public UInt32 ContentCount;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected virtual void Dispose(bool disposing) 
		{
			if (disposing) 
			{ 
				// Runs only when disposing; FreeContainerObject is not reached from a finalizer.
				FreeContainerObject();
			} 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose() 
		{
			// Take yourself off of the finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			Dispose(true);              
			GC.SuppressFinalize(this);
		}

	}
	#endregion
    
	#region MailUser (AddressBookEntry)
	internal partial class MailUser : IDisposable
	{
		/// <summary>lpIMailUser of MessageBao C++ class.</summary>
		internal unsafe IMailUser *_pIMailUser;

		/// <summary>Entry ID of MessageBao C++ class.</summary>
		internal unsafe _SBinary *_pEntryId;

		/// <summary>Display Name.</summary>
		public string DisplayName;

		#region Constructors and Destructor
		/// <summary>
		/// Constructor.
		/// </summary>
        internal unsafe MailUser(IMailUser* pMailUser, _SBinary* pEntryId)
		{
			// Both pointers are kept as passed, not copied, so they must stay valid for as long as
			// this object lives.
			_pIMailUser = pMailUser;
			_pEntryId = pEntryId;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected virtual void Dispose(bool disposing) 
		{
			if (disposing) 
			{ 
				// Runs only when disposing; FreeMailUserObject is not reached from a finalizer.
				FreeMailUserObject();
			} 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose() 
		{
			// Take yourself off of the finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			Dispose(true);              
			GC.SuppressFinalize(this);
		}
		#endregion
	}
	#endregion

	#region Message class
	internal partial class Message : IDisposable
	{

		/// <summary>Pointer to the MAPI Message interface.</summary>
        internal unsafe IMessage* _pIMessage;


		/// <summary>MAPI Entry Id of the message.</summary>
        internal unsafe _SBinary* _pEntryId;

		/// <summary>Name of the sender.</summary>
		public string _senderName;

		/// <summary>Time of sending message.</summary>
		public string _sentOn;

		/// <summary>Subject of message.</summary>
		public string _subject;

		/// <summary>Whether the message is read.</summary>
		public bool _read;

		/// <summary>Message class.</summary>
		public Enum _messageClass;

		/// <summary>Size of the message.</summary>
		public uint _messageSize;

		public Session OwnerSession;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected virtual void Dispose(bool disposing) 
		{
			if (disposing) 
			{ 
				// Runs only when disposing; FreeMessageObject is not reached from a finalizer.
				FreeMessageObject();
			} 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose() 
		{
			// Take yourself off of the finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			Dispose(true);              
			GC.SuppressFinalize(this);
		}

	}
	#endregion
    
	#region Profile

	/// <summary>
	/// A named MAPI profile, with a flag for whether it is the default. It holds no native
	/// resources, so Dispose only suppresses finalization.
	/// </summary>
	public class Profile : IDisposable
    {
        /// <summary>
        /// Static, so this one counter is shared by every Profile in the process; it starts at 0.
        /// </summary>
        private static int MaxSessionUID = 0;

        private string _profileName;

        private bool _isDefaultProfile;

        /// <summary>
        /// Private, so instances can only be created from inside this class.
        /// </summary>
        private Profile(string profileName, bool isDefault)
        {
            _profileName = profileName;
            _isDefaultProfile = isDefault;
        }

        private void Init()
        {
        }
        public string ProfileName
        {
            get { return _profileName; }
        }

        public bool IsDefault
        {
            get { return _isDefaultProfile; }
        }

        /// <summary>
        /// There is nothing to release here; subclasses that hold resources override this.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public void Dispose()
        {
            // Take yourself off of the finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
     
    }
	#endregion
}
