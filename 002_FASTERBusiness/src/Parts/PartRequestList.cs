/*
 * Keeps a list of part requests that is loaded through the CSLA data portal and saved as a child
 * of a larger save. Both loads call the stored procedure Maint.PartRequestGet, once with a part ID
 * and once with a repair ID. The data portal picks the fetch overload by the type of the criteria
 * passed in, so each factory method reaches exactly one of them. Updating runs inside a
 * transaction scope and hands the deadlock-retry flag on to the child update. A separate immutable
 * holder carries the old and new per-unit price, tax and shipping values, together with the
 * quantity, reason and comments of a price adjustment.
 */
using Csla;
using Csla.Data;
using System;
using System.Collections.Generic;
using System.Data;
using FASTER.Application.Common;
using TransactionalAttribute = Csla.TransactionalAttribute;
using TransactionalTypes = Csla.TransactionalTypes;

namespace FASTER.Business.Parts
{
    [Serializable()]
    public class PartRequestList : BusinessListBase<PartRequestList, PartRequest> //base class //child type
    {
        /// <summary>
        /// Defaults to true and is read only when the list updates, where it is passed on to
        /// Child_Update.
        /// </summary>
        public bool EnableDeadlockRetry { get; set; } = true;

        #region Constructors

        /// <summary>
        /// Being private, this constructor makes callers go through the static factories below,
        /// while the data portal can still create instances itself.
        /// </summary>
        private PartRequestList()
        { /* Require use of factory methods */ }
        #endregion

        #region Factory Methods
        public static PartRequestList GetPartRequestList(int partID)
        {
            return DataPortal.Fetch<PartRequestList>(partID);
        }
        public static PartRequestList NewPartRequestList()
        {
            return DataPortal.Create<PartRequestList>();
        }
        public static PartRequestList GetPartRequestListByRepairID(int repairID)
        {
            return DataPortal.Fetch<PartRequestList>(new Criteria(repairID));
        }
        /// <summary>
        /// Used by a Child List object to update itself as part of the overall Save operation on another object (i.e. the Repair record).
        /// Never used as an explict “SAVE the Parts List” method called in the UI
        /// </summary>
        [TransactionalAttribute(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The flag travels as a parameter of the child update. Because the attribute wraps
            // this call in a TransactionScope, all child changes commit or roll back together.
            Child_Update(EnableDeadlockRetry);
        }
        #endregion

        #region Data Access
        private void DataPortal_Fetch(int criteria)
        {
            // Turning events off keeps each Add from raising a ListChanged notification while rows
            // stream in. They are switched back on once the reader is finished.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes one child, built with the flag false; the repair-ID
                            // load builds its children with true.
                            Add(new PartRequest(dr, false));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestGet"))
                {
                    // Same procedure as the part-ID load, but filtered by the repair parameter
                    // instead of the part one.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", criteria.RepairID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PartRequest(dr, true));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }
        #endregion

        #region Criteria
        [Serializable]
        public class Criteria : CriteriaBase<Criteria>
        {
            /// <summary>
            /// Registering the property lets CSLA carry RepairID when the criteria is serialized
            /// across the data portal.
            /// </summary>
            public static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
            public int RepairID
            {
                get { return ReadProperty(RepairIDProperty); }
                // The private setter means the value can be set only through the constructor.
                private set { LoadProperty(RepairIDProperty, value); }
            }

            public Criteria(int repairID)
            {
                RepairID = repairID;
            }
        }
        #endregion
    }

    /// <summary>
    /// used to group together values that need to be passed to "AdjustPartPrice"
    /// </summary>
    [Serializable]
    public class PartPriceAdjustmentCriteria
    {
        /// <summary>
        /// Every field is readonly and set once in the constructor, so an instance cannot change
        /// after it is built. Old and new values sit side by side so a receiver can compare them.
        /// </summary>
        private readonly int _partID;
        private readonly decimal _oldUnitPrice;
        private readonly decimal _oldUnitTaxCost;
        private readonly decimal _oldUnitShipping;
        private readonly decimal _newUnitPrice;
        private readonly decimal _newUnitTaxCost;
        private readonly decimal _newUnitShipping;
        /// <summary>
        /// This is a decimal, not an int, so fractional quantities such as 2.5 can be carried.
        /// </summary>
        private readonly decimal _qty;
        private readonly int _partPriceAdjustmentReasonID;
        private readonly string _additionalComments;
        private readonly bool _isNewPart;

        public int PartID
        {
            get { return _partID; }
        }
        public decimal OldUnitPrice
        {
            get { return _oldUnitPrice; }
        }
        public decimal OldUnitTaxCost
        {
            get { return _oldUnitTaxCost; }
        }
        public decimal OldUnitShipping
        {
            get { return _oldUnitShipping; }
        }
        public decimal NewUnitPrice
        {
            get { return _newUnitPrice; }
        }
        public decimal NewUnitTaxCost
        {
            get { return _newUnitTaxCost; }
        }
        public decimal NewUnitShipping
        {
            get { return _newUnitShipping; }
        }
        public decimal Qty
        {
            get { return _qty; }
        }
        public int PartPriceAdjustmentReasonID
        {
            get { return _partPriceAdjustmentReasonID; }
        }
        public string AdditionalComments
        {
            get { return _additionalComments; }
        }
        public bool IsNewPart
        {
            get { return _isNewPart; }
        }
        public PartPriceAdjustmentCriteria(int partID, decimal oldUnitPrice, decimal oldUnitTaxCost, decimal oldUnitShipping, decimal newUnitPrice,
            decimal newUnitTaxCost, decimal newUnitShipping, decimal qty, int partPriceAdjustmentReasonID, string additionalComments, bool isNewPart)
        {
            _partID = partID;
            _oldUnitPrice = oldUnitPrice;
            _oldUnitTaxCost = oldUnitTaxCost;
            _oldUnitShipping = oldUnitShipping;
            _newUnitPrice = newUnitPrice;
            _newUnitTaxCost = newUnitTaxCost;
            _newUnitShipping = newUnitShipping;
            _qty = qty;
            _partPriceAdjustmentReasonID = partPriceAdjustmentReasonID;
            _additionalComments = additionalComments;
            _isNewPart = isNewPart;
        }
    }
}
