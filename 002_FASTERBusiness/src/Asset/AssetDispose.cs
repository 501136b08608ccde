/*
 * Holds one asset's disposal record as a CSLA editable object, loaded from and saved through
 * stored procedures. Static factories check asset permissions first, then hand off to the data
 * portal, which runs DataPortal_Fetch, Insert, Update or DeleteSelf. Each load and save ends by
 * storing a checksum of the field values in Crc32. Update and delete re-read the stored row
 * through CheckConcurrency and refuse to proceed when its checksum differs from this object's.
 * Date properties are exposed in local time but stored as UTC, and validation rules are registered
 * under two named rule sets, "Default" and "WebApi".
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

using Csla;
using Csla.Rules.CommonRules;
using System.Linq.Expressions;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serializable so the CSLA data portal can move the object between client and server.
    /// </summary>
    [Serializable]
    public class AssetDispose : BusinessBase<AssetDispose>
	{
		#region Business Methods

		/// <summary>
		/// AssetID is the key for fetch, update, delete and the concurrency re-read, and GetIdValue
		/// reports it.
		/// </summary>
		private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetDispose), new PropertyInfo<int>("AssetID", "Asset ID"));
		public int AssetID
		{
			get { return GetProperty(AssetIDProperty); }
			set {SetProperty(AssetIDProperty, value); }
		}
		/// <summary>
		/// Capped at 999999999.99 by the "Default" rule set; it has no lower bound.
		/// </summary>
		private static readonly PropertyInfo<decimal> DisposeCostProperty = RegisterProperty<decimal>(typeof(AssetDispose), new PropertyInfo<decimal>("DisposeCost", "Dispose Cost"));
		public decimal DisposeCost
		{
			get { return GetProperty(DisposeCostProperty); }
			set { SetProperty(DisposeCostProperty, value); }
		}
		private static readonly PropertyInfo<DateTime?> DisposeDateProperty = RegisterProperty<DateTime?>(c => c.DisposeDate);
		public DateTime? DisposeDate
		{
			// The getter converts to local time and the setter to UTC. Values loaded by Fetch go
			// straight into the field without conversion, and SetValues sends the field as stored.
			get { return Function.ToLocalTime(GetProperty(DisposeDateProperty)); }
			set { SetProperty(DisposeDateProperty, Function.ToUtc(value)); }
		}
		private static readonly PropertyInfo<string> DisposePurchaseOrderProperty = RegisterProperty<string>(c => c.DisposePurchaseOrder);
		public string DisposePurchaseOrder
		{
			get { return GetProperty(DisposePurchaseOrderProperty); }
			set { SetProperty(DisposePurchaseOrderProperty, value); }
		}
		/// <summary>
		/// Limited to one character by the "Default" rule set. SetValues sends an empty string as
		/// null.
		/// </summary>
		private static readonly PropertyInfo<string> DisposeStatusProperty = RegisterProperty<string>(typeof(AssetDispose), new PropertyInfo<string>("DisposeStatus", "Dispose Status"));
		public string DisposeStatus
		{
			get { return GetProperty(DisposeStatusProperty); }
			set { SetProperty(DisposeStatusProperty, value); }
		}
		private static readonly PropertyInfo<int?> DisposeVendorIDProperty = RegisterProperty<int?>(typeof(AssetDispose), new PropertyInfo<int?>("DisposeVendorID", "Dispose Vendor ID"));
		public int? DisposeVendorID
		{
			get { return GetProperty(DisposeVendorIDProperty); }
			set { SetProperty(DisposeVendorIDProperty, value); }
		}

        /// <summary>
        /// Converted between local time and UTC the same way as DisposeDate.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> OutServiceDateProperty = RegisterProperty<DateTime?>(c => c.OutServiceDate);
        public DateTime? OutServiceDate
        {
            get { return Function.ToLocalTime(GetProperty(OutServiceDateProperty)); }
            set { SetProperty(OutServiceDateProperty, Function.ToUtc(value)); }
        }
        /// <summary>
        /// The "Default" set only caps this value. The "WebApi" set adds a lower bound of 0.00
        /// ahead of the cap.
        /// </summary>
        private static readonly PropertyInfo<decimal> SaleProceedsProperty = RegisterProperty<decimal>(c => c.SaleProceeds);
        public decimal SaleProceeds
        {
            get { return GetProperty(SaleProceedsProperty); }
            set { SetProperty(SaleProceedsProperty, value); }
        }
        private static readonly PropertyInfo<int?> ReplaceByAssetIDProperty = RegisterProperty<int?>(typeof(AssetDispose), new PropertyInfo<int?>("ReplaceByAssetID", "Replace By Asset ID"));
        public int? ReplaceByAssetID
        {
            get { return GetProperty(ReplaceByAssetIDProperty); }
            set { SetProperty(ReplaceByAssetIDProperty, value); }
        }
        /// <summary>
        /// AssetNumber and AssetOrganization are loaded by Fetch and combined into AssetNumberEx.
        /// SetValues does not send either one.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(AssetDispose), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }
        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(typeof(AssetDispose), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            set { SetProperty(AssetOrganizationProperty, value); }
        }
        /// <summary>
        /// Read-only and built in Fetch as "number [organization]", for example "A100 [North]". It
        /// is empty when either part is null.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberExProperty = RegisterProperty<string>(typeof(AssetDispose), new PropertyInfo<string>("AssetNumberEx", "Asset Number Extended"));
        public string AssetNumberEx
        {
            get { return GetProperty(AssetNumberExProperty); }
        }
        /// <summary>
        /// Loaded from the reader and not sent by SetValues. The "WebApi" rule set attaches
        /// DisposeVendorIsExistsRule to it.
        /// </summary>
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            set { SetProperty(VendorNameProperty, value); }
        }
        /// <summary>
        /// Read-only text loaded from the reader alongside DisposeStatus.
        /// </summary>
        private static readonly PropertyInfo<string> DisposeStatusDescProperty = RegisterProperty<string>(typeof(AssetDispose), new PropertyInfo<string>("DisposeStatusDesc", "Dispose Status Description"));
        public string DisposeStatusDesc
        {
            get { return GetProperty(DisposeStatusDescProperty); }
        }

        /// <summary>
        /// Checksum over the loaded field values. It is recomputed after fetch, insert and update,
        /// and CheckConcurrency compares it with a fresh read of the row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetDispose), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        /// <summary>
        /// Loaded from the reader by Fetch.
        /// </summary>
        private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(c => c.PurchaseOrderID);
        public int? PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
            set { SetProperty(PurchaseOrderIDProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
            set { SetProperty(VendorCodeProperty, value); }
        }
        /// <summary>
        /// Uses ReadProperty so returning the identity does not trigger property authorization.
        /// </summary>
        protected override object GetIdValue()
		{
			return ReadProperty(AssetIDProperty);
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Private so new instances come only through the data portal via NewAssetDispose or Get.
		/// </summary>
		private AssetDispose()
		{
		}

		/// <summary>
		/// Used by CheckConcurrency to build a copy of the stored row. MarkOld flags it as an
		/// existing record before the fields are loaded.
		/// </summary>
		internal AssetDispose(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

		/// <summary>
		/// Adding and editing both depend on the AssetDisposeEdit permission.
		/// </summary>
		public static bool CanAddObject()
		{
			return AssetPermission.Check(AssetPerm.AssetDisposeEdit);
		}

		public static bool CanGetObject()
		{
            return AssetPermission.Check(AssetPerm.AssetDisposeView);
		}

		public static bool CanDeleteObject()
		{
            return AssetPermission.Check(AssetPerm.AssetDisposeDelete);
		}

		public static bool CanEditObject()
		{
            return AssetPermission.Check(AssetPerm.AssetDisposeEdit);
		}

		/// <summary>
		/// Fails with a SecurityException before any data portal call when the add permission is
		/// missing.
		/// </summary>
		public static AssetDispose NewAssetDispose()
		{
			if (! CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetDispose"));
			return DataPortal.Create<AssetDispose>();
		}

		/// <summary>
		/// Checks view permission, then runs DataPortal_Fetch with the asset ID as criteria.
		/// </summary>
		public static AssetDispose Get(int assetID)
		{
			if (! CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetDispose"));
			return DataPortal.Fetch<AssetDispose>(assetID);
		}

        /// <summary>
        /// The Obsolete attribute has its error flag set, so any call to this method fails to
        /// compile.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetID)
		{
			if (! CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetDispose"));
			DataPortal.Delete<AssetDispose>(new SingleCriteria<AssetDispose, int>(assetID));
		}

		/// <summary>
		/// A deleted object must pass the delete check and a new one the add check, and every save
		/// must also pass the edit check. For example, a user with delete but without edit
		/// permission still gets ObjectUpdateNotAllowed when saving a deleted object.
		/// </summary>
		public AssetDispose Save()
		{
			if (IsDeleted && ! CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetDispose"));
			if (IsNew && ! CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetDispose"));
			if (! CanEditObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetDispose"));
			return base.Save();
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Create a new object
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
            // Runs the object rules on the default values so broken rules are reported right after
            // creation.
            CheckObjectRules();
		}

		/// <summary>
		/// Loads by asset ID and throws a DataPortalException when the procedure returns no row.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using(ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetDisposeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));
					using(NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
					{
						// Only the first row is read; any further rows are ignored.
						if (rdr.Read())
						{
							Fetch(rdr);
						}
						else
							throw new DataPortalException(ExceptionResources.AssetDisposeGet, this);
					}
				}
			}
		}

		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty<int>(AssetIDProperty, rdr.GetInt32("AssetID"));
			LoadProperty<decimal>(DisposeCostProperty, rdr.GetDecimal("DisposeCost"));
			LoadProperty<DateTime?>(DisposeDateProperty, rdr.GetNullableDateTime("DisposeDate"));
			LoadProperty<string>(DisposePurchaseOrderProperty, rdr.GetNullableString("DisposePurchaseOrder"));
			LoadProperty<string>(DisposeStatusProperty, rdr.GetNullableString("DisposeStatus"));
			LoadProperty<int?>(DisposeVendorIDProperty, rdr.GetNullableInt32("DisposeVendorID"));
            LoadProperty<DateTime?>(OutServiceDateProperty, rdr.GetNullableDateTime("OutServiceDate"));
            LoadProperty<decimal>(SaleProceedsProperty, rdr.GetDecimal("SaleProceeds"));
            LoadProperty<int?>(ReplaceByAssetIDProperty, rdr.GetNullableInt32("ReplaceByAssetID"));
            LoadProperty<string>(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            LoadProperty<string>(AssetOrganizationProperty, rdr.GetNullableString("AssetOrganization"));
            // Reads the two fields loaded just above, so it must stay after them.
            LoadProperty<string>(AssetNumberExProperty, ReadProperty(AssetNumberProperty) != null && ReadProperty(AssetOrganizationProperty) != null ? String.Format("{0} [{1}]", ReadProperty(AssetNumberProperty), ReadProperty(AssetOrganizationProperty)) : String.Empty);
            LoadProperty<string>(VendorNameProperty, rdr.GetNullableString("VendorName"));
            LoadProperty<string>(DisposeStatusDescProperty, rdr.GetNullableString("DisposeStatusDesc"));
            LoadProperty<int?>(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            // Computed last so the checksum covers every field loaded before it.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
		/// Insert new object to the database
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			// Runs inside a TransactionScope. CheckRowsAffected validates the affected-row count
			// from ExecuteNonQuery and is passed AssetDisposeNew as the message.
			using(ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetDisposeInsert"))
				{
					SetValues(ctx, cmd);
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetDisposeNew, this);
                    // Refreshes the checksum from the saved values so a later update's concurrency
                    // check compares against the current state.
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
			}
		}

		/// <summary>
		/// Update a object in the database
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using(ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Done before the update command runs, so a stale object throws before anything is
				// written.
				CheckConcurrency(ReadProperty<int>(AssetIDProperty));
				using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetDisposeUpdate"))
				{
					SetValues(ctx, cmd);
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetDisposeUpdate, this);
                    // Refreshes the checksum after the update, as the insert does.
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
			}
		}

        /// <summary>
        /// Set command parameter values 
        /// </summary>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{ 
			// Shared by insert and update, so both procedures receive the same parameter list.
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty<int>(AssetIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeCost", ReadProperty<decimal>(DisposeCostProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeDate", ReadProperty<DateTime?>(DisposeDateProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DisposePurchaseOrder", ReadProperty<string>(DisposePurchaseOrderProperty)));
			// An empty status is sent as null.
			cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatus", string.IsNullOrEmpty(ReadProperty<string>(DisposeStatusProperty)) ? null : ReadProperty<string>(DisposeStatusProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeVendorID", ReadProperty<int?>(DisposeVendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OutServiceDate", ReadProperty<DateTime?>(OutServiceDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SaleProceeds", ReadProperty<decimal>(SaleProceedsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceByAssetID", ReadProperty<int?>(ReplaceByAssetIDProperty)));
            // Passes the current user's identity name to the procedure alongside the data.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
        }

		/// <summary>
		/// Self deletion
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			// Deletes by this object's own AssetID through the same path as delete by criteria.
			DataPortal_Delete(ReadProperty(AssetIDProperty));
		}

		/// <summary>
		/// Delete by criteria
		/// </summary>
		/// <param name="criteria">Asset ID</param>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			using(ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Concurrency is checked first, then any referencing foreign-key row blocks
				// deletion before the delete procedure runs.
				CheckConcurrency(criteria);
				if(ForeignKeyInfoList.GetForeignKeyCount("AssetID", criteria) > 0)
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
				using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetDisposeDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetDisposeDelete, this);
				}
			}
		}

		/// <summary>
		/// Re-reads the stored row into a separate instance and compares checksums. For example, if
		/// two users fetch the same record and one saves, the row's checksum changes, and the other
		/// user's update or delete throws ConcurrencyException. A missing row throws EntityNotExist
		/// instead.
		/// </summary>
		private void CheckConcurrency(int assetID)
		{
			AssetDispose assetDispose = null;
			using(ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetDisposeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
					using(NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if(rdr.Read())
							assetDispose = new AssetDispose(rdr);
					}
				}
			}
			// Reached when the procedure returned no row, leaving assetDispose null.
			if (object.Equals(assetDispose, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetDispose"), this);
			if(!ReadProperty<uint>(Crc32Property).Equals(assetDispose.Crc32))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetDispose"), this);
		}

        #endregion
		#region "Validation Section"
        /// <summary>
        /// Returns the matching AssetID, or 0 when no asset has this number in the organization,
        /// because _assetID keeps its default.
        /// </summary>
        public static int AssetNumberExists(string assetNumber, string organization)
        {
            return DataPortal.Execute<AssetNumberIsExistsCommand>(new AssetNumberIsExistsCommand(assetNumber, organization)).AssetID;
        }

        /// <summary>
        /// Data portal command that looks up an asset by number and organization and reports
        /// whether it exists and its ID.
        /// </summary>
        [Serializable()]
        private class AssetNumberIsExistsCommand : CommandBase<AssetNumberIsExistsCommand>
        {
            private readonly string _assetNumber;
            private readonly string _organization;
            private bool _isExist;
            private int _assetID;

            public bool IsExist
            {
                get { return _isExist; }
            }

            public int AssetID
            {
                get { return _assetID; }
            }

            public AssetNumberIsExistsCommand(string assetNumber, string organization)
            {
                _assetNumber = assetNumber;
                _organization = organization;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetNumberIsExists"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetOrganization", _organization));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", _assetNumber));
                        // ExecuteScalar returns the first column of the first row, or null when no
                        // row comes back.
                        object result = cmd.ExecuteScalar();
                        if (result != null)
                        {
                            _isExist = true;
                            // Convert.ToInt32 turns the scalar into an int ID.
                            _assetID = Convert.ToInt32(result);
                        }
                        else
                            _isExist = false;
                    }
                }
            }
        }
        #region "Set Validation"


        /// <summary>
        /// Each rule belongs to the rule set that is active when it is added, so the "Default"
        /// rules come from RulesForAsset and the "WebApi" rules from RulesForAssetDispose.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.RuleSet = "Default";
            RulesForAsset();

            BusinessRules.RuleSet = "WebApi";
            RulesForAssetDispose();

        }
        /// <summary>
        /// Only switches the active rule set; call CheckAllRules afterwards to actually evaluate
        /// it.
        /// </summary>
        public void CheckBusinessRules(string ruleSetValue)
        {
            BusinessRules.RuleSet = ruleSetValue;
        }
        /// <summary>
        /// Runs the rules of whichever rule set is currently active.
        /// </summary>
        public void CheckAllRules()
        {
            BusinessRules.CheckRules();
        }

        private void RulesForAsset()
        {

            // Rules for the "Default" set: numeric caps on DisposeCost and SaleProceeds, and
            // length limits on DisposePurchaseOrder (15) and DisposeStatus (1).
            BusinessRules.AddRule(new MaxValue<decimal>(DisposeCostProperty, 999999999.99M));
            BusinessRules.AddRule(new MaxLength(DisposePurchaseOrderProperty, 15));
            BusinessRules.AddRule(new MaxLength(DisposeStatusProperty, 1));
            BusinessRules.AddRule(new MaxValue<decimal>(SaleProceedsProperty, 999999999.99M));
        }

        private void RulesForAssetDispose()
        {
            // Priority 0 runs before priority 1, so the minimum check on SaleProceeds comes before
            // the maximum check.
            BusinessRules.AddRule(new MinValue<decimal>(SaleProceedsProperty, 0.00M) { Priority = 0 });
            BusinessRules.AddRule(new MaxValue<decimal>(SaleProceedsProperty, 999999999.99M) { Priority = 1 });
            BusinessRules.AddRule(new DisposeVendorIsExistsRule(VendorNameProperty, 1));
        }
        #endregion
        #endregion
    }
}
