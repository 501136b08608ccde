/*
 * Holds the fuel meter readings attached to fuel transactions and loads them as a read-only list.
 * FuelMeterInfoList has two factories, one keyed by transaction ID and one by a search flag. Both
 * go through the DataPortal to a DataPortal_Fetch overload that runs the Inventory.FuelMeterGet
 * procedure and turns every returned row into a FuelMeterInfo. Each item uses its isFromSearch
 * flag to decide how many columns to read: search rows fill only the meter type ID and
 * description, while full rows fill every property. The list is unlocked while rows are added and
 * locked again at the end.
 */
using System;
using System.Security;
using System.Data;

using Csla;
using Csla.Core;
using Csla.Serialization;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    /// <summary>
    /// Fuel Meter Transaction Info (Read Only Object)
    /// </summary>
    [Serializable()]
    public class FuelMeterInfo : ReadOnlyBase<FuelMeterInfo>
    {
        #region Properties

        /// <summary>
        /// Properties here are registered with an explicit owner type, a name and a friendly label
        /// instead of a lambda. Values are set only through LoadProperty in Fetch and FetchSearch.
        /// </summary>
        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("TransactionID", "Transaction ID"));
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
        }

        private static readonly PropertyInfo<int> MeterTransactionIDProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("Meter Transaction ID", "Meter Transaction ID"));
        public int MeterTransactionID
        {
            get { return GetProperty(MeterTransactionIDProperty); }
        }

        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("MeterTypeID", "Meter Type ID"));
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
        }

        private static readonly PropertyInfo<int> ReadingProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("Reading", "Reading"));
        public int Reading
        {
            get { return GetProperty(ReadingProperty); }
        }

        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(FuelMeterInfo), new PropertyInfo<string>("MeterDesc", "Meter Description"));
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
        }

        private static readonly PropertyInfo<int> ActualReadingProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("ActualReading", "Actual Reading"));
        public int ActualReading
        {
            get { return GetProperty(ActualReadingProperty); }
        }

        private static readonly PropertyInfo<int> MaxLimitProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("MaxLimit", "Max Limit"));
        public int MaxLimit
        {
            get { return GetProperty(MaxLimitProperty); }
        }

        private static readonly PropertyInfo<int> MeterIDProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("MeterID", "Meter ID"));
        public int MeterID
        {
            get { return GetProperty(MeterIDProperty); }
        }

        /// <summary>
        /// Filled from the Reading column in Fetch, so NewReading starts out equal to Reading
        /// rather than being read from a column of its own.
        /// </summary>
        private static readonly PropertyInfo<int> NewReadingProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("NewReading", "New Reading"));
        public int NewReading
        {
            get { return GetProperty(NewReadingProperty); }
        }

        private static readonly PropertyInfo<int> MeterSourceIDProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("MeterSourceID", "MeterSource ID"));
        public int MeterSourceID
        {
            get { return GetProperty(MeterSourceIDProperty); }
        }

        private static readonly PropertyInfo<string> SourceDescProperty = RegisterProperty<string>(typeof(FuelMeterInfo), new PropertyInfo<string>("SourceDesc", "Source Description"));
        public string SourceDesc
        {
            get { return GetProperty(SourceDescProperty); }
        }

        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(typeof(FuelMeterInfo), new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));
        /// <summary>
        /// The stored value is kept as read, and each get passes it through Function.ToLocalTime;
        /// CreatedDate and ModifiedDate work the same way.
        /// </summary>
        public DateTime TransactionDate
        {
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
        }

        private static readonly PropertyInfo<bool> IsValidProperty = RegisterProperty<bool>(typeof(FuelMeterInfo), new PropertyInfo<bool>("IsValid", "Is Valid"));
        public bool IsValid
        {
            get { return GetProperty(IsValidProperty); }
        }

        private static readonly PropertyInfo<bool> IsOverrideProperty = RegisterProperty<bool>(typeof(FuelMeterInfo), new PropertyInfo<bool>("IsOverride", "Is Override"));
        public bool IsOverride
        {
            get { return GetProperty(IsOverrideProperty); }
        }

        private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("DepartmentID", "DepartmentID"));
        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
        }

        private static readonly PropertyInfo<int> OffsetProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("Offset", "Offset"));
        public int Offset
        {
            get { return GetProperty(OffsetProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(FuelMeterInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(FuelMeterInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(FuelMeterInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        #endregion

        #region Identity
        /// <summary>
        /// Identity combines both keys as "TransactionID:MeterTransactionID". For example,
        /// transaction 12 with meter transaction 5 gives "12:5", so two items share an identity
        /// only when both IDs match. ReadProperty reads the raw stored values.
        /// </summary>
        protected override object GetIdValue()
        {
            return
                string.Format("{0}:{1}", ReadProperty(TransactionIDProperty),
                                    ReadProperty(MeterTransactionIDProperty));
        }


        #endregion

        #region Authorization Rules
        private static void AddObjectAuthorizationRules()
        {
            
        }


        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods
        /// <summary>
        /// Private so an item is built from a data reader rather than created empty.
        /// </summary>
        private FuelMeterInfo()
        { /* require use of factory method */
        }

        /// <summary>
        /// The reader must already be on a row. With isFromSearch true, only FetchSearch runs, so
        /// only MeterTypeID and MeterDesc are filled and every other property keeps its default (0,
        /// null or the default DateTime). With false, Fetch runs and ends by calling FetchSearch,
        /// so both paths fill the meter type fields.
        /// </summary>
        internal FuelMeterInfo(NullableDataReader rdr, bool isFromSearch)
        {
            if(isFromSearch)
                FetchSearch(rdr);
            else
                Fetch(rdr);
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Reads every column by name with non-nullable getters. The columns read here are a
        /// superset of those in FetchSearch, which is called last so the search fields are loaded
        /// too.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(TransactionIDProperty, rdr.GetInt32("TransactionID"));
            LoadProperty(MeterTransactionIDProperty, rdr.GetInt32("MeterTransactionID"));
            LoadProperty(ReadingProperty, rdr.GetInt32("Reading"));
            LoadProperty(ActualReadingProperty, rdr.GetInt32("ActualReading"));
            LoadProperty(MaxLimitProperty, rdr.GetInt32("MaxLimit"));
            LoadProperty(MeterIDProperty, rdr.GetInt32("MeterID"));
            LoadProperty(NewReadingProperty, rdr.GetInt32("Reading"));
            LoadProperty(MeterTransactionIDProperty, rdr.GetInt32("MeterTransactionID"));
            LoadProperty(MeterSourceIDProperty, rdr.GetInt32("MeterSourceID"));
            LoadProperty(SourceDescProperty, rdr.GetString("SourceDesc"));
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(IsValidProperty, rdr.GetBoolean("IsValid"));
            LoadProperty(IsOverrideProperty, rdr.GetBoolean("IsOverride"));
            LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
            LoadProperty(OffsetProperty, rdr.GetInt32("Offset"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            // Called last so the full path also loads MeterTypeID and MeterDesc without repeating
            // those two lines.
            FetchSearch(rdr);
        }

        /// <summary>
        /// The only loader for MeterTypeID and MeterDesc. It runs alone for search rows and as the
        /// final step of Fetch.
        /// </summary>
        private void FetchSearch(NullableDataReader rdr)
        {

            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(MeterDescProperty, rdr.GetString("MeterDesc"));

        }

        #endregion
    }

    /// <summary>
    /// List of FuelMeterInfo items, loaded in one pass from Inventory.FuelMeterGet and read-only
    /// once loaded.
    /// </summary>
    [Serializable()]
    public class FuelMeterInfoList : ReadOnlyListBase<FuelMeterInfoList, FuelMeterInfo>
    {
        #region Properties
        #endregion

        #region Authorization

        /// <summary>
        /// Checked by both GetInfoList overloads before fetching; returning true lets them go on.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Load
        private FuelMeterInfoList() { }
        #endregion
        #region Factory Methods

        public static FuelMeterInfoList GetInfoList(int transactionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelMeterInfoList"));

            return DataPortal.Fetch<FuelMeterInfoList>(transactionID);
        }

        public static FuelMeterInfoList GetInfoList(bool isFromSearch)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelMeterInfoList"));

            return DataPortal.Fetch<FuelMeterInfoList>(isFromSearch);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            // Change events are muted and the read-only lock lifted so Add works while loading,
            // without a ListChanged event for each row. Both are restored after the reader is used
            // up.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelMeterGet"))
                {
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_TransactionID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Every row becomes one item, and an empty result leaves an empty list
                        // rather than throwing. Items are built with isFromSearch false, so each
                        // one runs the full Fetch.
                        while (rdr.Read())
                        {
                            Add(new FuelMeterInfo(rdr, false));
                        }
                        
                    }
                }
            }
            // The lock and events are turned back on, leaving the list read-only for callers.
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }


        /// <summary>
        /// Same procedure as the int overload but with no transaction ID. The flag is used both as
        /// the procedure parameter and as each item's isFromSearch argument.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelMeterGet"))
                {
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IsFromSearch", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new FuelMeterInfo(rdr, criteria));
                        }

                    }
                }
            }
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
