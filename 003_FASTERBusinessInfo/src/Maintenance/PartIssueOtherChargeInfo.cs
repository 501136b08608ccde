using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// PartIssueOtherChargeInfo (read only object).<br/>
    /// This is used as a child object not to be created to be used as main object.<br/>
    /// </summary>
    [Serializable]
    public class PartIssueOtherChargeInfo : ReadOnlyBase<PartIssueOtherChargeInfo>
    {
        #region Properties

        /// <summary>
        /// PartIssueOtherChargeInfo is one extra charge recorded against a part issue. It is either
        /// loaded from a row or built by merging two charges of the same type into
        /// quantity-weighted average costs.
        /// </summary>
        private static readonly PropertyInfo<int> PartIssueOtherChargeIDProperty = RegisterProperty<int>(c => c.PartIssueOtherChargeID);
        /// <summary>
        /// Gets the PartIssueOtherChargeID.
        /// </summary>
        /// <value>The PartIssueOtherChargeID.</value>
        public int PartIssueOtherChargeID
        {
            get { return GetProperty(PartIssueOtherChargeIDProperty); }
        }

        private static readonly PropertyInfo<int> PartIssueIDProperty = RegisterProperty<int>(c => c.PartIssueID);
        /// <summary>
        /// Gets the PartIssueID.
        /// </summary>
        /// <value>The PartIssueID.</value>
        public int PartIssueID
        {
            get { return GetProperty(PartIssueIDProperty); }
        }

        private static readonly PropertyInfo<int?> TransactionOtherChargeIDProperty = RegisterProperty<int?>(c => c.TransactionOtherChargeID);
        /// <summary>
        /// Gets the TransactionOtherChargeID.
        /// </summary>
        /// <value>The TransactionOtherChargeID.</value>
        public int? TransactionOtherChargeID
        {
            get { return GetProperty(TransactionOtherChargeIDProperty); }
        }

        private static readonly PropertyInfo<int> OtherChargeTypeIDProperty = RegisterProperty<int>(c => c.OtherChargeTypeID);
        /// <summary>
        /// Gets the OtherChargeTypeID.
        /// </summary>
        /// <value>The OtherChargeTypeID.</value>
        public int OtherChargeTypeID
        {
            get { return GetProperty(OtherChargeTypeIDProperty); }
        }

        private static readonly PropertyInfo<bool> IsCoreDepositProperty = RegisterProperty<bool>(c => c.IsCoreDeposit);
        /// <summary>
        /// Gets the IsCoreDeposit.
        /// </summary>
        /// <value>The IsCoreDeposit.</value>
        public bool IsCoreDeposit
        {
            get { return GetProperty(IsCoreDepositProperty); }
        }

        private static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(c => c.UnitCost);
        /// <summary>
        /// Gets the UnitCost.
        /// </summary>
        /// <value>The UnitCost.</value>
        public decimal UnitCost
        {
            get { return GetProperty(UnitCostProperty); }
        }

        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        /// <summary>
        /// Gets the TaxCost.
        /// </summary>
        /// <value>The TaxCost.</value>
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
        }

        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(c => c.Qty);
        /// <summary>
        /// Gets the Qty.
        /// </summary>
        /// <value>The Qty.</value>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Gets the CreatedDate.
        /// </summary>
        /// <value>The CreatedDate.</value>
        public DateTime CreatedDate
        {
            // The stored value is converted to local time on every read. The raw value from the
            // reader is kept unchanged in the property.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        /// <summary>
        /// Gets the CreatedUserID.
        /// </summary>
        /// <value>The CreatedUserID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        /// <summary>
        /// Gets the ModifiedDate.
        /// </summary>
        /// <value>The ModifiedDate.</value>
        public DateTime ModifiedDate
        {
            // Like CreatedDate, this is converted to local time when read, not when loaded.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        /// <summary>
        /// Gets the ModifiedUserID.
        /// </summary>
        /// <value>The ModifiedUserID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        private PartIssueOtherChargeInfo()
        { /* Prevent direct creation */ }

        /// <summary>
        /// Used by the list fetches. The reader must already be on a row that has every column read
        /// in Fetch.
        /// </summary>
        internal PartIssueOtherChargeInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Merge constructor. The first argument is the newly read charge and the second is the
        /// charge already in the list. Identity fields come from the second and quantity is the sum of both. Created
        /// and modified fields are never set and keep their defaults.
        /// </summary>
        internal PartIssueOtherChargeInfo(PartIssueOtherChargeInfo newPartIssueOtherChargeInfo
                                          , PartIssueOtherChargeInfo partIssueOtherChargeInfo)
        {
            CalculateAverage(newPartIssueOtherChargeInfo, partIssueOtherChargeInfo);

        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Checks if the current user can get this object
        /// </summary>
        /// <returns>true if user has permission, otherwise false</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PartIssueOtherChargeInfo"/> object from the database.
        /// </summary>
        /// <param name="PartIssueOtherChargeID">The Part Issue Other Charge ID.</param>
        /// <returns>A reference to the fetched <see cref="PartIssueOtherChargeInfo"/> object.</returns>
        public static PartIssueOtherChargeInfo GetInfo(int PartIssueOtherChargeID)
        {
            if (!CanGetObject())
            {
                string ex = string.Format(ExceptionResources.ObjectViewNotAllowed, "PartIssueOtherChargeInfo");
                throw new System.Security.SecurityException(ex);
            }

            // This is a single-object fetch by charge ID. It calls the same procedure the list
            // uses, but with a different parameter.
            return DataPortal.Fetch<PartIssueOtherChargeInfo>(PartIssueOtherChargeID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="PartIssueOtherChargeInfo"/> object from the database.
        /// </summary>
        private void DataPortal_Fetch(int partIssueOtherChargeID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartIssueOtherChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueOtherChargeID", partIssueOtherChargeID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. If there is no row at all, it throws instead
                        // of returning an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartIssueOtherChargeInfoGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Loads a <see cref="PartIssueOtherChargeInfo"/> object from the database.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartIssueOtherChargeIDProperty, rdr.GetInt32("PartIssueOtherChargeID"));
            LoadProperty(PartIssueIDProperty, rdr.GetInt32("PartIssueID"));
            // This is the only nullable column. The reader returns null for a database null
            // instead of throwing.
            LoadProperty(TransactionOtherChargeIDProperty, rdr.GetNullableInt32("TransactionOtherChargeID"));
            LoadProperty(OtherChargeTypeIDProperty, rdr.GetInt32("OtherChargeTypeID"));
            LoadProperty(IsCoreDepositProperty, rdr.GetBoolean("IsCoreDeposit"));
            LoadProperty(UnitCostProperty, rdr.GetDecimal("UnitCost"));
            LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
            LoadProperty(QtyProperty, rdr.GetDecimal("Qty"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));

        }

        /// <summary>
        /// Averages the unit and tax cost of two charges, weighted by their quantities. For
        /// example, unit cost 10 with quantity 2 and unit cost 16 with quantity 4 gives (20 + 64) /
        /// 6 = 14. If the two quantities sum to zero, the decimal division throws
        /// DivideByZeroException.
        /// </summary>
        private void CalculateAverage(PartIssueOtherChargeInfo newPartIssueOtherChargeInfo
                                      , PartIssueOtherChargeInfo partIssueOtherChargeInfo)
        {
            decimal unitCost = default(decimal);
            decimal taxCost = default(decimal);
            unitCost = ((newPartIssueOtherChargeInfo.UnitCost * newPartIssueOtherChargeInfo.Qty) + (partIssueOtherChargeInfo.UnitCost * partIssueOtherChargeInfo.Qty)) / (newPartIssueOtherChargeInfo.Qty + partIssueOtherChargeInfo.Qty);
            // Tax cost is weighted the same way as unit cost. Operator precedence already groups
            // each cost with its quantity.
            taxCost = (newPartIssueOtherChargeInfo.TaxCost * newPartIssueOtherChargeInfo.Qty + partIssueOtherChargeInfo.TaxCost * partIssueOtherChargeInfo.Qty) / (newPartIssueOtherChargeInfo.Qty + partIssueOtherChargeInfo.Qty);

            // Everything except the two averaged costs and the summed quantity is taken from the existing list entry, not
            // from the newly read row.
            LoadProperty(PartIssueOtherChargeIDProperty, partIssueOtherChargeInfo.PartIssueOtherChargeID);
            LoadProperty(PartIssueIDProperty, partIssueOtherChargeInfo.PartIssueID);
            LoadProperty(TransactionOtherChargeIDProperty, partIssueOtherChargeInfo.TransactionOtherChargeID);
            LoadProperty(OtherChargeTypeIDProperty, partIssueOtherChargeInfo.OtherChargeTypeID);
            LoadProperty(IsCoreDepositProperty, partIssueOtherChargeInfo.IsCoreDeposit);
            LoadProperty(UnitCostProperty, unitCost);
            LoadProperty(TaxCostProperty, taxCost);
            // The quantity is the sum of both entries' quantities.
            LoadProperty(QtyProperty, newPartIssueOtherChargeInfo.Qty + partIssueOtherChargeInfo.Qty);
        }

        #endregion
    }
}
