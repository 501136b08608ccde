/*
 * Represents a warranty to be created for an asset from a template, as an editable child or root
 * CSLA object that owns a list of warranty cycles. The factories create it through the data
 * portal, and both create paths load an empty cycle list. The reader constructor loads the IDs and
 * the cycles of a stored warranty, then marks the object old. Insert writes a new warranty through
 * a stored procedure, takes the generated ID from an output parameter, and then inserts the cycle
 * list with that ID and the caller's meter list. The business rules limit the type and category
 * IDs, the cost, the deductible and the reference number length.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using System.Security;
using Csla.Security;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;
using System.IO;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetWarrantyFromTemplate : BusinessBase<AssetWarrantyFromTemplate>
    {
        #region Business Properties & Methods

        //declare members
        private static readonly PropertyInfo<int> AssetWarrantyIDProperty =
                RegisterProperty<int>(c => c.AssetWarrantyID);
        /// <summary>
        /// This property has no setter. Its value is loaded only by Fetch from the reader, or by
        /// Insert from the stored procedure's output parameter. It stays 0 on a newly created
        /// object until Insert runs.
        /// </summary>
        public int AssetWarrantyID
        {
            get { return GetProperty(AssetWarrantyIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty =
                RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
            set
            {
                SetProperty(AssetIDProperty, value);
            }
        }

        private static readonly PropertyInfo<int> AssetWarrantyTypeIDProperty =
                RegisterProperty<int>(c => c.AssetWarrantyTypeID);
        public int AssetWarrantyTypeID
        {
            get { return GetProperty(AssetWarrantyTypeIDProperty); }
            set { SetProperty(AssetWarrantyTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<int> AssetWarrantyCategoryIDProperty =
                RegisterProperty<int>(c => c.AssetWarrantyCategoryID);
        public int AssetWarrantyCategoryID
        {
            get { return GetProperty(AssetWarrantyCategoryIDProperty); }
            set { SetProperty(AssetWarrantyCategoryIDProperty, value); }
        }

        private static readonly PropertyInfo<decimal> AssetWarrantyCostProperty =
                RegisterProperty<decimal>(c => c.AssetWarrantyCost);
        public decimal AssetWarrantyCost
        {
            get { return GetProperty(AssetWarrantyCostProperty); }
            set { SetProperty(AssetWarrantyCostProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetWarrantyDescProperty =
                RegisterProperty<string>(c => c.AssetWarrantyDesc);
        public string AssetWarrantyDesc
        {
            get { return GetProperty(AssetWarrantyDescProperty); }
            set { SetProperty(AssetWarrantyDescProperty, value); }
        }

        private static readonly PropertyInfo<decimal> DeductibleCostProperty =
                RegisterProperty<decimal>(c => c.DeductibleCost);
        public decimal DeductibleCost
        {
            get { return GetProperty(DeductibleCostProperty); }
            set { SetProperty(DeductibleCostProperty, value); }
        }

        private static readonly PropertyInfo<int?> AssetWarrantyVendorIDProperty =
                RegisterProperty<int?>(c => c.AssetWarrantyVendorID);
        public int? AssetWarrantyVendorID
        {
            get { return GetProperty(AssetWarrantyVendorIDProperty); }
            set { SetProperty(AssetWarrantyVendorIDProperty, value); }
        }

        private static readonly PropertyInfo<string> ReferenceNumberProperty =
                RegisterProperty<string>(c => c.ReferenceNumber);
        public string ReferenceNumber
        {
            get
            {
                return GetProperty(ReferenceNumberProperty);
            }
            set
            {
                SetProperty(ReferenceNumberProperty, value);
            }
        }

        private static readonly PropertyInfo<int?> DateCycleIDProperty =
                RegisterProperty<int?>(c => c.DateCycleID);
        public int? DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }
        }

        private static readonly PropertyInfo<int> WarrantyLengthProperty =
                RegisterProperty<int>(c => c.WarrantyLength);
        public int WarrantyLength
        {
            get { return GetProperty(WarrantyLengthProperty); }
            set
            {
                SetProperty(WarrantyLengthProperty, value);
            }
        }

        private static readonly PropertyInfo<DateTime?> WarrantyDateStartDateProperty =
                RegisterProperty<DateTime?>(p => p.WarrantyDateStartDate);
        /// <summary>
        /// The backing value is stored through Function.ToUtc and returned through
        /// Function.ToLocalTime, so the stored value and the value callers see may differ by the
        /// time zone offset.
        /// </summary>
        public DateTime? WarrantyDateStartDate
        {
            get { return Function.ToLocalTime(GetProperty(WarrantyDateStartDateProperty)); }
            set { SetProperty(WarrantyDateStartDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<int?> WarrantyPreviousProperty =
                RegisterProperty<int?>(c => c.WarrantyPrevious);
        public int? WarrantyPrevious
        {
            get
            {
                return GetProperty(WarrantyPreviousProperty);
            }
            set
            {
                SetProperty(WarrantyPreviousProperty, value);
            }
        }

        private static readonly PropertyInfo<int?> AssetMeterIDProperty =
                 RegisterProperty<int?>(c => c.AssetMeterID);
        public int? AssetMeterID
        {
            get { return GetProperty(AssetMeterIDProperty); }
            set { SetProperty(AssetMeterIDProperty, value); }
        }

        private static readonly PropertyInfo<AssetWarrantyCycleListFromTemplate> AssetWarrantyCycleListProperty =
               RegisterProperty<AssetWarrantyCycleListFromTemplate>(c => c.AssetWarrantyCycleList);
        /// <summary>
        /// This property is read-only. The cycle list is loaded by DataPortal_Create, Child_Create
        /// or Fetch, and Insert depends on it being present.
        /// </summary>
        public AssetWarrantyCycleListFromTemplate AssetWarrantyCycleList
        {
            get { return GetProperty(AssetWarrantyCycleListProperty); }
        }

        private AssetWarrantyFromTemplate() { }

        /// <summary>
        /// The order is MarkAsChild, then Fetch, then MarkOld. Marking it old after the load means
        /// the object reports itself as not new and not dirty, so
        /// AssetWarrantyListFromTemplate.Insert, which writes only new items, skips warranties
        /// loaded this way.
        /// </summary>
        internal AssetWarrantyFromTemplate(NullableDataReader dr)
        {
            this.MarkAsChild();
            this.Fetch(dr);
            this.MarkOld();
        }

        /// <summary>
        /// ReadProperty returns the ID without authorization checks. The ID is 0 for an object that
        /// has not been inserted.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetWarrantyIDProperty);
        }

        /// <summary>
        /// The type and category must be at least 1, so their default of 0 breaks the rule until
        /// they are set. The cost must lie from 0 to 999999.99, so 999999.99 passes and 1000000
        /// fails. The reference number may hold at most 20 characters, so 21 characters breaks the
        /// rule.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            //WarrantyType can't be 0
            BusinessRules.AddRule(new MinValue<int>(AssetWarrantyTypeIDProperty, 1));

            //WarrantyCategory can't be 0
            BusinessRules.AddRule(new MinValue<int>(AssetWarrantyCategoryIDProperty, 1));

            //Cost cant be less than 0
            BusinessRules.AddRule(new MinValue<decimal>(AssetWarrantyCostProperty, 0));
            //Cost cant be more than 999999.99
            BusinessRules.AddRule(new MaxValue<decimal>(AssetWarrantyCostProperty, 999999.99M));

            //Deductible cant be negative
            BusinessRules.AddRule(new MinValue<decimal>(DeductibleCostProperty, 0));
            // The deductible has a lower ceiling than the cost: 99999.99 passes and 100000 fails.
            BusinessRules.AddRule(new MaxValue<decimal>(DeductibleCostProperty, 99999.99M));
            //ReferenceNumber cant longer than 20 chars long
            BusinessRules.AddRule(new MaxLength(ReferenceNumberProperty, 20));
        }

        #endregion //Business Properties & Methods

        #region Factory Methods

        /// <summary>
        /// Determines if the caller can add a new Warranty entry
        /// </summary>
        /// <returns></returns>
        public static bool CanAddObject()
        {
            // This returns true for every caller, so the checks in NewAssetWarranty and
            // NewChildAssetWarranty never stop creation.
            return true;
        }
        /// <summary>
        ///  Determines if the caller can view Warranty save info
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Determines if the caller can delete Warranty entry
        /// </summary>
        /// <returns></returns>
        public static bool CanDeleteObject()
        {
            return true;
        }
        /// <summary>
        /// Determines if the caller can edit Warranty entries
        /// </summary>
        /// <returns></returns>
        public static bool CanEditObject()
        {
            return true;
        }
        /// <summary>
        /// DataPortal.Create creates a root object and ends up in DataPortal_Create.
        /// </summary>
        public static AssetWarrantyFromTemplate NewAssetWarranty()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetWarrantyFromTemplate"));
            return DataPortal.Create<AssetWarrantyFromTemplate>();
        }
        /// <summary>
        /// DataPortal.CreateChild creates a child object and ends up in Child_Create.
        /// AssetWarrantyListFromTemplate.AddWarranty uses this path.
        /// </summary>
        public static AssetWarrantyFromTemplate NewChildAssetWarranty()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetWarrantyFromTemplate"));
            return DataPortal.CreateChild<AssetWarrantyFromTemplate>();
        }

        #endregion //Factory Methods

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the client. The method attaches an empty cycle list before
        /// running CheckObjectRules, so the rule check sees a complete object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(AssetWarrantyCycleListProperty, AssetWarrantyCycleListFromTemplate.NewAssetWarrantyList());
            CheckObjectRules();
        }

        /// <summary>
        /// This mirrors DataPortal_Create for the child path. Without the empty cycle list, Insert
        /// would call Insert on a null list.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            LoadProperty(AssetWarrantyCycleListProperty, AssetWarrantyCycleListFromTemplate.NewAssetWarrantyList());
            CheckObjectRules();
        }

        /// <summary>
        /// LoadProperty sets values without rule checks or change notification. Only the ID, asset,
        /// type and category columns are read here.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetWarrantyIDProperty, rdr.GetInt32("AssetWarrantyID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetWarrantyTypeIDProperty, rdr.GetInt32("AssetWarrantyTypeID"));
            LoadProperty(AssetWarrantyCategoryIDProperty, rdr.GetInt32("AssetWarrantyCategoryID"));
            // The reader constructor runs no create method, so the cycle list is still null at
            // this point and is created here before use.
            if (ReadProperty(AssetWarrantyCycleListProperty) == null)
                LoadProperty(AssetWarrantyCycleListProperty, AssetWarrantyCycleListFromTemplate.NewAssetWarrantyList());
            // The warranty ID must already be loaded, because the cycle list is fetched by that
            // ID.
            ReadProperty(AssetWarrantyCycleListProperty).Fetch(ReadProperty(AssetWarrantyIDProperty));
        }

        /// <summary>
        /// The assetID argument is sent to the procedure instead of the AssetID property. The meter
        /// list is passed on to the cycle list.
        /// </summary>
        internal void Insert(int assetID, AssetMeterListFromTemplate meterList)
        {
            // The connection manager and the command are disposed when their using blocks end, so
            // the cycle insert runs inside the same connection scope as the warranty insert.
            using (ZennotiaConnectionManager pm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = pm.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyInsert"))
                {
                    // Setup Parameters & Execute
                    cmd.Parameters.Add(pm.CreateOutParameter("@p_AssetWarrantyID", DbType.Int32));
                    cmd.Parameters.Add(pm.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(pm.CreateParameter("@p_AssetWarrantyTypeID", ReadProperty(AssetWarrantyTypeIDProperty)));
                    cmd.Parameters.Add(pm.CreateParameter("@p_AssetWarrantyCategoryID", ReadProperty(AssetWarrantyCategoryIDProperty)));
                    cmd.Parameters.Add(pm.CreateParameter("@p_AssetWarrantyCost", ReadProperty(AssetWarrantyCostProperty)));
                    cmd.Parameters.Add(pm.CreateParameter("@p_AssetWarrantyDesc", ReadProperty(AssetWarrantyDescProperty)));
                    cmd.Parameters.Add(pm.CreateParameter("@p_DeductibleCost", ReadProperty(DeductibleCostProperty)));
                    cmd.Parameters.Add(pm.CreateParameter("@p_AssetWarrantyVendorID", ReadProperty(AssetWarrantyVendorIDProperty)));
                    cmd.Parameters.Add(pm.CreateParameter("@p_ReferenceNumber", ReadProperty(ReferenceNumberProperty)));
                    // The current user's identity name is passed as context information to the
                    // stored procedure.
                    cmd.Parameters.Add(pm.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    // Function.CheckRowsAffected receives the affected-row count, the
                    // AssetWarrantyNew resource and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetWarrantyNew, this);

                    // The output parameter is read only after execution, when it holds the new
                    // warranty ID.
                    LoadProperty(AssetWarrantyIDProperty, (int)cmd.Parameters["@p_AssetWarrantyID"].Value);
                    // The cycles are inserted after the warranty row exists, under its new ID.
                    ReadProperty(AssetWarrantyCycleListProperty).Insert(ReadProperty(AssetWarrantyIDProperty), meterList);
                }
            }
        }

        #endregion //Data Access
    }
}
