/*
 * Holds the acquisition details of an asset (dates, costs, purchase order, acquire type and
 * vendor) and writes them to the database as a new acquisition row. Every value is kept in a CSLA
 * managed property; the two date properties are converted to UTC when set and back to local time
 * when read, so stored values and the values sent by Insert are UTC. New instances come from
 * NewAssetAcquire through the data portal, which runs DataPortal_Create locally. A caller then
 * invokes Insert with the target asset ID, which runs the faster.AssetAcquireInsert stored
 * procedure with these values and the current user's name.
 */
using System;
using System.Security;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;



namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetAcquireFromTemplate : BusinessBase<AssetAcquireFromTemplate>
    {
        #region  Variable Declarations

        /// <summary>
        /// Supplies the object's identity through GetIdValue. Insert does not send this value; it
        /// sends the ID passed in by its caller.
        /// </summary>
        private static PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetAcquireFromTemplate), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static PropertyInfo<Nullable<int>> AcquisitionIDProperty = RegisterProperty<Nullable<int>>(typeof(AssetAcquireFromTemplate), new PropertyInfo<Nullable<int>>("AcquisitionID", "Acquisition ID"));
        /// <summary>
        /// Holds UTC as converted by the AcquireDate setter, and Insert sends it without converting
        /// it back.
        /// </summary>
        private static PropertyInfo<Nullable<DateTime>> AcquireDateProperty = RegisterProperty<Nullable<DateTime>>(typeof(AssetAcquireFromTemplate), new PropertyInfo<Nullable<DateTime>>("AcquireDate", "Acquire Date"));
        private static PropertyInfo<Nullable<DateTime>> InServiceDateProperty = RegisterProperty<Nullable<DateTime>>(typeof(AssetAcquireFromTemplate), new PropertyInfo<Nullable<DateTime>>("InServiceDate", "In Service Date"));
        /// <summary>
        /// Limited by AddBusinessRules to the range 0 through 9999999.99.
        /// </summary>
        private static PropertyInfo<decimal> AcquireCostProperty = RegisterProperty<decimal>(typeof(AssetAcquireFromTemplate), new PropertyInfo<decimal>("AcquireCost", "Acquire Cost"));
        private static PropertyInfo<decimal> AcquireCapitalizedCostProperty = RegisterProperty<decimal>(typeof(AssetAcquireFromTemplate), new PropertyInfo<decimal>("AcquireCapitalizedCost", "Acquire Capitalized Cost"));
        private static PropertyInfo<Nullable<int>> PurchaseOrderIDProperty = RegisterProperty<Nullable<int>>(typeof(AssetAcquireFromTemplate), new PropertyInfo<Nullable<int>>("PurchaseOrderID", "Purchase Order ID"));
        /// <summary>
        /// Limited to 15 characters. Insert does not send the number or the description, only
        /// PurchaseOrderID.
        /// </summary>
        private static PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(typeof(AssetAcquireFromTemplate), new PropertyInfo<string>("PurchaseOrderNumber", "Purchase Order Number"));
        private static PropertyInfo<string> PurchaseOrderDescProperty = RegisterProperty<string>(typeof(AssetAcquireFromTemplate), new PropertyInfo<string>("PurchaseOrderDesc", "Purchase Order Description"));
        private static PropertyInfo<string> AcquireTitleProperty = RegisterProperty<string>(typeof(AssetAcquireFromTemplate), new PropertyInfo<string>("AcquireTitle", "Acquire Title"));
        private static PropertyInfo<Nullable<int>> AcquireTypeIDProperty =  RegisterProperty<Nullable<int>>(typeof( AssetAcquireFromTemplate), new PropertyInfo<Nullable<int>>("AcquireTypeID", "Acquire Type ID"));
        /// <summary>
        /// Insert sends only AcquireTypeID, so this text and the vendor name, code and description
        /// below are not written by it.
        /// </summary>
        private static PropertyInfo<string> AcquireTypeProperty = RegisterProperty<string>(typeof(AssetAcquireFromTemplate), new PropertyInfo<string>("AcquireType", "Acquire Type"));
        private static PropertyInfo<Nullable<int>> VendorIDProperty = RegisterProperty<Nullable<int>>(typeof(AssetAcquireFromTemplate), new PropertyInfo<Nullable<int>>("VendorID", "Vendor ID"));
        private static PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(AssetAcquireFromTemplate), new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(AssetAcquireFromTemplate), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        private static PropertyInfo<string> VendorDescProperty = RegisterProperty<string>(typeof(AssetAcquireFromTemplate), new PropertyInfo<string>("VendorDesc", "Vendor Description"));
        #endregion

        #region  Business Properties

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

        public Nullable<int> AcquisitionID
        {
            get
            {
                return GetProperty(AcquisitionIDProperty);
            }
            set
            {
                SetProperty(AcquisitionIDProperty, value);
            }
        }

        /// <summary>
        /// A value set here is stored in UTC and converted back to local time on each read, so a
        /// caller sees the same local value it set. Code inside the class that uses ReadProperty
        /// gets the UTC value.
        /// </summary>
        public Nullable<DateTime> AcquireDate
        {

            get
            {
                return Function.ToLocalTime(GetProperty(AcquireDateProperty));
            }
            set
            {
                SetProperty(AcquireDateProperty, Function.ToUtc(value));
            }


        }

        /// <summary>
        /// Same conversion as AcquireDate: stored as UTC, returned as local time.
        /// </summary>
        public Nullable<DateTime> InServiceDate
        {

            get
            {
                return Function.ToLocalTime(GetProperty(InServiceDateProperty));
            }
            set
            {
                SetProperty(InServiceDateProperty, Function.ToUtc(value));
            }


        }

        public decimal AcquireCost
        {
            get
            {
                return GetProperty(AcquireCostProperty);
            }
            set
            {
                SetProperty(AcquireCostProperty, value);
            }
        }

        /// <summary>
        /// Unlike AcquireCost, this value has no range rule, so a negative or very large amount is
        /// not flagged.
        /// </summary>
        public decimal AcquireCapitalizedCost
        {
            get
            {
                return GetProperty(AcquireCapitalizedCostProperty);
            }
            set
            {
                SetProperty(AcquireCapitalizedCostProperty, value);
            }
        }

        public Nullable<int> PurchaseOrderID
        {
            get
            {
                return GetProperty(PurchaseOrderIDProperty);
            }
            set
            {
                SetProperty(PurchaseOrderIDProperty, value);
            }

        }

        public string PurchaseOrderNumber
        {
            get
            {
                return GetProperty(PurchaseOrderNumberProperty);
            }
            set
            {
                SetProperty(PurchaseOrderNumberProperty, value);
            }
        }


        public string PurchaseOrderDesc
        {
            get
            {
                return GetProperty(PurchaseOrderDescProperty);
            }
            set
            {
                SetProperty(PurchaseOrderDescProperty, value);
            }
        }

        public string AcquireTitle
        {
            get
            {
                return GetProperty(AcquireTitleProperty);
            }
            set
            {
                SetProperty(AcquireTitleProperty, value);
            }
        }


        public Nullable<int> AcquireTypeID
        {
            get
            {
                return GetProperty(AcquireTypeIDProperty);
            }
            set
            {
                SetProperty(AcquireTypeIDProperty, value);
            }
        }

        public string AcquireType
        {
            get
            {
                return GetProperty(AcquireTypeProperty);
            }
            set
            {
                SetProperty(AcquireTypeProperty, value);
            }
        }


        public Nullable<int> VendorID
        {
            get
            {
                return GetProperty(VendorIDProperty);
            }
            set
            {
                SetProperty(VendorIDProperty, value);
            }
        }

        public string VendorName
        {
            get
            {
                return GetProperty(VendorNameProperty);
            }
            set
            {
                SetProperty(VendorNameProperty, value);
            }
        }

        public string VendorCode
        {
            get
            {
                return GetProperty(VendorCodeProperty);
            }
            set
            {
                SetProperty(VendorCodeProperty, value);
            }
        }

        public string VendorDesc
        {
            get
            {
                return GetProperty(VendorDescProperty);
            }
            set
            {
                SetProperty(VendorDescProperty, value);
            }
        }



        #endregion

        #region  Business Rules


        /// <summary>
        /// Registers the property rules. For example, an AcquireCost of -0.01 or 10000000 breaks a
        /// rule, while 0 and 9999999.99 pass because both limits are inclusive. A
        /// PurchaseOrderNumber of 16 characters or an AcquireTitle of 21 characters is flagged.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // Keeps any rules the base class adds before this class adds its own.
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<decimal>(AcquireCostProperty, decimal.Zero));
            BusinessRules.AddRule(new MaxValue<decimal>(AcquireCostProperty, 9999999.99M));
            BusinessRules.AddRule(new MaxLength(PurchaseOrderNumberProperty, 15));
            BusinessRules.AddRule(new MaxLength(AcquireTitleProperty, 20));
        }


        #endregion

        #region  Constructors




        /// <summary>
        /// Being private, this constructor leaves the data portal, reached through NewAssetAcquire,
        /// as the way to create a new instance from outside the class.
        /// </summary>
        private AssetAcquireFromTemplate()
        {
        }
        /// <summary>
        /// The reader is not read, so every property keeps its default value. MarkAsChild makes the
        /// object save as part of a parent, and MarkOld flags it as existing rather than new.
        /// </summary>
        internal AssetAcquireFromTemplate(NullableDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
        }

        /// <summary>
        /// Returns the raw AssetID through ReadProperty, so the identity does not pass through the
        /// property getter.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIDProperty);
        }

        #endregion


        #region   Factory Methods

        /// <summary>
        /// This and the other Can* methods always return true, so the permission check in
        /// NewAssetAcquire never throws.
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

        /// <summary>
        /// Throws SecurityException, with the ObjectAddNotAllowed message formatted with the class
        /// name, if adding is not allowed. Otherwise it returns a new instance built by the data
        /// portal.
        /// </summary>
        public static AssetAcquireFromTemplate NewAssetAcquire()
        {

            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetAcquireFromTemplate"));

            return DataPortal.Create<AssetAcquireFromTemplate>();
        }
        #endregion

        #region  Data Access


        /// <summary>
        /// RunLocal keeps creation on the calling side instead of sending it to a remote data
        /// portal. The rule check runs once, so the new object starts with its rule state already
        /// worked out.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// The row is keyed by assetFromTemplateID, not by the AssetID property. Values are taken
        /// with ReadProperty, so the dates go out in UTC. The command and the multi-tenant
        /// connection manager are disposed when the using blocks end, even if the call throws.
        /// </summary>
        internal void Insert(int assetFromTemplateID)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetAcquireInsert"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", assetFromTemplateID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AcquisitionID", ReadProperty(AcquisitionIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AcquireDate", ReadProperty(AcquireDateProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_InServiceDate", ReadProperty(InServiceDateProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AcquireCost", ReadProperty(AcquireCostProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AcquireCapitalizedCost", ReadProperty(AcquireCapitalizedCostProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PurchaseOrderID", ReadProperty(PurchaseOrderIDProperty)));
                    // The vendor goes to the procedure under the parameter name
                    // @p_AcquireVendorID.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AcquireVendorID", ReadProperty(VendorIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AcquireTitle", ReadProperty(AcquireTitleProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AcquireTypeID", ReadProperty(AcquireTypeIDProperty)));

                    // Sends the current CSLA user's identity name as @p_ContextInfo.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    // Passes the affected-row count from the procedure, together with the
                    // AssetAcquireNew message and this object, to Function.CheckRowsAffected,
                    // which judges whether the insert succeeded.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetAcquireNew, this);
                }
            }

        }

        #endregion

    }
}
