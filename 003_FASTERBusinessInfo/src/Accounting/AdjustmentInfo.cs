/*
 * Holds one accounting adjustment as a read-only CSLA object whose values are loaded from a data
 * reader row. A single adjustment is fetched through GetInfo (by adjustment ID) or
 * GetCreditAdjustmentInfo (by credit ID). Both factories check the AdjustmentGet permission and
 * then go through the DataPortal to a DataPortal_Fetch overload that runs
 * Accounting.AdjustmentGet. AdjustmentInfoList also builds instances directly through the internal
 * reader constructor, one per row. In every path, the private Fetch method maps the reader columns
 * into the registered properties.
 */
using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable()]
    public class AdjustmentInfo 
        :ReadOnlyBase<AdjustmentInfo>
    {
        #region Business Methods
        /// <summary>
        /// Each PropertyInfo is registered once per type and used as the key for GetProperty and
        /// LoadProperty. The properties expose getters only, so values change only through
        /// LoadProperty in Fetch.
        /// </summary>
        private readonly static PropertyInfo<int> AdjustmentIDProperty = RegisterProperty<int>(c => c.AdjustmentID);
        public int AdjustmentID
        {
            get { return GetProperty(AdjustmentIDProperty); }
        }
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get{ return GetProperty(OrganizationProperty); }
        }        
        private static readonly PropertyInfo<int> AccountChargeTypeIDProperty = RegisterProperty<int>(c => c.AccountChargeTypeID);
        public int AccountChargeTypeID
        {
            get { return GetProperty(AccountChargeTypeIDProperty); }
        }
        private static readonly PropertyInfo<int> AdjustmentDocumentIDProperty = RegisterProperty<int>(c => c.AdjustmentDocumentID);
        public int AdjustmentDocumentID
        {
            get { return GetProperty(AdjustmentDocumentIDProperty); }
        }
        /// <summary>
        /// DocumentID, AssetID and StatementID are nullable because Fetch reads them with
        /// GetNullableInt32, which allows the row to carry no value.
        /// </summary>
        private static readonly PropertyInfo<int?> DocumentIDProperty = RegisterProperty<int?>(c => c.DocumentID);
        public int? DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }
        private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(c => c.DepartmentID);
        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
        }
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(c => c.AssetID);
        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }
        private static readonly PropertyInfo<string> ReasonProperty = RegisterProperty<string>(c => c.Reason);
        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
        }
        /// <summary>
        /// Decimal keeps the amount exact, which floating-point types would not guarantee.
        /// </summary>
        private static readonly PropertyInfo<Decimal> AmountProperty = RegisterProperty<Decimal>(c =>c.Amount );
        public Decimal Amount
        {
            get { return GetProperty(AmountProperty); }
        }
        private static readonly PropertyInfo<bool> IsBilledProperty = RegisterProperty<bool>(c => c.IsBilled);
        public bool IsBilled
        {
            get { return GetProperty(IsBilledProperty); }
        }
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            // The stored value is converted with Function.ToLocalTime on every read; the loaded
            // value itself is never changed.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        private static readonly PropertyInfo<int?> StatementIDProperty = RegisterProperty<int?>(c => c.StatementID);
        public int? StatementID
        {
            get { return GetProperty(StatementIDProperty); }
        }

        /// <summary>
        /// AssetNumber, Organization and OrganizationDesc are read with GetNullableString, so
        /// unlike the other strings they can hold null.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }
        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(c => c.DepartmentDesc);
        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
        }
        private static readonly PropertyInfo<string> AdjustmentDocumentDescProperty = RegisterProperty<string>(c => c.AdjustmentDocumentDesc);
        public string AdjustmentDocumentDesc
        {
            get { return GetProperty(AdjustmentDocumentDescProperty); }
        }
        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(c => c.Department);
        public string Department
        {
            get { return GetProperty(DepartmentProperty); }
        }
        private static readonly PropertyInfo<string> ChargeTypeDescProperty = RegisterProperty<string>(c => c.ChargeTypeDesc);
        public string ChargeTypeDesc
        {
            get { return GetProperty(ChargeTypeDescProperty); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Private so that outside code must use the factories; the DataPortal still instantiates
        /// it for fetches.
        /// </summary>
        private AdjustmentInfo() { }
        /// <summary>
        /// Used by list classes to build one item per reader row without another trip to the
        /// database; the caller owns the reader and its position.
        /// </summary>
        internal AdjustmentInfo(NullableDataReader rdr) { Fetch(rdr); }

        #endregion
        #region Criteria

        /// <summary>
        /// DataPortal Criteria object
        /// </summary>
        [Serializable()]
        private class AdjustmentCriteria
        {
            private readonly int _adjustmentID;
            private readonly int _creditID;
            public int AdjustmentID
            { get { return _adjustmentID; } }
            public int CreditID
            { get { return _creditID; } }
            public AdjustmentCriteria(int adjustmentID, int creditID)
            {
                _adjustmentID = adjustmentID;
                _creditID = creditID;
            }
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Guarded by the AdjustmentGet accounting permission, as is the list.
        /// </summary>
        public static bool CanGetObject()
        {
            return AccountingPermission.Check(AccountingPerm.AdjustmentGet);
        }


        /// <summary>
        /// An int criteria routes to DataPortal_Fetch(int), which throws if no row comes back.
        /// </summary>
        public static AdjustmentInfo GetInfo(int adjustmentID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AdjustmentInfo"));
            return DataPortal.Fetch<AdjustmentInfo>(adjustmentID);
        }

        public static AdjustmentInfo GetCreditAdjustmentInfo(int creditID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AdjustmentInfo"));
            // AdjustmentID is fixed at 0, so only @p_CreditID is sent. For example, creditID 42
            // becomes (0, 42) and produces a single parameter @p_CreditID = 42. If creditID is 0
            // as well, no parameters are added at all.
            return DataPortal.Fetch<AdjustmentInfo>(new AdjustmentCriteria(0, creditID));
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.AdjustmentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_AdjustmentID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new Csla.DataPortalException(ExceptionResources.AdjustmentInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(AdjustmentCriteria adjustmentCriteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.AdjustmentGet"))
                {
                    // Each parameter is added only when its value is non-zero, so the procedure
                    // receives only the keys that were supplied.
                    if(adjustmentCriteria.CreditID!=0)
                        cmd.Parameters.Add(cm.CreateParameter("@p_CreditID", adjustmentCriteria.CreditID));

                    if(adjustmentCriteria.AdjustmentID!=0)
                        cmd.Parameters.Add(cm.CreateParameter("@p_AdjustmentID", adjustmentCriteria.AdjustmentID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Unlike the int overload, an empty result does not throw: the object is
                        // returned with its properties left at their default values.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Column names must match what both stored procedures return, since the same mapping
        /// serves AdjustmentGet and AdjustmentSearchGet rows. The non-nullable getters (GetInt32,
        /// GetString and the others) are used for columns the object expects always to have a
        /// value.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AdjustmentIDProperty, rdr.GetInt32("AdjustmentID"));            
            LoadProperty(OrganizationProperty, rdr.GetNullableString("Organization"));
            LoadProperty(AccountChargeTypeIDProperty, rdr.GetInt32("AccountChargeTypeID"));
            LoadProperty(AdjustmentDocumentIDProperty, rdr.GetInt32("AdjustmentDocumentID"));
            LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
            LoadProperty(DocumentIDProperty, rdr.GetNullableInt32("DocumentID"));
            LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            LoadProperty(ReasonProperty, rdr.GetString("Reason"));
            LoadProperty(AmountProperty, rdr.GetDecimal("Amount"));
            LoadProperty(IsBilledProperty, rdr.GetBoolean("IsBilled"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(StatementIDProperty, rdr.GetNullableInt32("StatementID"));
            LoadProperty(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            LoadProperty(DepartmentDescProperty, rdr.GetString("DepartmentDesc"));
            LoadProperty(AdjustmentDocumentDescProperty, rdr.GetString("AdjustmentDocumentDesc"));
            LoadProperty(DepartmentProperty, rdr.GetString("Department"));
            LoadProperty(ChargeTypeDescProperty, rdr.GetString("ChargeTypeDesc"));
            LoadProperty(OrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));
        }
        #endregion
    }
}
