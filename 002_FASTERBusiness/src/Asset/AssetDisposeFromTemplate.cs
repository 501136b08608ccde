/*
 * Holds the disposal details of one asset (cost, disposal and out-of-service dates, purchase
 * order, a status code, vendor, sale proceeds and a replacement asset) and writes them through the
 * faster.AssetDisposeInsert stored procedure. An object comes from NewAssetDispose via the data
 * portal. Callers fill in its properties and then call Insert with the ID of the asset the
 * disposal belongs to. Both date properties are converted when set and again when read, so Insert
 * sends the stored converted value. Unlike the custom specification insert, no generated key is
 * read back. The identity stays the AssetID property.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Serialization;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Editable CSLA object whose identity is AssetID. Of its properties, only the disposal fields
    /// are sent by Insert; the asset number, organization and the three read-only descriptive
    /// properties are not.
    /// </summary>
    [Serializable]
    public class AssetDisposeFromTemplate : BusinessBase<AssetDisposeFromTemplate>
    {
        #region Business Methods

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public decimal DisposeCost
        {
            get { return GetProperty(DisposeCostProperty); }
            set { SetProperty(DisposeCostProperty, value); }
        }

        /// <summary>
        /// The setter stores the result of Function.ToUtc, and the getter returns
        /// Function.ToLocalTime of that stored value. Insert uses ReadProperty, so it sends the
        /// stored value, not the one callers see.
        /// </summary>
        public DateTime? DisposeDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(DisposeDateProperty));
            }
            set
            {
                SetProperty(DisposeDateProperty, Function.ToUtc(value));
            }
        }

        public string DisposePurchaseOrder
        {
            get { return GetProperty(DisposePurchaseOrderProperty); }
            set { SetProperty(DisposePurchaseOrderProperty, value); }
        }

        public string DisposeStatus
        {
            get { return GetProperty(DisposeStatusProperty); }
            set { SetProperty(DisposeStatusProperty, value); }
        }

        public int? DisposeVendorID
        {
            get { return GetProperty(DisposeVendorIDProperty); }
            set { SetProperty(DisposeVendorIDProperty, value); }
        }

        /// <summary>
        /// Uses the same conversion pair as DisposeDate. Null passes in and out as the helpers
        /// return it.
        /// </summary>
        public DateTime? OutServiceDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(OutServiceDateProperty));
            }
            set
            {
                SetProperty(OutServiceDateProperty, Function.ToUtc(value));
            }
        }

        public decimal SaleProceeds
        {
            get { return GetProperty(SaleProceedsProperty); }
            set { SetProperty(SaleProceedsProperty, value); }
        }

        /// <summary>
        /// Nullable, so an asset can be disposed without naming a replacement.
        /// </summary>
        public int? ReplaceByAssetID
        {
            get { return GetProperty(ReplaceByAssetIDProperty); }
            set { SetProperty(ReplaceByAssetIDProperty, value); }
        }

        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }

        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            set { SetProperty(AssetOrganizationProperty, value); }
        }

        /// <summary>
        /// No public setter, so callers can only read this value.
        /// </summary>
        public string AssetNumberEx
        {
            get { return GetProperty(AssetNumberExProperty); }
        }

        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        public string DisposeStatusDesc
        {
            get { return GetProperty(DisposeStatusDescProperty); }
        }

        /// <summary>
        /// These registered fields back the properties. SetProperty runs authorization, marks the
        /// object dirty and re-checks the rules for that field. ReadProperty in Insert reads them
        /// without those checks.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty<int>(typeof(AssetDisposeFromTemplate), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<decimal> DisposeCostProperty =
            RegisterProperty<decimal>(typeof(AssetDisposeFromTemplate), new PropertyInfo<decimal>("DisposeCost", "Dispose Cost"));
        private static readonly PropertyInfo<DateTime?> DisposeDateProperty =
            RegisterProperty<DateTime?>(typeof(AssetDisposeFromTemplate), new PropertyInfo<DateTime?>("DisposeDate", "Dispose Date"));
        private static readonly PropertyInfo<string> DisposePurchaseOrderProperty =
            RegisterProperty<string>(typeof(AssetDisposeFromTemplate), new PropertyInfo<string>("DisposePurchaseOrder", "Dispose Purchase Order"));
        private static readonly PropertyInfo<string> DisposeStatusProperty =
            RegisterProperty<string>(typeof(AssetDisposeFromTemplate), new PropertyInfo<string>("DisposeStatus", "Dispose Status"));
        private static readonly PropertyInfo<int?> DisposeVendorIDProperty =
            RegisterProperty<int?>(typeof(AssetDisposeFromTemplate), new PropertyInfo<int?>("DisposeVendorID", "Dispose Vendor ID"));
        private static readonly PropertyInfo<DateTime?> OutServiceDateProperty =
            RegisterProperty<DateTime?>(typeof(AssetDisposeFromTemplate), new PropertyInfo<DateTime?>("OutServiceDate", "Out Service Date"));
        private static readonly PropertyInfo<decimal> SaleProceedsProperty =
            RegisterProperty<decimal>(typeof(AssetDisposeFromTemplate), new PropertyInfo<decimal>("SaleProceeds", "Sale Proceeds"));
        private static readonly PropertyInfo<int?> ReplaceByAssetIDProperty =
            RegisterProperty<int?>(typeof(AssetDisposeFromTemplate), new PropertyInfo<int?>("ReplaceByAssetID", "Replace By Asset ID"));

        private static readonly PropertyInfo<string> AssetNumberProperty =
            RegisterProperty<string>(typeof(AssetDisposeFromTemplate), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        private static readonly PropertyInfo<string> AssetOrganizationProperty =
            RegisterProperty<string>(typeof(AssetDisposeFromTemplate), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        private static readonly PropertyInfo<string> AssetNumberExProperty =
            RegisterProperty<string>(typeof(AssetDisposeFromTemplate), new PropertyInfo<string>("AssetNumberEx", "Asset Number Extended"));
        private static readonly PropertyInfo<string> VendorNameProperty =
            RegisterProperty<string>(typeof(AssetDisposeFromTemplate), new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static readonly PropertyInfo<string> DisposeStatusDescProperty =
            RegisterProperty<string>(typeof(AssetDisposeFromTemplate), new PropertyInfo<string>("DisposeStatusDesc", "Dispose Status Description"));
        #endregion

        #region Validation Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Caps cost at 9999999.99 with no lower bound, so negative amounts pass. For example,
            // 10000000 breaks the rule and 9999999.99 passes.
            BusinessRules.AddRule(new MaxValue<decimal>(DisposeCostProperty, 9999999.99M));
            BusinessRules.AddRule(new MaxLength(DisposePurchaseOrderProperty, 15));
            // The status is at most one character. Insert turns an empty or null status into null.
            BusinessRules.AddRule(new MaxLength(DisposeStatusProperty, 1));
            // Sale proceeds share the same ceiling and also have no minimum.
            BusinessRules.AddRule(new MaxValue<decimal>(SaleProceedsProperty, 9999999.99M));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// The data portal constructs the object through this private parameterless constructor, so
        /// callers must use NewAssetDispose.
        /// </summary>
        private AssetDisposeFromTemplate()
        { }

        /// <summary>
        /// Marks the object as a child and as old, so IsNew is false.
        /// </summary>
        internal AssetDisposeFromTemplate(NullableDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
        }
        #endregion

        /// <summary>
        /// Returns AssetID rather than a key of its own, so two unsaved objects with the same asset
        /// ID have the same identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return (ReadProperty(AssetIDProperty));
        }

        #region Authorization Rules

        /// <summary>
        /// Each Can* method returns true, so the guard in NewAssetDispose passes as the code
        /// stands.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Root creation through DataPortal.Create, which runs DataPortal_Create below. There is no
        /// child-create path in this class.
        /// </summary>
        public static AssetDisposeFromTemplate NewAssetDispose()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetDisposeFromTemplate"));
            return DataPortal.Create<AssetDisposeFromTemplate>();
        }

        /// <summary>
        /// RunLocal keeps this create on the calling side, since it only checks object rules.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            this.CheckObjectRules();
        }

        /// <summary>
        /// Runs one stored-procedure call per invocation with no output parameter. Each call adds
        /// another row for the given asset.
        /// </summary>
        internal void Insert(int assetFromTemplateID)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = manager.CreateCommand(CommandType.StoredProcedure, "faster.AssetDisposeInsert"))
                {
                    // The asset ID comes from the argument, not from the AssetID property, so the
                    // caller decides which asset the row belongs to.
                    command.Parameters.Add(manager.CreateParameter("@p_AssetID", assetFromTemplateID));
                    command.Parameters.Add(manager.CreateParameter("@p_DisposeCost", ReadProperty(DisposeCostProperty)));
                    command.Parameters.Add(manager.CreateParameter("@p_DisposeDate", ReadProperty(DisposeDateProperty)));
                    command.Parameters.Add(manager.CreateParameter("@p_DisposePurchaseOrder", ReadProperty(DisposePurchaseOrderProperty)));
                    // Maps both null and an empty string to null. For example, "" is sent as null,
                    // while "D" is sent as "D".
                    command.Parameters.Add(manager.CreateParameter("@p_DisposeStatus", string.IsNullOrEmpty(ReadProperty(DisposeStatusProperty)) ? null : ReadProperty(DisposeStatusProperty)));
                    command.Parameters.Add(manager.CreateParameter("@p_DisposeVendorID", ReadProperty(DisposeVendorIDProperty)));
                    command.Parameters.Add(manager.CreateParameter("@p_OutServiceDate", ReadProperty(OutServiceDateProperty)));
                    command.Parameters.Add(manager.CreateParameter("@p_SaleProceeds", ReadProperty(SaleProceedsProperty)));
                    command.Parameters.Add(manager.CreateParameter("@p_ReplaceByAssetID", ReadProperty(ReplaceByAssetIDProperty)));
                    // Sends the name of the current CSLA user identity with the insert.
                    command.Parameters.Add(manager.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    // Passes the affected-row count and ExceptionResources.AssetDisposeNew to
                    // Function.CheckRowsAffected. Nothing is read back, so the object's properties
                    // stay as they were.
                    Function.CheckRowsAffected(command.ExecuteNonQuery(true), true, ExceptionResources.AssetDisposeNew, this);
                }
            }
        }
        #endregion
    }
}
