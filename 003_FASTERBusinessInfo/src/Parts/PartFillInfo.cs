/*
 * Loads a read-only snapshot of one part-fill record from the Maint.PartFillGet stored procedure,
 * looked up either by fill ID or by a part request and part pair, once the caller passes the
 * PartGet permission check. The static GetInfo methods go through the CSLA data portal, which
 * picks the DataPortal_Fetch overload whose parameter type matches the criteria object passed in.
 * Both overloads, and the internal constructor used when building a list, end in Fetch, which
 * copies the columns of the current row into the registered properties. Three private command
 * objects answer scalar questions: whether a fill exists, the latest fill time for a request, and
 * the total fill quantity for a request.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Parts
{
    /// <summary>
    /// Read-only business object: every property has only a getter, and values are set only through
    /// LoadProperty in Fetch.
    /// </summary>
    [Serializable]
    public class PartFillInfo : ReadOnlyBase<PartFillInfo>
    {
        /// <summary>
        /// Wraps the request and part IDs so the data portal can tell this lookup apart from the
        /// int fill-ID lookup; it is marked Serializable because CSLA criteria may be carried
        /// across the data portal.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _partRequestID;
            public int PartRequestID
            { get { return _partRequestID; } }
            private readonly int _partID;
            public int PartID
            { get { return _partID; } }

            public Criteria(int partRequestID, int partID)
            {
                _partRequestID = partRequestID;
                _partID = partID;
            }
        }

        #region Properties

        /// <summary>
        /// Each property follows the same pattern: a static PropertyInfo registered once per type,
        /// read through GetProperty, with no setter and no rules.
        /// </summary>
        private static readonly PropertyInfo<int> PartFillIDProperty =
            RegisterProperty<int>(c => c.PartFillID);
        public int PartFillID
        {
            get { return GetProperty(PartFillIDProperty); }
        }

        private static readonly PropertyInfo<int> PartRequestIDProperty =
            RegisterProperty<int>(c => c.PartRequestID);
        public int PartRequestID
        {
            get { return GetProperty(PartRequestIDProperty); }
        }

        private static readonly PropertyInfo<int> PartIDProperty =
           RegisterProperty<int>(c => c.PartID);
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        private static readonly PropertyInfo<string> StoreroomProperty =
            RegisterProperty<string>(c => c.Storeroom);
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        private static readonly PropertyInfo<Decimal> FillQtyProperty =
            RegisterProperty<Decimal>(c => c.FillQty);
        public Decimal FillQty
        {
            get { return GetProperty(FillQtyProperty); }
        }

        private static readonly PropertyInfo<Decimal> IssuedQtyProperty =
            RegisterProperty<Decimal>(c => c.IssuedQty);
        public Decimal IssuedQty
        {
            get { return GetProperty(IssuedQtyProperty); }
        }

        private static readonly PropertyInfo<int> FillPartStatusIDProperty =
            RegisterProperty<int>(c => c.FillPartStatusID);
        public int FillPartStatusID
        {
            get { return GetProperty(FillPartStatusIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            // The stored value stays as loaded from the reader, and Function.ToLocalTime is
            // applied on every read, so repeated reads do not convert it twice.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        #endregion

        #region Factory Method

        /// <summary>
        /// Private so that callers go through the factory methods, while the data portal can still
        /// create the instance before it calls DataPortal_Fetch.
        /// </summary>
        private PartFillInfo() { }

        /* this is only called by ReadOnlyListBase, so it is internal... */
        internal PartFillInfo(NullableDataReader dr)
        {
            // The reader must already be positioned on a row; the caller's loop advances it, so
            // this only copies the current row.
            Fetch(dr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Both GetInfo methods check this first and throw SecurityException when it is false.
        /// </summary>
        public static bool CanGetObject()
        {
            return PartPermission.Check(FASTER.Application.Security.MaintenancePerm.PartGet);
        }

        public static PartFillInfo GetInfo(int partFillID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartFillInfo"));
            // The int argument sends the data portal to DataPortal_Fetch(int), which fills the
            // object by PartFillID.
            return DataPortal.Fetch<PartFillInfo>(partFillID);
        }

        public static PartFillInfo GetInfo(Int32 partRequestID, Int32 partID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartFillInfo"));
            // Passing a Criteria instance selects the DataPortal_Fetch(Criteria) overload instead
            // of the int one.
            return DataPortal.Fetch<PartFillInfo>(new Criteria(partRequestID, partID));
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartFillGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartFillID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; any further rows are ignored, and an empty
                        // result raises DataPortalException rather than returning an object with
                        // default values.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.PartFillInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartFillGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", criteria.PartRequestID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria.PartID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.PartFillInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Reads every column by name, so the result set must supply all eleven columns under
        /// exactly these names, or the read for the missing one fails.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartFillIDProperty, dr.GetInt32("PartFillID"));
            LoadProperty(PartRequestIDProperty, dr.GetInt32("PartRequestID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(StoreroomProperty, dr.GetString("Storeroom"));
            LoadProperty(FillQtyProperty, dr.GetDecimal("FillQty"));
            LoadProperty(IssuedQtyProperty, dr.GetDecimal("IssuedQty"));
            LoadProperty(FillPartStatusIDProperty, dr.GetInt32("FillPartStatusID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
        }

        /// <summary>
        /// Checks for a fill without loading it, and runs no permission check of its own.
        /// </summary>
        [Serializable]
        private class IsPartFillExistCommand : CommandBase<IsPartFillExistCommand>
        {
            private readonly int _partRequestID;
            private readonly int _partID;
            private bool _isPartFillExist;
            public bool IsPartFillExist
            {
                get { return _isPartFillExist; }
            }

            public IsPartFillExistCommand(int partRequestID, int partID)
            {
                _partRequestID = partRequestID;
                _partID = partID;

                _isPartFillExist = false;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartFillGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", _partRequestID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", _partID));
                        // ExecuteScalar returns null when the procedure gives back no rows, so any
                        // returned row counts as existing, even one whose first column is DBNull.
                        _isPartFillExist = cmd.ExecuteScalar() != null;
                    }
                }
            }
        }

        public static bool IsPartFillExist(int partRequestID, int partID)
        {
            return DataPortal.Execute(new IsPartFillExistCommand(partRequestID, partID)).IsPartFillExist;
        }

        /// <summary>
        /// Holds the raw value from the database and converts it only when ModifiedDate is read.
        /// </summary>
        [Serializable]
        private class GetLatestPartFillDateTimeCommand : CommandBase<GetLatestPartFillDateTimeCommand>
        {
            private readonly int _partRequestID;
            private DateTime? _modifiedDate;
            public DateTime? ModifiedDate
            {
                get { return Function.ToLocalTime(_modifiedDate); }
            }

            public GetLatestPartFillDateTimeCommand(int partRequestID)
            {
                _partRequestID = partRequestID;
            }
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartLatestFillDateTimeGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", _partRequestID));
                        var res = cmd.ExecuteScalar();
                        // A DBNull result gives an empty ToString, so both "no row" and a NULL
                        // value leave _modifiedDate null; the cast then needs the column to be a
                        // DateTime.
                        if (res != null && !string.IsNullOrEmpty(res.ToString()))
                        {
                            _modifiedDate = (DateTime)res;
                        }
                    }
                }
            }
        }

        public static DateTime? GetLatestPartFillDateTime(int documentID)
        {
            return DataPortal.Execute(new GetLatestPartFillDateTimeCommand(documentID)).ModifiedDate;
        }

        /// <summary>
        /// Returns zero when the procedure yields no row, because _fillQty keeps its default.
        /// </summary>
        [Serializable]
        private class GetTotalFillQtyCommand : CommandBase<GetTotalFillQtyCommand>
        {
            private readonly int _partRequestID;
            private decimal _fillQty;
            public decimal FillQty
            {
                get { return _fillQty; }
            }

            public GetTotalFillQtyCommand(int partRequestID)
            {
                _partRequestID = partRequestID;
            }
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TotalFillQtyGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", _partRequestID));
                        var res = cmd.ExecuteScalar();
                        if (res != null)
                        {
                            // Convert.ToDecimal accepts any numeric column type the procedure
                            // returns, for example an int 5 becomes 5m.
                            _fillQty = Convert.ToDecimal(res);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike GetInfo, this method and the other two command wrappers call the data portal
        /// without checking CanGetObject.
        /// </summary>
        public static decimal GetTotalFillQty(int partRequestID)
        {
            return DataPortal.Execute(new GetTotalFillQtyCommand(partRequestID)).FillQty;
        }
        #endregion
    }
}
