/*
 * Loads one document attachment's metadata and optional content from the
 * faster.DocumentAttachmentGet stored procedure into a read-only CSLA object. An instance is built
 * either by attachment ID, through GetInfo and DataPortal_Fetch, or from a reader row that the
 * list class supplies through the internal constructor; both paths end in Fetch, which fills the
 * registered properties and derives the two combined file names. Dates are kept as read and
 * converted by Function.ToLocalTime on each get. A nested command reports whether a document has
 * any attachment and caches the answer under a per-document key that InvalidateCache removes.
 */
namespace FASTER.BusinessInfo.Maintenance
{
	using System;
	using System.Data;
	using System.IO;
	using System.Security;

	using Csla;
	using FASTER.Application.Common;
	using FASTER.Data.Caching;

	[Serializable]
	public class DocumentAttachmentInfo : ReadOnlyBase<DocumentAttachmentInfo>
	{
		#region Public Properties

		public int AttachmentID { get { return GetProperty<int>(AttachmentIDProperty); } }
		public int DocumentID { get { return GetProperty<int>(DocumentIDProperty); } }
		/// <summary>
		/// The stored value is whatever the reader returned; the conversion runs on every read, and
		/// ModifiedDate follows the same rule.
		/// </summary>
		public DateTime CreatedDate { get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); } }
		public int CreatedUserID { get { return GetProperty<int>(CreatedUserIDProperty); } }
		public DateTime ModifiedDate { get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); } }
		public int ModifiedUserID { get { return GetProperty<int>(ModifiedUserIDProperty); } }
		public string FileName { get { return GetProperty<string>(FileNameProperty); } }
		public string FileNameWithExtension { get { return GetProperty<string>(FileNameWithExtensionProperty); } }
		public string FileExtension { get { return GetProperty<string>(FileExtensionProperty); } }
		public int AttachCategoryID { get { return GetProperty<int>(AttachCategoryIDProperty); } }
		public string Keywords { get { return GetProperty<string>(KeywordsProperty); } }
		public string Description { get { return GetProperty<string>(DescriptionProperty); } }
		/// <summary>
		/// Null when the Image column was DBNull, because Fetch then skips loading it.
		/// </summary>
		public byte[] Image { get { return GetProperty<byte[]>(ImageProperty); } }
		public bool IsStoredOnFileSystem { get { return GetProperty<bool>(IsStoredOnFileSystemProperty); } }
		public long FileSize { get { return GetProperty<long>(FileSizeProperty); } }
		public string FileGuidName { get { return GetProperty<string>(FileGuidNameProperty); } }
		/// <summary>
		/// Set only when the GuidName column is not DBNull; otherwise it keeps the property's
		/// default.
		/// </summary>
		public string FileGuidNameWithExtension { get { return GetProperty<string>(FileGuidNameWithExtensionProperty); } }

		#endregion

		#region Property Declarations
		/// <summary>
		/// Each PropertyInfo registers a managed property with CSLA: the getters read through
		/// GetProperty and Fetch writes through LoadProperty, so a new property needs an entry
		/// here, a getter and a load step.
		/// </summary>
		private static readonly PropertyInfo<int> AttachmentIDProperty = RegisterProperty<int>(typeof(DocumentAttachmentInfo), new PropertyInfo<int>("AttachmentID", "Attachment ID"));
		private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(typeof(DocumentAttachmentInfo), new PropertyInfo<int>("DocumentID", "Document ID"));
		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(DocumentAttachmentInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(DocumentAttachmentInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(DocumentAttachmentInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(DocumentAttachmentInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
		private static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(typeof(DocumentAttachmentInfo), new PropertyInfo<string>("FileName", "File Name"));
		private static readonly PropertyInfo<string> FileNameWithExtensionProperty = RegisterProperty<string>(typeof(DocumentAttachmentInfo), new PropertyInfo<string>("FileNameWithExtension", "File Name With Extension"));
		private static readonly PropertyInfo<string> FileExtensionProperty = RegisterProperty<string>(typeof(DocumentAttachmentInfo), new PropertyInfo<string>("FileExtension", "File Extension"));
		private static readonly PropertyInfo<int> AttachCategoryIDProperty = RegisterProperty<int>(typeof(DocumentAttachmentInfo), new PropertyInfo<int>("AttachCategoryID", "Category ID"));
		private static readonly PropertyInfo<string> KeywordsProperty = RegisterProperty<string>(typeof(DocumentAttachmentInfo), new PropertyInfo<string>("Keywords", "Keywords"));
		private static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(typeof(DocumentAttachmentInfo), new PropertyInfo<string>("Description", "Description"));
		private static readonly PropertyInfo<byte[]> ImageProperty = RegisterProperty<byte[]>(typeof(DocumentAttachmentInfo), new PropertyInfo<byte[]>("Image", "Image"));
		private static readonly PropertyInfo<bool> IsStoredOnFileSystemProperty = RegisterProperty<bool>(typeof(DocumentAttachmentInfo), new PropertyInfo<bool>("IsStoredOnFileSystem", "Is Stored On File System"));
		private static readonly PropertyInfo<long> FileSizeProperty = RegisterProperty<long>(typeof(DocumentAttachmentInfo), new PropertyInfo<long>("FileSize", "File Size"));
		private static readonly PropertyInfo<string> FileGuidNameProperty = RegisterProperty<string>(typeof(DocumentAttachmentInfo), new PropertyInfo<string>("FileGuidName", "File Guid Name"));
		private static readonly PropertyInfo<string> FileGuidNameWithExtensionProperty = RegisterProperty<string>(typeof(DocumentAttachmentInfo), new PropertyInfo<string>("FileGuidNameWithExtension", "File Guid Name With Extension"));
		#endregion

		#region Constructors

		/// <summary>
		/// The data portal uses this non-public parameterless constructor when GetInfo fetches, so
		/// instances come only from the factory methods and the list.
		/// </summary>
		private DocumentAttachmentInfo() { }
		/// <summary>
		/// Reads the reader's current row; the caller must already have called Read and is
		/// responsible for advancing the reader.
		/// </summary>
		internal DocumentAttachmentInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Returns true unconditionally, so the permission check in GetInfo passes for every
		/// caller.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		public static DocumentAttachmentInfo GetInfo(int attachmentID)
		{
			if( !CanGetObject() )
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AttachmentID"));
			}

			return DataPortal.Fetch<DocumentAttachmentInfo>(attachmentID);
		}

		/// <summary>
		/// Only the first returned row is read. If the procedure returns no rows, control leaves
		/// the reader block and a DataPortalException is thrown, so a missing ID never yields an
		/// empty object.
		/// </summary>
		protected void DataPortal_Fetch(int criteria)
		{
			using( ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager() )
			using( CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentGet") )
			{
				cmd.Parameters.Add(connMgr.CreateParameter("@p_AttachmentID", criteria));
				using( NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)) )
				{
					if( dr.Read() )
					{
						this.Fetch(dr);
						return;
					}
				}
				throw new DataPortalException(ExceptionResources.DocumentAttachmentGet, this);
			}
		}
		#endregion

		#region Data Access
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty<int>(AttachmentIDProperty, rdr.GetInt32("AttachmentID"));
			LoadProperty<int>(DocumentIDProperty, rdr.GetInt32("DocumentID"));
			LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
			LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
			LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
			LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
			LoadProperty<string>(FileNameProperty, rdr.GetString("FileName"));
			LoadProperty<string>(FileExtensionProperty, rdr.GetString("FileExtension"));
			LoadProperty<int>(AttachCategoryIDProperty, rdr.GetInt32("AttachCategoryID"));
			LoadProperty<string>(KeywordsProperty, rdr.GetString("Keywords"));
			LoadProperty<string>(DescriptionProperty, rdr.GetString("Description"));
			// A DBNull value would fail the byte[] cast, so Image is loaded only when the column
			// holds data; otherwise Image stays null.
			if( rdr["Image"] != DBNull.Value )
			{
				LoadProperty<byte[]>(ImageProperty, (byte[])rdr["Image"]);
			}
			LoadProperty<bool>(IsStoredOnFileSystemProperty, rdr.GetBoolean("IsStoredOnFileSystem"));
			LoadProperty<long>(FileSizeProperty, rdr.GetInt64("FileSize"));
			LoadProperty<string>(FileGuidNameProperty, rdr.GetNullableString("GuidName"));

			// Built from the parts already loaded, so this step must follow their loads. For
			// example, FileName "report" and FileExtension "pdf" give "report.pdf", and an empty
			// extension still leaves a trailing dot, as in "report.".
			LoadProperty<string>(FileNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty<string>(FileNameProperty), ReadProperty<string>(FileExtensionProperty)));
			// Only a non-null GuidName gets a combined name; for example, "abc" with "pdf" gives
			// "abc.pdf".
			if( rdr["GuidName"] != DBNull.Value )
			{
				LoadProperty<string>(FileGuidNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty<string>(FileGuidNameProperty), ReadProperty<string>(FileExtensionProperty)));
			}
		}
		#endregion

		#region Misc

		/// <summary>
		/// Runs the nested command through the data portal and returns its flag, which may come
		/// from the cache rather than from the database.
		/// </summary>
		public static bool AttachmentExists(int documentID)
		{
			AttachmentExistsCommand existsCommand = DataPortal.Execute<AttachmentExistsCommand>(new AttachmentExistsCommand(documentID));
			return existsCommand.Exists;
		}

		/// <summary>
		/// Removes the cached existence flag so that the next AttachmentExists call queries the
		/// database again. The key format must match the one built in DataPortal_Execute exactly,
		/// or the removal misses the entry.
		/// </summary>
		public static void InvalidateCache(int documentID)
		{
			DataCache.Remove(string.Format("DocumentAttachmentExistsCommand:{0}", documentID));
		}

		#endregion

		#region Nested Classes

		[Serializable]
		private class AttachmentExistsCommand : CommandBase<AttachmentExistsCommand>
		{
			/// <summary>
			/// The document being checked is fixed at construction; _exists starts false and holds
			/// the answer after execution.
			/// </summary>
			private readonly int _documentID;
			private bool _exists;

			public bool Exists { get { return _exists; } }

			public AttachmentExistsCommand(int documentID)
			{
				_exists = false;
				_documentID = documentID;
			}

			/// <summary>
			/// On a cache hit, the stored bool is returned without touching the database. On a
			/// miss, the procedure is called with the document ID and the answer is cached for
			/// later calls.
			/// </summary>
			protected override void DataPortal_Execute()
			{
				string cacheKey = string.Format("DocumentAttachmentExistsCommand:{0}", _documentID);

				// Check cache for an existing item
				if( DataCache.Exists(cacheKey) )
				{
					_exists = (bool)DataCache.Get(cacheKey);
					return;
				}

				using( ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager() )
				using( CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentGet") )
				{
					cmd.Parameters.Add(connMgr.CreateParameter("@p_DocumentID", _documentID));
					// Only a null scalar result means no attachment; any other value, including
					// DBNull, counts as existing.
					_exists = !object.Equals(cmd.ExecuteScalar(), null);

					// Update cache
					DataCache.Add(cacheKey, _exists, true);
				}
			}
		}
		#endregion
	}
}
