/*
 * Represents the disposal record of an incoming asset as a CSLA business object. It holds editable
 * disposal values and read-only display fields, and its rules set length limits and upper bounds.
 * NewAssetDispose creates an instance and runs the rules locally. Insert, given the asset's ID,
 * writes the settable disposal values through the faster.AssetDisposeInsert stored procedure in
 * one call. The two date properties store UTC and convert at the property boundary, so UTC is what
 * the database receives.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Principal;
using System.Security.Permissions;

using FASTER.Application.Common;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Security;


namespace FASTER.Business.Asset
{
    [Serializable]
    public class IncomingAssetDispose : BusinessBase<IncomingAssetDispose>
    {

        #region Business Properties and Methods

        //declare members
        private static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(typeof(IncomingAssetDispose), new PropertyInfo<Int32>("AssetID", "Asset ID"));
        /// <summary>
        /// DisposeCost and SaleProceeds are non-nullable decimals, so an unset amount is 0 and
        /// reaches the stored procedure as 0 rather than null.
        /// </summary>
        private static readonly PropertyInfo<Decimal> DisposeCostProperty = RegisterProperty<Decimal>(typeof(IncomingAssetDispose), new PropertyInfo<Decimal>("DisposeCost", "Dispose Cost"));
        /// <summary>
        /// DisposeDate and OutServiceDate hold UTC values. Their public properties convert on get
        /// and set, while Insert reads these backing values directly.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> DisposeDateProperty = RegisterProperty<DateTime?>(typeof(IncomingAssetDispose), new PropertyInfo<DateTime?>("DisposeDate", "Dispose Date"));
        private static readonly PropertyInfo<String> DisposePurchaseOrderProperty = RegisterProperty<String>(typeof(IncomingAssetDispose), new PropertyInfo<String>("DisposePurchaseOrder", "Dispose Purchase Order"));
        private static readonly PropertyInfo<String> DisposeStatusProperty = RegisterProperty<String>(typeof(IncomingAssetDispose), new PropertyInfo<String>("DisposeStatus", "Dispose Status"));
        /// <summary>
        /// DisposeVendorID and ReplaceByAssetID are nullable, so a missing vendor or replacement
        /// asset is passed to the procedure as null.
        /// </summary>
        private static readonly PropertyInfo<Int32?> DisposeVendorIDProperty = RegisterProperty<Int32?>(typeof(IncomingAssetDispose), new PropertyInfo<Int32?>("DisposeVendorID", "Dispose Vendor ID"));
        private static readonly PropertyInfo<DateTime?> OutServiceDateProperty = RegisterProperty<DateTime?>(typeof(IncomingAssetDispose), new PropertyInfo<DateTime?>("OutServiceDate", "Out Service Date"));
        private static readonly PropertyInfo<Decimal> SaleProceedsProperty = RegisterProperty<Decimal>(typeof(IncomingAssetDispose), new PropertyInfo<Decimal>("SaleProceeds", "Sale Proceeds"));
        private static readonly PropertyInfo<Int32?> ReplaceByAssetIDProperty = RegisterProperty<Int32?>(typeof(IncomingAssetDispose), new PropertyInfo<Int32?>("ReplaceByAssetID", "Replace By Asset ID"));
        /// <summary>
        /// AssetNumber and AssetOrganization are settable, and the three after them have getters
        /// only. Insert sends none of these five.
        /// </summary>
        private static readonly PropertyInfo<String> AssetNumberProperty = RegisterProperty<String>(typeof(IncomingAssetDispose), new PropertyInfo<String>("AssetNumber", "Asset Number"));
        private static readonly PropertyInfo<String> AssetOrganizationProperty = RegisterProperty<String>(typeof(IncomingAssetDispose), new PropertyInfo<String>("AssetOrganization", "Asset Organization"));
        private static readonly PropertyInfo<String> AssetNumberExProperty = RegisterProperty<String>(typeof(IncomingAssetDispose), new PropertyInfo<String>("AssetNumberEx", "Asset Number Extended"));
        private static readonly PropertyInfo<String> VendorNameProperty = RegisterProperty<String>(typeof(IncomingAssetDispose), new PropertyInfo<String>("VendorName", "Vendor Name"));
        private static readonly PropertyInfo<String> DisposeStatusDescProperty = RegisterProperty<String>(typeof(IncomingAssetDispose), new PropertyInfo<String>("DisposeStatusDesc", "Dispose Status Description"));


        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public Decimal DisposeCost
        {
            get { return GetProperty(DisposeCostProperty); }
            set { SetProperty(DisposeCostProperty, value); }
        }

        public DateTime? DisposeDate
        {
            // Each read converts the stored UTC value to local time, so a date set in local time
            // reads back in local time.
            get { return Function.ToLocalTime(GetProperty(DisposeDateProperty)); }
            // The value is converted to UTC before SetProperty, so rules and change tracking see
            // the UTC value.
            set { SetProperty(DisposeDateProperty, Function.ToUtc(value)); }
        }

        public String DisposePurchaseOrder
        {
            get { return GetProperty(DisposePurchaseOrderProperty); }
            set { SetProperty(DisposePurchaseOrderProperty, value); }
        }

        public String DisposeStatus
        {
            get { return GetProperty(DisposeStatusProperty); }
            set { SetProperty(DisposeStatusProperty, value); }
        }

        public Int32? DisposeVendorID
        {
            get { return GetProperty(DisposeVendorIDProperty); }
            set { SetProperty(DisposeVendorIDProperty, value); }
        }

        public DateTime? OutServiceDate
        {
            get { return Function.ToLocalTime(GetProperty(OutServiceDateProperty)); }
            set { SetProperty(OutServiceDateProperty, Function.ToUtc(value)); }
        }

        public Decimal SaleProceeds
        {
            get { return GetProperty(SaleProceedsProperty); }
            set { SetProperty(SaleProceedsProperty, value); }
        }

        public Int32? ReplaceByAssetID
        {
            get { return GetProperty(ReplaceByAssetIDProperty); }
            set { SetProperty(ReplaceByAssetIDProperty, value); }
        }

        public String AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }

        public String AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            set { SetProperty(AssetOrganizationProperty, value); }
        }

        public String AssetNumberEx
        {
            get { return GetProperty(AssetNumberExProperty); }
        }

        public String VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        public String DisposeStatusDesc
        {
            get { return GetProperty(DisposeStatusDescProperty); }
        }

        /// <summary>
        /// Add Object-Level Business Rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Only an upper bound is set. Negative costs and the default 0 pass, 9999999.99
            // passes, and 10000000.00 breaks the rule.
            BusinessRules.AddRule(new MaxValue<Decimal>(DisposeCostProperty, 9999999.99M));
            BusinessRules.AddRule(new MaxLength(DisposePurchaseOrderProperty, 15));
            // Status may be at most one character. An empty string passes this rule and is turned
            // into null in Insert.
            BusinessRules.AddRule(new MaxLength(DisposeStatusProperty, 1));
            BusinessRules.AddRule(new MaxValue<Decimal>(SaleProceedsProperty, 9999999.99M));

        }
        #endregion


        #region Factory Methods

        private IncomingAssetDispose() { }

        /// <summary>
        /// Marks the instance both as a child of a parent object and as already persisted, so IsNew
        /// is false for it.
        /// </summary>
        internal IncomingAssetDispose(NullableDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
        }

        #endregion


        #region Framework Methods

        /// <summary>
        /// Gets the unique ID value of this object.
        /// </summary>
        /// <returns>The unique ID value.</returns>
        protected override Object GetIdValue()
        {
            // AssetID is used as the identity, so two instances for the same asset report the same
            // ID value.
            return base.ReadProperty(AssetIDProperty);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether the current principal is allowed to add objects of this type.
        /// </summary>
        /// <returns><see langword="true"/>, if the object can be added;
        /// otherwise <see langword="false"/>.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current principal is allowed to retrieve objects of this type.
        /// </summary>
        /// <returns><see langword="true"/>, if the object can be retrieved;
        /// otherwise <see langword="false"/>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current principal is allowed to delete objects of this type.
        /// </summary>
        /// <returns><see langword="true"/>, if the object can be deleted;
        /// otherwise <see langword="false"/>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current principal is allowed to change objects of this type.
        /// </summary>
        /// <returns><see langword="true"/>,  if the object can be changed;
        /// otherwise <see langword="false"/>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion


        #region Object Initialization

        /// <summary>
        /// Creates a new object by invoking the server-side DataPortal.
        /// </summary>
        /// <returns>The new object.</returns>
        public static IncomingAssetDispose NewAssetDispose()
        {
            // CanAddObject returns true, so as written the SecurityException branch is not taken.
            if (!CanAddObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetDispose"));

            // DataPortal.Create leads to DataPortal_Create below. Because that method is marked
            // RunLocal, it runs in the calling process.
            return DataPortal.Create<IncomingAssetDispose>();
        }

        /// <summary>
        /// Called when a new object is created.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs every registered rule against the default values, so the broken-rule state is
            // current from the start. The defaults are 0 amounts and null strings and dates, and
            // they break none of the rules above.
            CheckObjectRules();
        }

        #endregion

        #region Factory Methods
        internal void Insert(int incomingAssetID)
        {
            // The using blocks dispose both the connection manager and the command, including when
            // the procedure call throws.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetDisposeInsert"))
                {
                    // The asset ID comes from the argument, not from the AssetID property, so that
                    // property need not be set before Insert.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeCost", ReadProperty(DisposeCostProperty)));
                    // ReadProperty returns the stored UTC date and bypasses the local-time getter,
                    // so the procedure receives UTC.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeDate", ReadProperty(DisposeDateProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DisposePurchaseOrder", ReadProperty(DisposePurchaseOrderProperty)));
                    // A null or empty status is sent as null, so both cases are stored the same
                    // way.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatus", string.IsNullOrEmpty(ReadProperty(DisposeStatusProperty)) ? null : ReadProperty(DisposeStatusProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeVendorID", ReadProperty(DisposeVendorIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OutServiceDate", ReadProperty(OutServiceDateProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SaleProceeds", ReadProperty(SaleProceedsProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceByAssetID", ReadProperty(ReplaceByAssetIDProperty)));
                    // Passes the current user's identity name to the procedure as context.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    // The affected-row result of the execution goes to Function.CheckRowsAffected
                    // together with the AssetDisposeNew message and this object. No key is read
                    // back and MarkOld is not called here, so the object's new/old state stays as
                    // it was.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetDisposeNew, this);
                }
            }
        }
        #endregion
    }
}
