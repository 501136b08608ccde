/*
 * Represents one fuel import run as a CSLA editable object whose row is read and written through
 * the Inventory.AsyncFuelImport stored procedures. A caller gets a new instance from
 * NewAsyncFuelImport, or the current user's first non-obsolete run from Get, then sets properties
 * and calls Save. CSLA sends new objects to DataPortal_Insert and existing ones to
 * DataPortal_Update. Every load and every write ends by recomputing Crc32 from the field manager.
 * DataPortal_Update first re-reads the row and compares checksums, so it refuses to write over
 * changes made since this copy was loaded. Date values are held in UTC and turned into local time
 * when read.
 */
using System;
using System.Linq;
using System.IO;
using System.Data;
using FASTER.Application.Common;
using Csla;
using Function = FASTER.Application.Common.Function;
using System.Security;

using Csla.Data;

using System.ComponentModel.DataAnnotations;

namespace FASTER.Business.Fuel
{
    /// <summary>
    /// This is the generated <see cref="AsyncFuelImport"/> class.
    /// </summary>
    [Serializable]
    public class AsyncFuelImport : BusinessBase<AsyncFuelImport>
    {
        private static readonly PropertyInfo<int> AsyncFuelImportIDProperty = RegisterProperty<int>(c => c.AsyncFuelImportID);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public int AsyncFuelImportID
        {
            get { return GetProperty(AsyncFuelImportIDProperty); }
        }

        /// <summary>
        /// A setter exists, but DataPortal_Insert sends the current user's ID instead of this
        /// value, and DataPortal_Update does not send it at all. Setting it changes only the
        /// in-memory copy.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            set { SetProperty(CreatedUserIDProperty, value); }
        }

        /// <summary>
        /// Only DataPortal_Update sends this value. The insert leaves it out.
        /// </summary>
        private static readonly PropertyInfo<System.Guid?> GuidProperty = RegisterProperty<System.Guid?>(c => c.Guid);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public System.Guid? Guid
        {
            get { return GetProperty(GuidProperty); }
            set { SetProperty(GuidProperty, value); }
        }

        /// <summary>
        /// The insert sends an empty or null value as null. The update does not send it, so it
        /// keeps the inserted value.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }

        /// <summary>
        /// Only the insert sends this value. The update leaves it out.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        /// <summary>
        /// This and the other nullable counters are written only by DataPortal_Update. Null is
        /// passed through as is.
        /// </summary>
        private static readonly PropertyInfo<int?> RejectedTransactionProperty = RegisterProperty<int?>(c => c.RejectedTransaction);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public int? RejectedTransaction
        {
            get { return GetProperty(RejectedTransactionProperty); }
            set { SetProperty(RejectedTransactionProperty, value); }
        }

        private static readonly PropertyInfo<int?> SuccessfulTransactionProperty = RegisterProperty<int?>(c => c.SuccessfulTransaction);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public int? SuccessfulTransaction
        {
            get { return GetProperty(SuccessfulTransactionProperty); }
            set { SetProperty(SuccessfulTransactionProperty, value); }
        }

        /// <summary>
        /// Fetch loads this value, but neither the insert nor the update sends it, so it only ever
        /// carries what the database returns.
        /// </summary>
        private static readonly PropertyInfo<int?> InProgressCountProperty = RegisterProperty<int?>(c => c.InProgressCount);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public int? InProgressCount
        {
            get { return GetProperty(InProgressCountProperty); }
            set { SetProperty(InProgressCountProperty, value); }
        }

