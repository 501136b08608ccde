/*
 * Provides lookup-table objects built on CSLA: a read-only storeroom list that can be filtered by
 * obsolescence, an editable storeroom list, a static helper that checks and performs deletes of
 * shop and storeroom values through private command objects, and an editable tax-code business
 * object. Every database call opens its own multi-tenant connection manager and runs a stored
 * procedure or text query through a CommandWrapper, reading rows with NullableDataReader. The tax
 * code keeps its last-loaded code, description and checksum, so update and delete first refetch
 * the stored row and reject a changed one. Duplicate codes or descriptions are also rejected
 * before writing.
 */
using System;
using System.Data;
using System.Text;
using System.Transactions;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;

namespace FASTER.Application.TableLookup
{
    #region TLStoreroomInfoList
    /// <summary>
    /// Read-only list of storeroom info items, built only through GetInfoList, which sends the
    /// request through the DataPortal to one of the two DataPortal_Fetch overloads below.
    /// </summary>
    [Serializable()]
    public class TLStoreroomInfoList :
        ReadOnlyListBase<TLStoreroomInfoList, TLStoreroomInfo>
    {
        #region Constructor
        private TLStoreroomInfoList()
        { /* require use of factory methods */ }
        #endregion // Constructor

        #region Public Factory Methods
        /// <summary>
        /// Always returns true, so the SecurityException branches in both GetInfoList overloads are
        /// not taken as written; this one method gates both of them.
        /// </summary>
        public static Boolean CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Fetches every storeroom row regardless of its IsObsolete flag; DataPortal.Fetch with no
        /// criteria routes to the parameterless DataPortal_Fetch.
        /// </summary>
        public static TLStoreroomInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectViewNotAllowed, "TLStoreroomInfoList"));

            return DataPortal.Fetch<TLStoreroomInfoList>();
        }

        /// <summary>
        /// Passing a Boolean criterion routes to DataPortal_Fetch(Boolean); for example
        /// GetInfoList(false) returns only rows whose IsObsolete column is false.
        /// </summary>
        public static TLStoreroomInfoList GetInfoList(Boolean isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectViewNotAllowed, "TLStoreroomInfoList"));

            return DataPortal.Fetch<TLStoreroomInfoList>(isObsolete);
        }
        #endregion // Public Factory Methods

        #region Data Access
        /// <summary>
        /// Change notifications are suspended and the read-only flag is lifted for the duration of
        /// the load, because a read-only CSLA list rejects Add while IsReadOnly is true. Both are
        /// restored at the end, so consumers receive the finished list.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            // Connection manager, command and reader are nested in using blocks so each is
            // disposed even if a row fails to load; rows are added in the order the stored
            // procedure returns them.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLStoreroomGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            this.Add(new TLStoreroomInfo(dr));
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Uses the same parameterless stored procedure as the unfiltered fetch and filters in
        /// memory, so every row is read but only added when its IsObsolete value equals the
        /// criterion. With criteria true and rows flagged false, true, false, only the second row
        /// is kept.
        /// </summary>
        private void DataPortal_Fetch(Boolean criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLStoreroomGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                this.Add(new TLStoreroomInfo(dr));
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;

        }
        #endregion // Data Access
    }
    #endregion //TLStoreroomInfoList

    #region TLStoreroomList
    /// <summary>
    /// Editable storeroom list loaded through GetTLStoreroomList; unlike TLStoreroomInfoList it has
    /// no filtering overload and runs no permission check before the fetch.
    /// </summary>
    [Serializable()]
    public class TLStoreroomList :
        BusinessListBase<TLStoreroomList, TLStoreroom>
    {
        #region Constructor
        private TLStoreroomList()
        { /* require use of factory methods */ }
        #endregion //Constructor

        #region Public Factory Methods
        public static TLStoreroomList GetTLStoreroomList()
        {
            return DataPortal.Fetch<TLStoreroomList>();
        }
        #endregion //Public Factory Methods

        #region Data Access
        /// <summary>
        /// Only list change events are suspended here, since a BusinessListBase accepts Add without
        /// lifting a read-only flag. The reader is handed to Fetch while still open, so Fetch must
        /// finish reading before the using block disposes it.
        /// </summary>
        protected void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLStoreroomGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                        Fetch(dr);
                }

            }

            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Builds one TLStoreroom per remaining row, passing true as the second constructor
        /// argument; it consumes the reader from its current position to the end and adds nothing
        /// on an empty result.
        /// </summary>
        protected void Fetch(NullableDataReader dr)
        {
            while (dr.Read())
                this.Add(new TLStoreroom(dr, true));
        }
        #endregion //Data Access
    }
    #endregion //TLStoreroomList

    #region TLTable

    /// <summary>
    /// Groups static deletability checks and deletes for lookup values, each sent through the
    /// DataPortal as one of the private commands below; none of its public methods returns an
    /// instance.
    /// </summary>
    [Serializable()]
    public class TLTable : BusinessBase<TLAssetShop>
    {
        #region Constructor
        private TLTable()
        { /* require use of factory methods */ }
        #endregion //Constructor

        /// <summary>
        /// Returns a constant 0, so every instance reports the same identity value to the base
        /// class.
        /// </summary>
        protected override object GetIdValue()
        {
            return 0;
        }
    
        #region Factory Methods

        /// <summary>
        /// Asks whether a value from the pick-list table named by tablename is still referenced;
        /// the result is false unless IsTLTableDeletableCommand finds a referencing column and no
        /// row in it holding the value.
        /// </summary>
        public static bool IsTLTableDeletable(string tablename, string value)
        {
            return DataPortal.Execute(new IsTLTableDeletableCommand(tablename, value)).IsDeletable;
        }

        /// <summary>
        /// Both checks always run, because each is executed before the test; the value is deletable
        /// only when neither the ASH nor the WSH check reports a reference. For example ASH true
        /// with WSH false gives false.
        /// </summary>
        public static bool IsTLShopDeletable(string dataValue)
        {
            bool isDeletableASH = DataPortal.Execute(new IsDeletableCommand("ASH", dataValue)).IsDeletable;
            bool isDeletableWSH = DataPortal.Execute(new IsDeletableCommand("WSH", dataValue)).IsDeletable;

            if (!isDeletableASH || !isDeletableWSH)
                return false;
            return true;
        }

        /// <summary>
        /// Single check with the PST data type against the same stored procedure the shop checks
        /// use.
        /// </summary>
        public static bool IsTLStoreroomDeletable(string dataValue)
        {
            return DataPortal.Execute(new IsDeletableCommand("PST", dataValue)).IsDeletable;
        }

        /// <summary>
        /// Deletes the value for both the ASH and WSH data types inside one ambient
        /// TransactionScope. If either command throws, the method returns false before Complete is
        /// called, so disposing the scope rolls back work enlisted in it, including an ASH delete
        /// that had already run. The commands' Success flags are not read, so true means neither
        /// command threw, not that rows were removed.
        /// </summary>
        public static Boolean TLShopDelete(string dataValue)
        {
            // Default to False
            Boolean success = false;

            using (TransactionScope transaction = new TransactionScope())
            {
                try
                {
                    DataPortal.Execute(new DeleteCommand("ASH", dataValue));
                    DataPortal.Execute(new DeleteCommand("WSH", dataValue));
                }
                catch
                {
                    return false;
                }

                // Complete must follow both deletes; disposing the scope without it rolls the
                // transaction back.
                transaction.Complete();

                // No exception thrown here, success!
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Unlike TLShopDelete this opens no TransactionScope of its own and returns the command's
        /// Success flag, which is true only when the delete affected at least one row.
        /// </summary>
        public static Boolean TLStoreroomDelete(string dataValue)
        {
            return DataPortal.Execute(new DeleteCommand("PST", dataValue)).Success; ;
        }
        #endregion //Factory Methods

        #region Commands
        /// <summary>
        /// Command that asks the check stored procedure whether a data type and value pair is still
        /// in use; the caller reads IsDeletable on the command object that DataPortal.Execute
        /// returns.
        /// </summary>
        [Serializable()]
        private class IsDeletableCommand : CommandBase<IsDeletableCommand>
        {
            #region Business Methods

            private String _dataType = String.Empty;
            public String DataType
            {
                get { return _dataType; }
                set
                {
                    if (_dataType != value) { _dataType = value; }
                }
            }

            private String _dataValue = String.Empty;
            public String DataValue
            {
                get { return _dataValue; }
                set
                {
                    if (_dataValue != value) { _dataValue = value; }
                }
            }

            private Boolean _isDeletable;
            public Boolean IsDeletable
            {
                get { return _isDeletable; }
                set
                {
                    if (_isDeletable != value) { _isDeletable = value; }
                }
            }

            #endregion //Business Methods
            #region Constructor
            /// <summary>
            /// IsDeletable starts as false, so a check that yields no scalar leaves the value
            /// reported as not deletable.
            /// </summary>
            public IsDeletableCommand(String dataType, String dataValue)
            {
                _dataType = dataType;
                _dataValue = dataValue;
                _isDeletable = false;
            }
            #endregion //Constructor
            #region Data Access
            /// <summary>
            /// The stored procedure's scalar is read as a count of references, where zero or less
            /// means deletable. For example a result of 0 sets IsDeletable true, a result of 2 sets
            /// it false, and a null result keeps the initial false.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.OrganizationShopStoreroomCheckDeletable"))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_DataType", _dataType));
                        cmd.Parameters.Add(mgr.CreateParameter("@p_DataValue", _dataValue));
                        Object result = cmd.ExecuteScalar();
                        if (result != null)
                            _isDeletable = (Int32)result <= 0;
                    }
                }
            }
            #endregion //Data Access
        }

        /// <summary>
        /// Command that decides whether a pick-list value can be deleted by finding which table and
        /// column hold values from that pick list and checking that none of their rows equals the
        /// value.
        /// </summary>
        [Serializable()]
        private class IsTLTableDeletableCommand : CommandBase<IsTLTableDeletableCommand>
        {
            #region Business Methods

            private String _tableName = String.Empty;
            public String TableName
            {
                get { return _tableName; }
                set
                {
                    if (_tableName != value) { _tableName = value; }
                }
            }

            private String _value = String.Empty;
            public String Value
            {
                get { return _value; }
                set
                {
                    if (_value != value) { _value = value; }
                }
            }

            private Boolean _isDeletable;
            public Boolean IsDeletable
            {
                get { return _isDeletable; }
                set
                {
                    if (_isDeletable != value) { _isDeletable = value; }
                }
            }

            #endregion //Business Methods
            #region Constructor
            /// <summary>
            /// Stores the pick-list table name and the candidate value; IsDeletable starts false
            /// until the second query proves there is no match.
            /// </summary>
            public IsTLTableDeletableCommand(String tablename, String value)
            {
                _tableName = tablename;
                _value = value;
                _isDeletable = false;
            }
            #endregion //Constructor
            #region Data Access
            /// <summary>
            /// Runs two queries on one connection manager. The first maps the pick-list table name
            /// to the field table and column that use it, reading only the first row returned. If
            /// both names were found, the second query selects that column where it equals the
            /// value, and a null scalar, meaning no row matched, is the only path that sets
            /// IsDeletable true. With no mapping row the names stay empty and the value is reported
            /// as not deletable.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(CommandType.Text, GetExactQuery()))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_TableName", _tableName));

                        String fieldTableName = String.Empty;
                        String columnName = String.Empty;
                        String dataType = String.Empty;

                        try
                        {
                            using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                            {
                                if (dr.Read())
                                {
                                    fieldTableName = dr.GetString("FieldTableName");
                                    columnName = dr.GetString("ColumnName");
                                    dataType = dr.GetString("DataType");
                                }
                            }
                        }
                        finally
                        {
                            // Resets the result to false whether or not the read succeeded; an
                            // exception from the reader still propagates once this block has run.
                            _isDeletable = false;
                        }

                        // Skips the second query when either name is empty, which is the case when
                        // the pick-list table has no mapping row.
                        if (!fieldTableName.Equals(String.Empty) && !columnName.Equals(String.Empty))
                        {
                            using (CommandWrapper cmd1 = mgr.CreateCommand(CommandType.Text, GetExactInnerQuery(fieldTableName, columnName)))
                            {
                                cmd1.Parameters.Add(mgr.CreateParameter("@p_Value", _value));

                                // ExecuteScalar gives null when the query returns no rows, so only
                                // an absent match marks the value deletable; a match returns the
                                // value itself and leaves the result false.
                                if (Equals(cmd1.ExecuteScalar(), null))
                                    _isDeletable = true;
                            }
                        }
                    }
                }
            }

            private String GetExactQuery()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT FieldTableName, ColumnName, DataType FROM  faster.FieldPickList,faster.Fields ");
                sb.Append(" WHERE faster.FieldPickList.FieldID=faster.Fields.FieldID ");
                sb.Append(" AND faster.FieldPickList.PickListTableName = @p_TableName ");
                return sb.ToString();
            }

            private String GetExactInnerQuery(String tableName, String columnName)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT DISTINCT ");
                sb.Append(QuoteIdentifier(columnName));
                sb.Append(" FROM ");
                sb.Append(QuoteIdentifier(tableName));
                sb.Append(" WHERE ");
                sb.Append(QuoteIdentifier(columnName));
                sb.Append( "=@p_Value");
                return sb.ToString();
            }

            /// <summary>
            /// Splits on dots, strips any brackets at the ends of each part, doubles any closing
            /// bracket left inside, then wraps each part in brackets. For example faster.Shop
            /// becomes [faster].[Shop], [dbo].[x] stays [dbo].[x], and a]b becomes [a]]b]. A null
            /// name throws at Split.
            /// </summary>
            private static String QuoteIdentifier(String name)
            {
                String[] parts = name.Split('.');
                for (Int32 i = 0; i < parts.Length; i++)
                    parts[i] = "[" + parts[i].Trim('[', ']').Replace("]", "]]") + "]";
                return String.Join(".", parts);
            }

            #endregion //Data Access
        }

        /// <summary>
        /// Command that deletes rows for a data type and value through one stored procedure and
        /// reports through Success whether any row was affected.
        /// </summary>
        [Serializable()]
        private class DeleteCommand : CommandBase<DeleteCommand>
        {
            #region Business Methods

            private String _dataType = String.Empty;
            public String DataType
            {
                get { return _dataType; }
                set
                {
                    if (_dataType != value) { _dataType = value; }
                }
            }

            private String _dataValue = String.Empty;
            public String DataValue
            {
                get { return _dataValue; }
                set
                {
                    if (_dataValue != value) { _dataValue = value; }
                }
            }

            private Boolean _success;
            public Boolean Success
            {
                get { return _success; }
                set
                {
                    if (_success != value) { _success = value; }
                }
            }

            #endregion //Business Methods
            #region Constructor
            public DeleteCommand(String dataType, String dataValue)
            {
                _dataType = dataType;
                _dataValue = dataValue;
                _success = false;
            }
            #endregion //Constructor
            #region Data Access
            /// <summary>
            /// Success is true when ExecuteNonQuery reports one or more affected rows; zero rows,
            /// for example for a value that no longer exists, leaves it false without an exception.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Delete Organizations
                    using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.OrganizationShopStoreroomDelete"))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_DataType", _dataType));
                        cmd.Parameters.Add(mgr.CreateParameter("@p_DataValue", _dataValue));

                        _success = cmd.ExecuteNonQuery() > 0;
                    }
                }
            }
            #endregion //Data Access
        }
        #endregion //Commands
    }

    #endregion //TLTable

    #region TLTaxCode
    /// <summary>
    /// Editable tax-code business object. Besides its data properties it keeps the tax code and
    /// description as last loaded or saved, plus a checksum of its fields, so that writes can
    /// refuse duplicates and detect a row changed since the object was read.
    /// </summary>
    [Serializable()]
    public class TLTaxCode : BusinessBase<TLTaxCode>
    {
        #region Constructor
        private TLTaxCode()
        { /* require use of factory methods */ }
        #endregion // Constructor


        #region Private Constructor
        /// <summary>
        /// Builds an existing-object snapshot straight from a reader; MarkOld flags it as not new
        /// before the fields load. CheckConcurrency uses this to rebuild the stored row for the
        /// checksum comparison.
        /// </summary>
        internal TLTaxCode(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion //Private Constructor

        #region Properties
        /// <summary>
        /// TaxCodeID has only a getter; it is set by loading from a row or from the insert's output
        /// parameter.
        /// </summary>
        private static readonly PropertyInfo<Int32> TaxCodeIDProperty = RegisterProperty<Int32>(typeof(TLTaxCode), new PropertyInfo<Int32>("TaxCodeID", "Tax Code ID"));
        public Int32 TaxCodeID
        {
            get { return GetProperty(TaxCodeIDProperty); }
        }

        private static readonly PropertyInfo<String> TaxCodeProperty = RegisterProperty<String>(typeof(TLTaxCode), new PropertyInfo<String>("TaxCode", "Tax Code"));
        public String TaxCode
        {
            get { return GetProperty(TaxCodeProperty); }
            set { SetProperty(TaxCodeProperty, value); }
        }

        private static readonly PropertyInfo<String> TaxCodeDescProperty = RegisterProperty<String>(typeof(TLTaxCode), new PropertyInfo<String>("TaxCodeDesc", "Tax Code Description"));
        public String TaxCodeDesc
        {
            get { return GetProperty(TaxCodeDescProperty); }
            set { SetProperty(TaxCodeDescProperty, value); }
        }

        private static readonly PropertyInfo<Decimal> TaxRateProperty = RegisterProperty<Decimal>(typeof(TLTaxCode), new PropertyInfo<Decimal>("TaxRate", "Tax Rate"));
        public Decimal TaxRate
        {
            get { return GetProperty(TaxRateProperty); }
            set { SetProperty(TaxRateProperty, value); }
        }

        private static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<Boolean>(typeof(TLTaxCode), new PropertyInfo<Boolean>("IsObsolete", "Is Obsolete"));
        public Boolean IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        // For concurrency

        private static readonly PropertyInfo<String> OriginalTaxCodeProperty = RegisterProperty<String>(typeof(TLTaxCode), new PropertyInfo<String>("OriginalTaxCode", "Original TaxCode"));
        /// <summary>
        /// OriginalTaxCode and OriginalTaxCodeDesc have no setters; they are reloaded after each
        /// fetch, insert and update, and CheckUpdate compares them with the current values to
        /// decide which duplicate lookups to run.
        /// </summary>
        public String OriginalTaxCode
        {
            get { return GetProperty(OriginalTaxCodeProperty); }
        }

        private static readonly PropertyInfo<String> OriginalTaxCodeDescProperty = RegisterProperty<String>(typeof(TLTaxCode), new PropertyInfo<String>("OriginalTaxCodeDesc", "Original Tax Code Description"));
        public String OriginalTaxCodeDesc
        {
            get { return GetProperty(OriginalTaxCodeDescProperty); }
        }

        /// <summary>
        /// Crc32 is read-only to callers and changes only when Fetch, insert or update recompute it
        /// from FieldManager.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLTaxCode), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion // Properties

        #region Factory Methods
        /// <summary>
        /// All four permission checks return true, so the SecurityException branches in
        /// NewTLTaxCode, Get, Delete and Save are not taken as written.
        /// </summary>
        public static Boolean CanAddObject()
        {
            return true;
        }
        public static Boolean CanGetObject()
        {
            return true;
        }
        public static Boolean CanDeleteObject()
        {
            return true;
        }
        public static Boolean CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates through the DataPortal, which runs DataPortal_Create locally because of its
        /// RunLocal attribute.
        /// </summary>
        public static TLTaxCode NewTLTaxCode()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectAddNotAllowed, "TLTaxCode"));
            return DataPortal.Create<TLTaxCode>();
        }

        /// <summary>
        /// Fetches by ID; DataPortal_Fetch throws when no row comes back, so a missing ID surfaces
        /// as an exception rather than an empty object.
        /// </summary>
        public static TLTaxCode Get(Int32 taxCodeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectViewNotAllowed, "TLTaxCode"));

            return DataPortal.Fetch<TLTaxCode>(taxCodeID);
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call to it fails to compile; deletion
        /// goes through DataPortal_DeleteSelf when a deleted object is saved.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(Int32 taxCodeID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLTaxCode"));
            DataPortal.Delete<TLTaxCode>(new SingleCriteria<TLTaxCode, Int32>(taxCodeID));
        }

        /// <summary>
        /// Checks permissions in the order delete, add, edit before base.Save: a deleted object
        /// must pass the delete check, a new one the add check, and every save, deletes included,
        /// the edit check. Callers should keep the returned object, which can be a different
        /// instance from the one saved.
        /// </summary>
        public TLTaxCode Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLTaxCode"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectAddNotAllowed, "TLTaxCode"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLTaxCode"));

            return base.Save();
        }

        #endregion // Factory Methods

        #region Child Data Access
        /// <summary>
        /// Identity is the database TaxCodeID, which stays 0 on a new object until the insert loads
        /// the generated value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<Int32>(TaxCodeIDProperty);
        }
        #endregion //Child Data Access
        #region Create

        /// <summary>
        /// Called by the server-side DataPortal on creating a new Business Object
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Only runs the validation rules and makes no database call, so a new object keeps
            // default values until the caller fills it in.
            CheckObjectRules();
        }
        #endregion // Create

        #region Data Access - Fetch
        /// <summary>
        /// Used by the DataPortal to get the data for the business object
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            // Reads only the first row TLTaxCodeGet returns for the ID; no row raises the
            // TLTaxCodeGet error resource instead of leaving a blank object.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxCodeGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TaxCodeID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLTaxCodeGet, this);
                    }
                }
            }
        }
        /// <summary>
        ///  Used by the DataPortal to fill-in the business object
        /// </summary>
        /// <param name="dr"></param>
        private void Fetch(NullableDataReader dr)
        {
            // Order matters: the data properties load first, the Original values are then copied
            // from them, and the checksum is computed last over FieldManager so it reflects every
            // loaded value. CheckConcurrency later compares it with a checksum computed the same
            // way on a fresh read.
            LoadProperty(TaxCodeIDProperty, dr.GetInt32("TaxCodeID"));
            LoadProperty(TaxCodeProperty, dr.GetString("TaxCode"));
            LoadProperty(TaxCodeDescProperty, dr.GetString("TaxCodeDesc"));
            LoadProperty(TaxRateProperty, dr.GetDecimal("TaxRate"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            // For concurrency
            LoadProperty(OriginalTaxCodeProperty, ReadProperty(TaxCodeProperty));
            LoadProperty(OriginalTaxCodeDescProperty, ReadProperty(TaxCodeDescProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #endregion // Data Access - Fetch

        #region Data Access - Insert
        /// <summary>
        /// Called by the server-side DataPortal to insert a new tax code
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Checks for a duplicate code or description before inserting, inside the
            // TransactionScope set up for this method. The new ID comes back in the @p_TaxCodeID
            // output parameter, and afterwards the Original values and checksum are reset so the
            // next update's concurrency check compares against this saved state.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(ReadProperty(TaxCodeProperty), ReadProperty(TaxCodeDescProperty));
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxCodeInsert"))
                {
                    SetParameters(mgr, cmd);
                    cmd.Parameters.Add(mgr.CreateOutParameter("@p_TaxCodeID", DbType.Int32));

                    // The affected-row count goes to Function.CheckRowsAffected together with the
                    // TLTaxCodeNew error resource.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLTaxCodeNew, this);

                    // Reading the output parameter must follow ExecuteNonQuery, since its value is
                    // only filled in after the procedure runs.
                    LoadProperty(TaxCodeIDProperty, (Int32)cmd.Parameters["@p_TaxCodeID"].Value);
                    LoadProperty(OriginalTaxCodeProperty, ReadProperty(TaxCodeProperty));
                    LoadProperty(OriginalTaxCodeDescProperty, ReadProperty(TaxCodeDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the four editable values shared by insert and update; the ID parameter is added
        /// separately because insert needs it as output and update as input.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCode", ReadProperty(TaxCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCodeDesc", ReadProperty(TaxCodeDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxRate", ReadProperty(TaxRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        #endregion // Data Access - Insert

        #region Data Access - Update
        /// <summary>
        /// Called by the server-side DataPortal to update a tax code.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Concurrency is checked before duplicates and before the write, so a row changed or
            // removed by someone else is rejected without running the uniqueness lookups. After a
            // successful update the Original values and checksum are refreshed from the values
            // just written.
            Logger.Info("TaxCode DataPortal_Update");
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(TaxCodeIDProperty));
                CheckUpdate(ReadProperty(TaxCodeProperty), ReadProperty(TaxCodeDescProperty));
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxCodeUpdate"))
                {
                    SetParameters(mgr, cmd);
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TaxCodeID", ReadProperty(TaxCodeIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLTaxCodeUpdate, this);
                    LoadProperty(OriginalTaxCodeProperty, ReadProperty(TaxCodeProperty));
                    LoadProperty(OriginalTaxCodeDescProperty, ReadProperty(TaxCodeDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion // Data Access - Update

        #region Data Access - Delete

        /// <summary>
        /// Called by the server-side DataPortal to delete a tax code
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the object's own ID through DataPortal_Delete.
            Logger.Info("TaxCode DataPortal_Delete");
            DataPortal_Delete(ReadProperty(TaxCodeIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Int32 criteria)
        {
            // Fails if the row changed since it was read or if the foreign key count for TaxCodeID
            // with this ID is above zero; only then does the delete procedure run.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                // Check foreign key
                if (ForeignKeyInfoList.GetForeignKeyCount("TaxCodeID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxCodeDelete"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TaxCodeID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLTaxCodeDelete, this);
                }
            }
        }

        #endregion // Data Access - Delete

        #region Other Data Access

        /// <summary>
        /// Looks up by tax code first; if none exists it adds the description parameter and nulls
        /// the code, so the second call searches with the description. Either hit raises
        /// EntityExist. For example inserting code A1 when A1 already exists fails on the first
        /// lookup and the second never runs.
        /// </summary>
        private void CheckInsert(String taxCode, String taxCodeDesc)
        {
            Boolean entityExist = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxCodeGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TaxCode", taxCode));
                    entityExist = !Equals(cmd.ExecuteScalar(), null);
                    if (!entityExist)
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_TaxCodeDesc", taxCodeDesc));
                        // Clear current parameter
                        cmd.Parameters["@p_TaxCode"].Value = null;
                        entityExist = !Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
            if (entityExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Runs only the lookups for fields that changed since load or last save: no change returns
        /// at once, ParamOneOnly checks the code, ParamTwoOnly the description, and any other state
        /// checks the code and then, if free, the description as CheckInsert does. Editing only the
        /// description therefore never fails because the object's own code already exists.
        /// </summary>
        private void CheckUpdate(String taxCode, String taxCodeDesc)
        {
            Boolean entityExist = false;
            ChangeState changeState = Function.GetChangeState(ReadProperty(OriginalTaxCodeProperty), taxCode, ReadProperty(OriginalTaxCodeDescProperty), taxCodeDesc);

            if (changeState.Equals(ChangeState.NoChange))
                return;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxCodeGet"))
                {
                    if (changeState.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_TaxCode", taxCode));
                        entityExist = !Equals(cmd.ExecuteScalar(), null);
                    }
                    else if (changeState.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_TaxCodeDesc", taxCodeDesc));
                        entityExist = !Equals(cmd.ExecuteScalar(), null);
                    }
                    else
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_TaxCode", taxCode));
                        entityExist = !Equals(cmd.ExecuteScalar(), null);
                        if (!entityExist)
                        {
                            cmd.Parameters.Add(mgr.CreateParameter("@p_TaxCodeDesc", taxCodeDesc));
                            // Clear current parameter
                            cmd.Parameters["@p_TaxCode"].Value = null;
                            entityExist = !Equals(cmd.ExecuteScalar(), null);
                        }
                    }
                }
            }

            if (entityExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Rebuilds the stored row as a TLTaxCode snapshot and compares its Crc32 with the one held
        /// since this object was loaded or last saved. A missing row raises EntityNotExist and a
        /// different checksum raises ConcurrencyException, which stops the caller's update or
        /// delete.
        /// </summary>
        private void CheckConcurrency(Int32 taxCodeID)
        {
            TLTaxCode current = null;

            // Refetch the current saved value
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxCodeGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TaxCodeID", taxCodeID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            current = new TLTaxCode(dr);
                    }
                }
            }

            // Raise an exception if it was not found
            if (Equals(current, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLTaxCode"), this);

            // For concurrency
            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLTaxCode"), this);
        }

        #endregion // Other Data Access
    }
    #endregion
}
