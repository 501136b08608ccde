/*
 * Loads one read-only snapshot of an asynchronous fuel import run: its counts of rejected,
 * successful, in-progress and errored transactions, its completion flags and timing, and its file
 * name and error text. Callers use one of two static factories. Each checks CanGetObject and then
 * hands off to the CSLA DataPortal, which picks the private DataPortal_Fetch overload whose
 * parameter matches the criteria passed. Each overload runs a stored procedure, keeps only the
 * first row, and copies its columns into the registered properties through the shared Fetch
 * method. It throws a DataPortalException when no row comes back. The internal reader constructor
 * uses the same Fetch, so every path fills the same fields.
 */
using System;
using System.Security;
using System.Data;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    /// <summary>
    /// Async Fuel Import Info (Read Only Object)
    /// </summary>
    [Serializable()]
    public class AsyncFuelImportInfo : ReadOnlyBase<AsyncFuelImportInfo>
    {
        #region Properties

        /// <summary>
        /// Each property is backed by a static PropertyInfo registered from a lambda, so the
        /// registered name follows the C# property name. Values are set only through LoadProperty
        /// in Fetch, and the getters expose them read-only.
        /// </summary>
        private static readonly PropertyInfo<int> AsyncFuelImportIDProperty = RegisterProperty<int>(c => c.AsyncFuelImportID);
        public int AsyncFuelImportID
        {
            get { return GetProperty(AsyncFuelImportIDProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<Guid?> GuidProperty = RegisterProperty<Guid?>(c => c.Guid);
        public Guid? Guid
        {
            get { return GetProperty(GuidProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }

        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        /// <summary>
        /// The four transaction counters are nullable because Fetch reads them with
        /// GetNullableInt32, so a null column comes back as null rather than zero. Code that adds
        /// them together must handle null.
        /// </summary>
        private static readonly PropertyInfo<int?> RejectedTransactionProperty = RegisterProperty<int?>(c => c.RejectedTransaction);
        public int? RejectedTransaction
        {
            get { return GetProperty(RejectedTransactionProperty); }
        }

        private static readonly PropertyInfo<int?> SuccessfulTransactionProperty = RegisterProperty<int?>(c => c.SuccessfulTransaction);
        public int? SuccessfulTransaction
        {
            get { return GetProperty(SuccessfulTransactionProperty); }
        }

        private static readonly PropertyInfo<int?> InProgressCountProperty = RegisterProperty<int?>(c => c.InProgressCount);
        public int? InProgressCount
        {
            get { return GetProperty(InProgressCountProperty); }
        }

        private static readonly PropertyInfo<int?> ErrorTransactionProperty = RegisterProperty<int?>(c => c.ErrorTransaction);
        public int? ErrorTransaction
        {
            get { return GetProperty(ErrorTransactionProperty); }
        }

        private static readonly PropertyInfo<bool> IsCompleteProperty = RegisterProperty<bool>(c => c.IsComplete);
        public bool IsComplete
        {
            get { return GetProperty(IsCompleteProperty); }
        }

        private static readonly PropertyInfo<DateTime> StartDateTimeProperty = RegisterProperty<DateTime>(c => c.StartDateTime);
        public DateTime StartDateTime
        {
            // The value is stored as read from the database and passed through
            // Function.ToLocalTime on every get, so each read converts from the stored value, not
            // from an earlier converted one.
            get { return Function.ToLocalTime(GetProperty(StartDateTimeProperty)); }
        }

        private static readonly PropertyInfo<DateTime?> EndDateTimeProperty = RegisterProperty<DateTime?>(c => c.EndDateTime);
        public DateTime? EndDateTime
        {
            // Passes the nullable stored value to Function.ToLocalTime on every get. The stored
            // value is null when the EndDateTime column was null.
            get { return Function.ToLocalTime(GetProperty(EndDateTimeProperty)); }
        }

        private static readonly PropertyInfo<bool> IsSuccessfulProperty = RegisterProperty<bool>(c => c.IsSuccessful);
        public bool IsSuccessful
        {
            get { return GetProperty(IsSuccessfulProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        private static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(c => c.FileName);
        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
        
        }

        private static readonly PropertyInfo<int> TotalRecordProperty = RegisterProperty<int>(c => c.TotalRecord);
        public int TotalRecord
        {
            get { return GetProperty(TotalRecordProperty); }

        }

        private static readonly PropertyInfo<string> ErrorMessageProperty = RegisterProperty<string>(c => c.ErrorMessage);
        public string ErrorMessage
        {
            get { return GetProperty(ErrorMessageProperty); }

        }
        private static readonly PropertyInfo<int?> VendorFuelSiteIDProperty = RegisterProperty<int?>(c => c.VendorFuelSiteID);
        public int? VendorFuelSiteID
        {
            get { return GetProperty(VendorFuelSiteIDProperty); }

        }
        private static readonly PropertyInfo<bool> IsManualImportProperty = RegisterProperty<bool>(c => c.IsManualImport);
        public bool IsManualImport
        {
            get { return GetProperty(IsManualImportProperty); }

        }

        #endregion
        
        #region Authorization Rules
        #endregion

        #region Factory Methods
        /// <summary>
        /// Kept private so instances come from the factories through the DataPortal, which creates
        /// the object before calling DataPortal_Fetch on it.
        /// </summary>
        private AsyncFuelImportInfo()
        { /* require use of factory method */
        }

        /// <summary>
        /// Lets other code in this assembly build an instance from a reader it has already advanced
        /// to a row. No Read is called here, so the caller must position the reader first.
        /// </summary>
        internal AsyncFuelImportInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion


        #region Authorization

        /// <summary>
        /// Checked by both factories before any fetch; returning true lets them go on to the
        /// DataPortal.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Passes no criteria, so the DataPortal runs the parameterless DataPortal_Fetch, which
        /// limits the lookup to the current user and to imports whose obsolete flag is false.
        /// </summary>
        public static AsyncFuelImportInfo GetInfo()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AsyncFuelImportInfo"));

            return DataPortal.Fetch<AsyncFuelImportInfo>();
        }

        /// <summary>
        /// Passes currentUserID as int criteria, which routes to DataPortal_Fetch(int) and the
        /// completion procedure for that user. The call returns a filled object or throws, because
        /// an empty result raises an exception instead of returning.
        /// </summary>
        public static AsyncFuelImportInfo GetImportPorcessComplete(int currentUserID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AsyncFuelImportInfo"));

            return DataPortal.Fetch<AsyncFuelImportInfo>(currentUserID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.AsyncFuelImportIsComplete"))
                {
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_CreatedUserID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AsyncFuelImportInfoGet,
                                                              this);
                        }
                    }
                }
            }

           
        }

        private void DataPortal_Fetch()
        {
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.AsyncFuelImportGet"))
                {
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_CreatedUserID", Function.GetCurrentUserID()));
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IsObsolete", false));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AsyncFuelImportInfoGet,
                                                              this);
                        }
                    }
                }
            }
               
           
           
        }

        /// <summary>
        /// Column names must match the procedure's result set exactly. Columns read with
        /// GetNullable* go into nullable or string properties. AsyncFuelImportID, CreatedUserID,
        /// VendorID, TotalRecord, the flags, StartDateTime and FileName use the plain getters. Both
        /// DataPortal_Fetch overloads and the reader constructor share this method, so a column
        /// added here must be returned by both procedures.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {

            LoadProperty( AsyncFuelImportIDProperty, rdr.GetInt32("AsyncFuelImportID"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(GuidProperty, rdr.GetNullableGuid("Guid"));
            LoadProperty(OrganizationProperty, rdr.GetNullableString("Organization"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(RejectedTransactionProperty, rdr.GetNullableInt32("RejectedTransaction"));
            LoadProperty(SuccessfulTransactionProperty, rdr.GetNullableInt32("SuccessfulTransaction"));
            LoadProperty(InProgressCountProperty, rdr.GetNullableInt32("InProgressCount"));
            LoadProperty(ErrorTransactionProperty, rdr.GetNullableInt32("ErrorTransaction"));
            LoadProperty(IsCompleteProperty, rdr.GetBoolean("IsComplete"));
            LoadProperty(StartDateTimeProperty, rdr.GetDateTime("StartDateTime"));
            LoadProperty(EndDateTimeProperty, rdr.GetNullableDateTime("EndDateTime"));
            LoadProperty(IsSuccessfulProperty, rdr.GetBoolean("IsSuccessful"));
            LoadProperty(FileNameProperty, rdr.GetString("FileName"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(TotalRecordProperty, rdr.GetInt32("TotalRecord"));
            LoadProperty(ErrorMessageProperty, rdr.GetNullableString("ErrorMessage"));
            LoadProperty(VendorFuelSiteIDProperty, rdr.GetNullableInt32("VendorFuelSiteID"));
            LoadProperty(IsManualImportProperty, rdr.GetBoolean("IsManualImport"));

        }
        #endregion
    }
}