        private static readonly PropertyInfo<int?> ErrorTransactionProperty = RegisterProperty<int?>(c => c.ErrorTransaction);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
		public int? ErrorTransaction
        {
            get { return GetProperty(ErrorTransactionProperty); }
            set { SetProperty(ErrorTransactionProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsCompleteProperty = RegisterProperty<bool>(c => c.IsComplete);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public bool IsComplete
        {
            get { return GetProperty(IsCompleteProperty); }
            set { SetProperty(IsCompleteProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsSuccessfulProperty = RegisterProperty<bool>(c => c.IsSuccessful);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public bool IsSuccessful
        {
            get { return GetProperty(IsSuccessfulProperty); }
            set { SetProperty(IsSuccessfulProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> StartDateTimeProperty = RegisterProperty<DateTime>(c => c.StartDateTime);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public DateTime StartDateTime
        {
            get { return Function.ToLocalTime(GetProperty(StartDateTimeProperty)); }
            set { SetProperty(StartDateTimeProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Uses the same UTC conversion as StartDateTime, lifted to a nullable value. Only the
        /// update sends it, as the stored UTC value read with ReadProperty.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> EndDateTimeProperty = RegisterProperty<DateTime?>(c => c.EndDateTime);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public DateTime? EndDateTime
        {
            get { return Function.ToLocalTime(GetProperty(EndDateTimeProperty)); }
            set { SetProperty(EndDateTimeProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// The insert always sends false. The update sends the current value. Both DataPortal_Fetch
        /// and the insert pin this flag to false, so a row marked obsolete through an update is no
        /// longer returned by Get.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Only the insert sends this value. Fetch reads it with GetString rather than a nullable
        /// getter, so the column is expected to be non-null.
        /// </summary>
        private static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(c => c.FileName);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }

        /// <summary>
        /// Sent only on insert.
        /// </summary>
        private static readonly PropertyInfo<int> TotalRecordProperty = RegisterProperty<int>(c => c.TotalRecord);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public int TotalRecord
        {
            get { return GetProperty(TotalRecordProperty); }
            set { SetProperty(TotalRecordProperty, value); }
        }

        /// <summary>
        /// Sent only on update. It is nullable when read back.
        /// </summary>
        private static readonly PropertyInfo<string> ErrorMessageProperty = RegisterProperty<string>(c => c.ErrorMessage);
        /// <summary>
        /// Managed property.<br/>
        /// </summary>
        public string ErrorMessage
        {
            get { return GetProperty(ErrorMessageProperty); }
            set { SetProperty(ErrorMessageProperty, value); }
        }

        /// <summary>
        /// The insert sends null for any value that is not greater than 0. The update does not send
        /// it.
        /// </summary>
        private static readonly PropertyInfo<int?> VendorFuelSiteIDProperty = RegisterProperty<int?>(c => c.VendorFuelSiteID);
        public int? VendorFuelSiteID
        {
            get { return GetProperty(VendorFuelSiteIDProperty); }
            set { SetProperty(VendorFuelSiteIDProperty, value); }
        }

        /// <summary>
        /// One of the few fields that both the insert and the update send.
        /// </summary>
        private static readonly PropertyInfo<bool> IsManualImportProperty = RegisterProperty<bool>(c => c.IsManualImport);
        public bool IsManualImport
        {
            get { return GetProperty(IsManualImportProperty); }
            set { SetProperty(IsManualImportProperty, value); }
        }

        #region Concurrency

        /// <summary>
        /// Crc32 has no public setter and is marked NotUndoable. It is recomputed as the last step
        /// of Fetch, DataPortal_Insert and DataPortal_Update. CheckConcurrency compares it with the
        /// value computed for a freshly read copy of the same row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
		public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
		
		#endregion
		
		/// <summary>
        /// Initializes a new instance of the <see cref="AsyncFuelImport"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private AsyncFuelImport()
        { /* Prevent direct creation */ }
		
		/// <summary>
        /// Initializes a new instance of the <see cref="AsyncFuelImport"/> class.
        /// </summary>
        /// <param name="rdr">The rdr.</param>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        internal AsyncFuelImport(FASTER.Application.Common.NullableDataReader rdr)
        {
            // MarkOld flags the object as already existing, so a later Save takes the update path
            // instead of inserting. CheckConcurrency uses this constructor to build its comparison
            // copy from the reader's current row.
            MarkOld();
            Fetch(rdr);
        }
		
		#region Permission

		///<summary>
		///Verifies if the current user has permissions to add a new <see cref="AsyncFuelImport"/> object.
		///</summary>
		///<returns>true if the object can be created; otherwise,false</returns>
        public static bool CanAddObject()
        {
            // All four permission checks return true unconditionally. As written, the
            // SecurityException branches in the factory methods and in Save are never taken.
            return true;
        }
		
		///<summary>
		///Verifies if the current user has permissions to view the list of <see cref="AsyncFuelImport"/> objects.
		///</summary>
		///<returns>true if the object can be retrieved; otherwise,false</returns>
        public static bool CanGetObject()
        {
            return true;
        }
		
		///<summary>
		///Verifies if the current user has permissions to delete a <see cref="AsyncFuelImport"/> object.
		///</summary>
		///<returns>true if the object can be deleted; otherwise,false</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }
		
		///<summary>
		///Verifies if the current user has permissions to alter a <see cref="AsyncFuelImport"/> object.
		///</summary>
		///<returns>true if the object can be edited; otherwise,false</returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Factory method. Creates a new <see cref="AsyncFuelImport"/> object.
        /// </summary>
        /// <returns>A reference to the newly created <see cref="AsyncFuelImport"/> object.</returns>		
		public static AsyncFuelImport NewAsyncFuelImport()
        {
            // The add permission is checked before the data portal is called.
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AsyncFuelImport"));
            }
			
			// The object comes back through the CSLA create path with IsNew set, so its first Save
			// runs DataPortal_Insert.
			return DataPortal.Create<AsyncFuelImport>();
        }
		
		/// <summary>
        /// Factory method. Loads a <see cref="AsyncFuelImport"/> object, based on given parameters.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="AsyncFuelImport"/> object.</returns>		
		public static AsyncFuelImport Get()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AsyncFuelImport"));
            }
			
			// No criteria are passed. DataPortal_Fetch chooses the row from the current user's ID
			// and throws when that user has no non-obsolete import.
			return DataPortal.Fetch<AsyncFuelImport>();
        }

        /// <summary>
        /// Factory method. Saves the object return as a saved copy.
        /// </summary>
        /// <returns>A refrerence to the saved <see cref="AsyncFuelImport"/> object.</returns>		
		public AsyncFuelImport Save()
        {
			// The checks run in the order delete, add, edit. The edit check applies to every save,
			// including new and deleted objects.
			if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AsyncFuelImport"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AsyncFuelImport"));
            }
            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AsyncFuelImport"));
            }
			
            // The object returned by the data portal is the result of the save, so callers should
            // continue with the returned reference.
            return base.Save();
        }
        #endregion

        #region Data access

        /// <summary>
        /// Only the first row returned by the procedure is loaded; any further rows are ignored.
        /// The reader is wrapped in NullableDataReader so that Fetch can read nullable columns by
        /// name.
        /// </summary>
        private void DataPortal_Fetch()
        {
          
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var spCommand = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.AsyncFuelImportGet"))
                {
                    // The query is filtered by the logged-in user's ID, not by any property of
                    // this object.
                    spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_CreatedUserID", Function.GetCurrentUserID()));

                    // Only non-obsolete rows are requested.
                    spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IsObsolete", false));

                    using (var dr = new FASTER.Application.Common.NullableDataReader(spCommand.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // No row means the user has no current import, and the fetch fails
                            // with the AsyncFuelImportGet message instead of returning an empty
                            // object.
                            throw new DataPortalException(ExceptionResources.AsyncFuelImportGet, this);
                        }
                    }
                }
            }
        }
		/// <summary>
        /// Loads a <see cref="AsyncFuelImport"/> object from the given <see cref="FASTER.Application.Common.NullableDataReader"/>.
        /// </summary>
        /// <param name="dr">The NullableDataReader</param>
		private void Fetch(FASTER.Application.Common.NullableDataReader dr)
        {
			// The column names must match the procedure's result set. GetInt32, GetBoolean,
			// GetDateTime and GetString read columns that are expected to be non-null, and the
			// GetNullable calls read columns that may be null. LoadProperty skips the setters, so
			// the dates are stored exactly as read, and the object is not marked dirty.
			LoadProperty(AsyncFuelImportIDProperty, dr.GetInt32("AsyncFuelImportID"));
			LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
			LoadProperty(GuidProperty, dr.GetNullableGuid("Guid"));
			LoadProperty(OrganizationProperty, dr.GetNullableString("Organization"));
			LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
			LoadProperty(RejectedTransactionProperty, dr.GetNullableInt32("RejectedTransaction"));
			LoadProperty(SuccessfulTransactionProperty, dr.GetNullableInt32("SuccessfulTransaction"));
			LoadProperty(InProgressCountProperty, dr.GetNullableInt32("InProgressCount"));
			LoadProperty(ErrorTransactionProperty, dr.GetNullableInt32("ErrorTransaction"));
			LoadProperty(IsCompleteProperty, dr.GetBoolean("IsComplete"));
			LoadProperty(StartDateTimeProperty, dr.GetDateTime("StartDateTime"));
			LoadProperty(EndDateTimeProperty, dr.GetNullableDateTime("EndDateTime"));
			LoadProperty(IsSuccessfulProperty, dr.GetBoolean("IsSuccessful"));
			LoadProperty(FileNameProperty, dr.GetString("FileName"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(TotalRecordProperty, dr.GetInt32("TotalRecord"));
			LoadProperty(ErrorMessageProperty, dr.GetNullableString("ErrorMessage"));
			LoadProperty(VendorFuelSiteIDProperty, dr.GetNullableInt32("VendorFuelSiteID"));
			LoadProperty(IsManualImportProperty, dr.GetBoolean("IsManualImport"));
			// The checksum is computed from FieldManager after every load above. It therefore
			// reflects the fully loaded state; computing it earlier would capture a partly filled
			// object.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager)); 
        }

        /// <summary>
        /// The TransactionScope attribute makes CSLA run the insert inside a System.Transactions
        /// scope. Connections enlisted in that scope commit or roll back together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var spCommand = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.AsyncFuelImportInsert"))
                {
					// The creator recorded is the current user, not the CreatedUserID property.
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_CreatedUserID", Function.GetCurrentUserID()));
					// These two output parameters are filled by the procedure and read back only
					// after ExecuteNonQuery has run.
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateOutParameter("@p_StartDateTime", DbType.DateTime));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateOutParameter("@p_AsyncFuelImportID", DbType.Int32));
                    // Both empty and null become null. For example, "" is sent as null and "East"
                    // as "East".
                    spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_Organization", string.IsNullOrEmpty(ReadProperty(OrganizationProperty)) ? null : ReadProperty(OrganizationProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_FileName", ReadProperty(FileNameProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_TotalRecord", ReadProperty(TotalRecordProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IsObsolete", false));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IsManualImport", ReadProperty(IsManualImportProperty)));
					// The int? comparison is lifted. A null value gives null > 0 as false and
					// sends null; 0 also sends null; 12 sends 12.
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorFuelSiteID",  (ReadProperty(VendorFuelSiteIDProperty) > 0 ? ReadProperty(VendorFuelSiteIDProperty) : null)));

					// The row count goes to Function.CheckRowsAffected together with the
					// FuelImportConfigurationNew message. The output parameters are read only
					// after that call returns.
					Function.CheckRowsAffected(spCommand.ExecuteNonQuery(true), true, ExceptionResources.FuelImportConfigurationNew, this);
					LoadProperty(AsyncFuelImportIDProperty, Convert.ToInt32(spCommand.Parameters["@p_AsyncFuelImportID"].Value));
					LoadProperty(StartDateTimeProperty, Convert.ToDateTime(spCommand.Parameters["@p_StartDateTime"].Value));
					// Recomputed after the ID and start time are loaded, so the checksum includes
					// the database-assigned values that a later re-read in CheckConcurrency will
					// also contain.
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager)); 
				}
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("FuelImportConfiguration DataPortal_Update");
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
				// CheckConcurrency runs before the update command is built. If it throws, the
				// update procedure is never called. It opens its own connection manager inside
				// this transaction scope.
				CheckConcurrency();
                using (var spCommand = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.AsyncFuelImportUpdate"))
                {
					// Only these fields are written. CreatedUserID, Organization, VendorID,
					// FileName, TotalRecord, VendorFuelSiteID and StartDateTime keep the values
					// stored at insert, and InProgressCount is never written from here.
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IsComplete", ReadProperty(IsCompleteProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IsSuccessful", ReadProperty(IsSuccessfulProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_Guid", ReadProperty(GuidProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_RejectedTransaction", ReadProperty(RejectedTransactionProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_AsyncFuelImportID", GetProperty(AsyncFuelImportIDProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_EndDateTime", ReadProperty(EndDateTimeProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IsManualImport", ReadProperty(IsManualImportProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_SuccessfulTransaction", ReadProperty(SuccessfulTransactionProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ErrorTransaction", ReadProperty(ErrorTransactionProperty)));
					spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ErrorMessage", ReadProperty(ErrorMessageProperty)));

					// The row count is checked with the AsyncFuelImportUpdate message before the
					// checksum is refreshed.
					Function.CheckRowsAffected(spCommand.ExecuteNonQuery(true), true, ExceptionResources.AsyncFuelImportUpdate, this);
					// Recomputed from the values just written, so the next CheckConcurrency on
					// this same object compares against the state after this update rather than
					// the state loaded before it.
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager)); 
				}
            }
        }
		
		/// <summary>
		/// The fresh copy is fetched by the current user, and the comparison is against the
		/// returned import whose ID matches this object's ID.
		/// </summary>
		private void CheckConcurrency()
        {
            // This stays null unless some returned row carries this object's ID.
            AsyncFuelImport objPortal = null;

            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var spCommand = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.AsyncFuelImportGet"))
                {
                    // Unlike DataPortal_Fetch, this call does not pass @p_IsObsolete.
                    spCommand.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_CreatedUserID", Function.GetCurrentUserID()));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(spCommand.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Rows for the current user are scanned until the ID matches. The
                            // matching row is built into a separate object, whose Fetch computes
                            // its own Crc32.
                            if (dr.GetInt32("AsyncFuelImportID") != ReadProperty(AsyncFuelImportIDProperty))
                            {
                                continue;
                            }
                            objPortal = new AsyncFuelImport(dr);
                            break;
                        }
                    }
                }
            }

            if (ReferenceEquals(objPortal, null))
            {
                // No row with this ID among the current user's rows raises EntityNotExist before
                // any checksum is compared.
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AsyncFuelImport"), this);
            }

            // When the checksum held by this copy differs from the one computed for the fresh
            // copy, ConcurrencyException is raised. When they are equal, DataPortal_Update goes on
            // to write.
            if (ReadProperty(Crc32Property).Equals(objPortal.Crc32) == false)
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AsyncFuelImport"), this);
            }
        }

        #endregion
    }
}
