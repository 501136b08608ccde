/*
 * Provides read-only "other charge" records for received line items, as single objects and as a
 * list for one line item. A single charge is filled in one of two ways. The list passes each
 * reader row to the internal constructor, or GetReceiveOtherChargeInfo fetches one row by ID
 * through the child data portal. Both paths end in the private Fetch, which copies the row's
 * columns into the registered properties and computes the charge total. The list runs the same
 * Inventory.ReceiveOtherChargeGet procedure, keyed by line item ID, and adds one item per returned
 * row.
 */
using System;
using System.Security.Principal;
using Csla;
using System.Data.SqlClient;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Common = FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable()]
    public class ReceiveOtherChargeInfo : ReadOnlyBase<ReceiveOtherChargeInfo>
    {
        public int ReceiveOtherChargeID
        {
            get { return GetProperty(ReceiveOtherChargeIDProperty); }
        }

        public int ReceiveLineItemID
        {
            get { return GetProperty(ReceiveLineItemIDProperty); }
        }

        public int OtherChargeTypeID
        {
            get { return GetProperty(OtherChargeTypeIDProperty); }
        }

        public string OtherChargeType
        {
            get { return GetProperty(OtherChargeTypeProperty); }
        }

        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
        }

        public decimal EffectiveTaxRate
        {
            get { return GetProperty(EffectiveTaxRateProperty); }
        }

        public decimal AppliedTaxRate
        {
            get { return GetProperty(AppliedTaxRateProperty); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public decimal ReceiveQty
        {
            get { return GetProperty(ReceiveQtyProperty); }
        }

        public decimal ReceiveOtherChargeTotal
        {
            get { return GetProperty(ReceiveOtherChargeTotalProperty);}
        }

        public int UnitMultiplier
        {
            get { return GetProperty(UnitMultiplierProperty); }
        }
        #region Object Authorization

        ///<summary>
        ///Adds the object authorization rules.
        ///</summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// Check if the current user passed access for the object. E.g.: Add/Edit/Delete 
        /// </summary>
        /// <returns>True</returns>
        public static bool CanAddObject()
        {
            // This check and the other Can*Object checks here return true without looking at the
            // user, so any caller gating on them proceeds.
            return true;
        }

        /// <summary>
        /// Check if the current user passed access for the object. E.g.: Add/Edit/Delete 
        /// </summary>
        /// <returns>True</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Check if the current user passed access for the object. E.g.: Add/Edit/Delete 
        /// </summary>
        /// <returns>True</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Check if the current user passed access for the object. E.g.: Add/Edit/Delete 
        /// </summary>
        /// <returns>True</returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region Factory
       /// <summary>
       /// FetchChild with an int routes to Child_Fetch(int), which loads one charge by its ID.
       /// </summary>
       internal static ReceiveOtherChargeInfo GetReceiveOtherChargeInfo(int receiveOtherChargeID)
        {
               return DataPortal.FetchChild<ReceiveOtherChargeInfo>(receiveOtherChargeID);
        }

        private ReceiveOtherChargeInfo() { /* require use of factory methods */ }
        #endregion

        #region Child Data Portal Methods
        /// <summary>
        /// The constructor reads only the reader's current row and does not advance it. The caller
        /// owns the reader and its Read loop, as the list's Fetch does.
        /// </summary>
        internal ReceiveOtherChargeInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        private void Child_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var command = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReceiveOtherChargeGet"))
            {
                command.Parameters.Add(manager.CreateParameter("@p_ReceiveOrderChargeID", criteria));

                using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                {
                    // Only the first returned row is used; any further rows are ignored.
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        // When no row matches, a DataPortalException is thrown instead of
                        // returning an empty object. The message comes from the
                        // ReceiveOtherChargeInfoGet resource.
                        throw new DataPortalException(ExceptionResources.ReceiveOtherChargeInfoGet, this);
                    }
                }
            }
        }
        #endregion  // Child Data Portal Methods

        #region Helper Functions
       /// <summary>
       /// Fetch does not load CreatedUserID and ModifiedUserID from the row, so those properties
       /// keep the int default of 0 for objects built here.
       /// </summary>
       private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ReceiveOtherChargeIDProperty, rdr.GetInt32("ReceiveOtherChargeID"));
            LoadProperty(OtherChargeTypeIDProperty, rdr.GetInt32("OtherChargeTypeID"));
            LoadProperty(OtherChargeTypeProperty, rdr.GetString("OtherChargeType"));
            LoadProperty(ReceiveLineItemIDProperty, rdr.GetInt32("ReceiveLineItemID"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(EffectiveTaxRateProperty, rdr.GetDecimal("EffectiveTaxRate"));
            LoadProperty(AppliedTaxRateProperty, rdr.GetDecimal("TaxCost")); // App Tax is actualy TaxCost in the database
            LoadProperty(ReceiveQtyProperty, rdr.GetDecimal("ReceiveQty"));
            // The total is derived after quantity, price and tax are loaded, so it depends on
            // those three lines running first. With ReceiveQty 3, UnitPrice 2.50 and a TaxCost
            // column of 0.45, the total is 3 × 2.50 + 0.45 = 7.95. The tax is added once and not
            // scaled by quantity.
            LoadProperty(ReceiveOtherChargeTotalProperty, ReadProperty(ReceiveQtyProperty) * ReadProperty(UnitPriceProperty) + ReadProperty(AppliedTaxRateProperty));
            LoadProperty(UnitMultiplierProperty, rdr.GetInt32("UnitMultiplier"));
        }
        #endregion  // Helper Functions

        #region Property Infos
        /// <summary>
        /// These static PropertyInfo fields back every GetProperty, LoadProperty and ReadProperty
        /// call in the class. Each lambda ties the field to its public property by name.
        /// </summary>
        private static readonly PropertyInfo<int> ReceiveOtherChargeIDProperty = RegisterProperty<int>(c => c.ReceiveOtherChargeID);
        private static readonly PropertyInfo<int> ReceiveLineItemIDProperty = RegisterProperty<int>(c => c.ReceiveLineItemID);
        private static readonly PropertyInfo<int> OtherChargeTypeIDProperty = RegisterProperty<int>(c => c.OtherChargeTypeID);
        private static readonly PropertyInfo<string> OtherChargeTypeProperty = RegisterProperty<string>(c => c.OtherChargeType);
        private static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(c => c.UnitPrice);
        private static readonly PropertyInfo<decimal> EffectiveTaxRateProperty = RegisterProperty<decimal>(c => c.EffectiveTaxRate);
        private static readonly PropertyInfo<decimal> AppliedTaxRateProperty = RegisterProperty<decimal>(c => c.AppliedTaxRate);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        private static readonly PropertyInfo<decimal> ReceiveQtyProperty = RegisterProperty<decimal>(c => c.ReceiveQty);
        private static readonly PropertyInfo<decimal> ReceiveOtherChargeTotalProperty = RegisterProperty<decimal>(c => c.ReceiveOtherChargeTotal);
        private static readonly PropertyInfo<int> UnitMultiplierProperty = RegisterProperty<int>(c => c.UnitMultiplier);
        #endregion  // Property Infos
    }

    [Serializable()]
    public class ReceiveOtherChargeInfoList : ReadOnlyListBase<ReceiveOtherChargeInfoList, ReceiveOtherChargeInfo>
    {
        #region Factory Methods
        /// <summary>
        /// As with the single item, the private constructor leaves the data portal as the only way
        /// to obtain a list.
        /// </summary>
        private ReceiveOtherChargeInfoList() { /* require use of factory methods */ }

        public static ReceiveOtherChargeInfoList GetReceiveOtherChargeInfoList(int receiveLineItemID)
        {
            // FetchChild routes the line item ID to Child_Fetch(int), so the result holds every
            // charge for that one line item.
            return DataPortal.FetchChild<ReceiveOtherChargeInfoList>(receiveLineItemID);
        }
        #endregion // Factory Methods

        #region Child Data Portal

        protected void Child_Fetch(int criteria)
        {
            // Notifications are turned off and the list unlocked so that Fetch can add rows; both
            // are restored once the reader is disposed.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var command = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReceiveOtherChargeGet"))
            {
                // This parameter is keyed by line item ID, whereas the single-item fetch sends a
                // charge ID to the same procedure.
                command.Parameters.Add(manager.CreateParameter("@p_ReceiveLineItemID", criteria));

                using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                {
                    // Reading is delegated to Fetch, which consumes the entire result set while
                    // the reader is still open.
                    Fetch(dr);
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion  // Data Access

        #region Helper Functions
        protected void Fetch(NullableDataReader rdr)
        {
            // Each Read moves to the next row before the item constructor reads it; the loop ends
            // when no rows remain, and a set with no rows leaves an empty list.
            while (rdr.Read())
            {
                // The new item reads the same reader's current row through its internal
                // constructor.
                var child = new ReceiveOtherChargeInfo(rdr);
                this.Add(child);
            }
        }
        #endregion // Helper Functions
        #region List Overrides
        public bool Exists(ReceiveOtherChargeInfo item)
        {
            foreach (var child in this)
            {

            }

            return false;
        }
        #endregion // List Overrides
    }
}
