/*
 * Holds the acquisition details of one asset, keyed by AssetID, as a CSLA editable object that
 * loads and saves itself through the faster.AssetAcquire stored procedures. Get and the reader
 * constructor both fill fields through Fetch, which ends by storing a checksum of the loaded
 * values in Crc32. Update and delete first reread the row in CheckConcurrency and stop with an
 * exception when the stored row's checksum differs from the one this object holds. Insert and
 * update send values through SetValues and then reload the row, which refreshes the held checksum
 * before the next save.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serializable, as CSLA requires of objects the data portal carries.
    /// </summary>
    [Serializable()]
    public class AssetTemplateAcquire : BusinessBase<AssetTemplateAcquire>
    {
        #region " Business Properties "

        /// <summary>
        /// AssetID is the key: Get, GetIdValue, the concurrency check and delete all use it, and
        /// insert and update reload the row by it.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateAcquire), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<int?> AcqusitionIDProperty = RegisterProperty<int?>(typeof(AssetTemplateAcquire), new PropertyInfo<int?>("AcqusitionID", "Acqusition ID"));
        private static readonly PropertyInfo<DateTime?> AcquireDateProperty = RegisterProperty<DateTime?>(typeof(AssetTemplateAcquire), new PropertyInfo<DateTime?>("AcquireDate", "Acquire Date"));
        private static readonly PropertyInfo<DateTime?> InServiceDateProperty = RegisterProperty<DateTime?>(typeof(AssetTemplateAcquire), new PropertyInfo<DateTime?>("InServiceDate", "In Service Date"));
        /// <summary>
        /// Limited by AddBusinessRules to the range 0 through 9999999.99.
        /// </summary>
        private static readonly PropertyInfo<decimal> AcquireCostProperty = RegisterProperty<decimal>(typeof(AssetTemplateAcquire), new PropertyInfo<decimal>("AcquireCost", "Acquire Cost"));
        private static readonly PropertyInfo<decimal> AcquireCapitalizedCostProperty = RegisterProperty<decimal>(typeof(AssetTemplateAcquire), new PropertyInfo<decimal>("AcquireCapitalizedCost", "Acquire Capitalized Cost"));
        private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(typeof(AssetTemplateAcquire), new PropertyInfo<int?>("PurchaseOrderID", "Purchase Order ID"));
        /// <summary>
        /// This field, PurchaseOrderDesc, AcquireType, VendorName and VendorCode are filled by
        /// Fetch but are not among the parameters SetValues sends; only the matching ID fields are
        /// written.
        /// </summary>
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(typeof(AssetTemplateAcquire), new PropertyInfo<string>("PurchaseOrderNumber", "Purchase Order Number"));
        private static readonly PropertyInfo<string> PurchaseOrderDescProperty = RegisterProperty<string>(typeof(AssetTemplateAcquire), new PropertyInfo<string>("PurchaseOrderDesc", "Purchase Order Description"));
        private static readonly PropertyInfo<string> AcquireTitleProperty = RegisterProperty<string>(typeof(AssetTemplateAcquire), new PropertyInfo<string>("AcquireTitle", "Acquire Title"));
        private static readonly PropertyInfo<int?> AcquireTypeIDProperty = RegisterProperty<int?>(typeof(AssetTemplateAcquire), new PropertyInfo<int?>("AcquireTypeID", "Acquire Type ID"));
        private static readonly PropertyInfo<string> AcquireTypeProperty = RegisterProperty<string>(typeof(AssetTemplateAcquire), new PropertyInfo<string>("AcquireType", "Acquire Type"));
        private static readonly PropertyInfo<int?> VendorIDProperty = RegisterProperty<int?>(typeof(AssetTemplateAcquire), new PropertyInfo<int?>("VendorID", "Vendor ID"));
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(AssetTemplateAcquire), new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(AssetTemplateAcquire), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetTemplateAcquire), new PropertyInfo<uint>("Crc32", "Checksum"));

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public int? AcqusitionID
        {
            get { return GetProperty(AcqusitionIDProperty); }
            set { SetProperty(AcqusitionIDProperty, value); }
        }

        /// <summary>
        /// The setter stores whatever Function.ToUtc returns and the getter passes the stored value
        /// through Function.ToLocalTime; Fetch loads the database value straight into the field and
        /// SetValues sends the stored form, so neither path goes through these conversions.
        /// </summary>
        public DateTime? AcquireDate
        {
            get { return Function.ToLocalTime(GetProperty(AcquireDateProperty)); }
            set { SetProperty(AcquireDateProperty, Function.ToUtc(value)); }
        }

        public DateTime? InServiceDate
        {
            get { return Function.ToLocalTime(GetProperty(InServiceDateProperty)); }
            set { SetProperty(InServiceDateProperty, Function.ToUtc(value)); }
        }

        public decimal AcquireCost
        {
            get { return GetProperty(AcquireCostProperty); }
            set { SetProperty(AcquireCostProperty, value); }
        }

        public decimal AcquireCapitalizedCost
        {
            get { return GetProperty(AcquireCapitalizedCostProperty); }
            set { SetProperty(AcquireCapitalizedCostProperty, value); }
        }

        public int? PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
            set { SetProperty(PurchaseOrderIDProperty, value); }
        }

        public string PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
            set { SetProperty(PurchaseOrderNumberProperty, value); }
        }

        public string PurchaseOrderDesc
        {
            get { return GetProperty(PurchaseOrderDescProperty); }
            set { SetProperty(PurchaseOrderDescProperty, value); }
        }

        public string AcquireTitle
        {
            get { return GetProperty(AcquireTitleProperty); }
            set { SetProperty(AcquireTitleProperty, value); }
        }

        public int? AcquireTypeID
        {
            get { return GetProperty(AcquireTypeIDProperty); }
            set { SetProperty(AcquireTypeIDProperty, value); }
        }

        public string AcquireType
        {
            get { return GetProperty(AcquireTypeProperty); }
            set { SetProperty(AcquireTypeProperty, value); }
        }

        public int? VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            set { SetProperty(VendorNameProperty, value); }
        }

        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
            set { SetProperty(VendorCodeProperty, value); }
        }


        /// <summary>
        /// Has no setter, so it changes only when Fetch runs; an object that has never been fetched
        /// keeps the default 0.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region " Validation Rules "

        /// <summary>
        /// Rules run on every SetProperty of the named property and once at creation through
        /// CheckObjectRules. Example: an AcquireCost of 10000000 breaks the maximum, and a
        /// PurchaseOrderNumber of 16 characters breaks its length limit.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(AcquireCostProperty, 0));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(AcquireCostProperty, 9999999.99M));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(PurchaseOrderNumberProperty, 15));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AcquireTitleProperty, 20));

        }
        #endregion

        #region " Authorization Rules "

        /// <summary>
        /// All four checks return true, so the security exceptions in the factory methods and Save
        /// are not thrown as written.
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

        #region " Factory Methods "

        /// <summary>
        /// Goes through DataPortal.Create, which lands in DataPortal_Create and runs the validation
        /// rules on the empty object.
        /// </summary>
        public static AssetTemplateAcquire NewAssetAcquire()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateAcquire"));

            return DataPortal.Create<AssetTemplateAcquire>();
        }

        /// <summary>
        /// Goes through DataPortal.Fetch, which calls DataPortal_Fetch with the ID and throws if no
        /// row comes back.
        /// </summary>
        public static AssetTemplateAcquire Get(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateAcquire"));

            return DataPortal.Fetch<AssetTemplateAcquire>(assetID);
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call to it fails to compile; deletion
        /// goes through Save on an object marked deleted, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateAcquire"));

            DataPortal.Delete<AssetTemplateAcquire>(new SingleCriteria<AssetTemplateAcquire, int>(assetID));
        }

        /// <summary>
        /// The checks form one else-if chain, so a deleted object that passes CanDeleteObject still
        /// falls through to the CanEditObject check; only a new object is tested against
        /// CanAddObject.
        /// </summary>
        public new AssetTemplateAcquire Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateAcquire"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateAcquire"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateAcquire"));

            return base.Save();
        }        
        #endregion

        #region " Constructors "
        private AssetTemplateAcquire()
        { }

        /// <summary>
        /// Used by CheckConcurrency to build a second instance from an open reader; MarkOld comes
        /// first so the object is treated as existing rather than new.
        /// </summary>
        internal AssetTemplateAcquire(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Returns the AssetID as the identity CSLA uses for this object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIDProperty);
        }

        #endregion

        #region " Data Access "
        /// <summary>
        /// RunLocal keeps creation on the calling side; no database call is made, and only the
        /// rules are checked.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            this.CheckObjectRules();
        }

        /// <summary>
        /// Opens its own connection and reads a single row; if none is found it throws instead of
        /// leaving the object empty.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetAcquireGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps reader columns to fields with LoadProperty, which sets values without running rules
        /// or marking the object changed.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AcqusitionIDProperty, rdr.GetNullableInt32("AcquisitionID"));
            LoadProperty(AcquireDateProperty, rdr.GetNullableDateTime("AcquireDate"));
            LoadProperty(InServiceDateProperty, rdr.GetNullableDateTime("InServiceDate"));
            LoadProperty(AcquireCostProperty, rdr.GetDecimal("AcquireCost"));
            LoadProperty(AcquireCapitalizedCostProperty, rdr.GetDecimal("AcquireCapitalizedCost"));
            LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty(PurchaseOrderNumberProperty, rdr.GetNullableString("PurchaseOrderNumber"));
            LoadProperty(PurchaseOrderDescProperty, rdr.GetNullableString("PurchaseOrderDesc"));
            LoadProperty(AcquireTitleProperty, rdr.GetNullableString("AcquireTitle"));
            LoadProperty(AcquireTypeIDProperty, rdr.GetNullableInt32("AcquireTypeID"));
            LoadProperty(AcquireTypeProperty, rdr.GetNullableString("AcquireType"));
            LoadProperty(VendorIDProperty, rdr.GetNullableInt32("AcquireVendorID"));
            LoadProperty(VendorNameProperty, rdr.GetNullableString("VendorName"));
            LoadProperty(VendorCodeProperty, rdr.GetNullableString("VendorCode"));
            // Loaded last, so the FieldManager it is given already holds every value read above;
            // moving this line earlier would leave later fields out of the checksum.
            LoadProperty(Crc32Property, Application.Common.Function.GetChecksum(FieldManager));
        }


        /// <summary>
        /// Runs inside a TransactionScope, so the insert and the reread that follows are in one
        /// transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireInsert"))
                {
                    this.SetValues(ctx, cmd);

                    // The row count from the insert is passed to CheckRowsAffected with false, the
                    // AssetAcquireNew message and this object; delete passes true in the same
                    // position.
                    Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetAcquireNew, this);
                    // The stored record is reread after a successful write so that a later save
                    // from this same instance compares against what was just stored, not against
                    // the state before the write.
                    DataPortal_Fetch(ReadProperty(AssetIDProperty));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update, so both procedures receive the same parameter set, all read
        /// with ReadProperty and so without authorization checks.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionID", ReadProperty(AcqusitionIDProperty)));
            // Dates are sent in their stored form, the value Function.ToUtc returned when the
            // property was set.
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireDate", ReadProperty(AcquireDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InServiceDate", ReadProperty(InServiceDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireCost", ReadProperty(AcquireCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireCapitalizedCost", ReadProperty(AcquireCapitalizedCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireVendorID", ReadProperty(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", ReadProperty(PurchaseOrderIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireTitle", ReadProperty(AcquireTitleProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireTypeID", ReadProperty(AcquireTypeIDProperty)));
            // Passes the current user's identity name as @p_ContextInfo.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
        }


        
        /// <summary>
        /// Runs the concurrency check before building the update command, so a changed or missing
        /// row stops the save before anything is written.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                this.CheckConcurrency(ReadProperty(AssetIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireUpdate"))
                {
                    this.SetValues(ctx, cmd);

                    Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetAcquireUpdate, this);
                    // Reloads the row so Crc32 matches the stored data; without it a second save
                    // from this instance would fail the concurrency check against its own write.
                    DataPortal_Fetch(ReadProperty(AssetIDProperty));
                }
            }
        }
        
        /// <summary>
        /// Delete by the object's own AssetID, reached when Save is called on an object marked
        /// deleted.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(AssetIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Checks concurrency with the object's AssetID while the delete itself uses
                // criteria; through DataPortal_DeleteSelf both are the same value.
                this.CheckConcurrency(ReadProperty(AssetIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));
                    // Passes true where insert and update pass false, with the AssetAcquireDelete
                    // message.
                    Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetAcquireDelete, this);
                }
            }
        }

        /// <summary>
        /// Reads the row again on a separate connection and builds a fresh instance from it, whose
        /// Fetch computes the checksum of what is stored now.
        /// </summary>
        private void CheckConcurrency(int assetID)
        {
            AssetTemplateAcquire current = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            current = new AssetTemplateAcquire(rdr);
                        }
                    }
                }
            }

            // No row for the ID means the record was removed, which is reported as EntityNotExist
            // rather than as a concurrency conflict.
            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplateAcquire"), this);
            }

            // Compares the checksum held since the last fetch with the fresh one; any difference
            // throws ConcurrencyException. An object that was never fetched holds 0, which fails
            // this test unless the fresh checksum is also 0.
            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplateAcquire"), this);
            }
        }
        #endregion
    }
}
