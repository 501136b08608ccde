/*
 * Loads every attachment of one document into a read-only CSLA list. It calls
 * faster.DocumentAttachmentGet with the document ID and builds one DocumentAttachmentInfo per
 * returned row through that class's internal reader constructor.
 */
namespace FASTER.BusinessInfo.Maintenance
{
	using System;
	using System.Data;
	using System.Security;

	using Csla;
	using FASTER.Application.Common;

	[Serializable]
	public class DocumentAttachmentInfoList : ReadOnlyListBase<DocumentAttachmentInfoList, DocumentAttachmentInfo>
	{
		private DocumentAttachmentInfoList() { } // force use of factory methods

		#region Authorization Methods

		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#region Factory Methods

		public static DocumentAttachmentInfoList GetInfoList(int documentID)
		{
			if( !CanGetObject() )
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "DocumentAttachmentInfoList"));
			}
			return DataPortal.Fetch<DocumentAttachmentInfoList>(documentID);
		}

		/// <summary>
		/// A document with no attachments gives an empty list rather than an exception, unlike the
		/// single-item fetch.
		/// </summary>
		protected void DataPortal_Fetch(int criteria)
		{
			// List-changed events and the read-only lock are lifted while rows are added, because
			// the base list rejects Add while it is read-only. Both are restored after the reader
			// is disposed.
			RaiseListChangedEvents = false;
			IsReadOnly = false;
			using( ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager() )
			using( CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentGet") )
			{
				cmd.Parameters.Add(connMgr.CreateParameter("@p_DocumentID", criteria));
				using( NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)) )
				{
					while( dr.Read() )
					{
						DocumentAttachmentInfo info = new DocumentAttachmentInfo(dr);
						this.Add(info);
					}
				}
			}
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
		#endregion
	}
}
