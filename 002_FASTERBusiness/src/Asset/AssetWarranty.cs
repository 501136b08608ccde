/*
 * Represents one warranty record on an asset as a CSLA editable business object, with permission
 * checks, validation rules and stored-procedure data access. Callers get an instance from
 * NewAssetWarranty or Get, edit its properties, then call Save, which checks permissions and hands
 * the object to the data portal's insert, update or delete-self method. A fetch loads the row,
 * remembers the stored asset, category and type keys, and records a checksum from the field
 * manager; update and delete fetch the row again and compare checksums to detect changes made by
 * someone else. Inserts, and updates that change those keys, first ask the database whether a
 * warranty with the same asset, category and type already exists. A new warranty must carry either
 * a meter term or a date-cycle term, and which one is set picks the insert procedure.
 */
using System;
using System.Security.Principal;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data;
using System.Data.SqlTypes;

using System.Security;

using Csla;
using Csla.Serialization;
using Csla.Data;
using Csla.Validation;
using Csla.DataPortalClient;

using FASTER.Application.Common;
using FASTER.Application.Security;


namespace FASTER.Business.Asset
{
	/// <summary>
	/// Serializable so the data portal can move the object between client and server; all state
	/// lives in registered properties so CSLA can track, undo and serialize it.
	/// </summary>
	[Serializable]
	public class AssetWarranty : BusinessBase<AssetWarranty>
	{
		static PropertyInfo<int> AssetWarrantyIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetWarrantyID", "Asset Warranty ID"));

		//FIA28-50: Add missing AssetID Property
		static PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));


		/// <summary>
		/// Read-only to callers; it is set only by Fetch or from the insert's output parameter, and
		/// stays 0 on a new object until the insert completes.
		/// </summary>
		public int AssetWarrantyID 
		{
		get { return GetProperty<int>(AssetWarrantyIDProperty); }
		}

		public int AssetID 
		{
		get { return GetProperty<int>(AssetIDProperty); }
		set { SetProperty<int>(AssetIDProperty, value); }
		}




		#region Attributes

		
		private static PropertyInfo<int> AssetWarrantyTypeIDProperty = RegisterProperty(new PropertyInfo<int>("AssetWarrantyTypeID", "Asset Warranty Type ID"));
		public int AssetWarrantyTypeID
		{
			get { return GetProperty(AssetWarrantyTypeIDProperty); }
			set { SetProperty(AssetWarrantyTypeIDProperty, value); }
		}


		private static PropertyInfo<int> AssetWarrantyCategoryIDProperty = RegisterProperty(new PropertyInfo<int>("AssetWarrantyCategoryID", "Asset Warranty Category ID"));
		public int AssetWarrantyCategoryID 
		{
			get { return GetProperty(AssetWarrantyCategoryIDProperty); }
			set { SetProperty(AssetWarrantyCategoryIDProperty, value); }
		}


		private static PropertyInfo<decimal> AssetWarrantyCostProperty = RegisterProperty(new PropertyInfo<decimal>("AssetWarrantyCost", "Asset Warranty Cost"));
		public decimal AssetWarrantyCost 
		{
			get { return GetProperty(AssetWarrantyCostProperty); }
			set { SetProperty(AssetWarrantyCostProperty, value); }
		}


		private static PropertyInfo<string> AssetWarrantyDescProperty = RegisterProperty(new PropertyInfo<string>("AssetWarrantyDesc", "Asset Warranty Description"));
		public string AssetWarrantyDesc 
		{
			get { return GetProperty(AssetWarrantyDescProperty); }
			set { SetProperty(AssetWarrantyDescProperty, value); }
		}


		private static PropertyInfo<decimal> DeductibleCostProperty = RegisterProperty(new PropertyInfo<decimal>("DeductibleCost", "Deductible Cost"));
		public decimal DeductibleCost 
		{
			get { return GetProperty(DeductibleCostProperty); }
			set { SetProperty(DeductibleCostProperty, value); }
		}


		private static PropertyInfo<int?> AssetWarrantyVendorIDProperty = RegisterProperty(new PropertyInfo<int?>("AssetWarrantyVendorID", "Asset Warranty Vendor ID"));
		public int? AssetWarrantyVendorID 
		{
			get { return GetProperty(AssetWarrantyVendorIDProperty); }
			set { SetProperty(AssetWarrantyVendorIDProperty, value); }
		}


		private static PropertyInfo<string> ReferenceNumberProperty = RegisterProperty(new PropertyInfo<string>("ReferenceNumber", "Reference Number"));
		public string ReferenceNumber 
		{
			get { return GetProperty(ReferenceNumberProperty); }
			set { SetProperty(ReferenceNumberProperty, value); }
		}


		private static PropertyInfo<int?> DateCycleIDProperty = RegisterProperty(new PropertyInfo<int?>("DateCycleID", "Date Cycle ID"));
		public int? DateCycleID 
		{
			get { return GetProperty(DateCycleIDProperty); }
			set { SetProperty(DateCycleIDProperty, value); }
		}


		private static PropertyInfo<int> WarrantyLengthProperty = RegisterProperty(new PropertyInfo<int>("WarrantyLength", "Warranty Length"));
		public int WarrantyLength 
		{
			get { return GetProperty(WarrantyLengthProperty); }
			set { SetProperty(WarrantyLengthProperty, value); }
		}


		/// <summary>
		/// The setter stores the value after ToUtc and the getter returns it after ToLocalTime, so
		/// the field holds the converted form; the insert reads it with ReadProperty, which skips
		/// the getter, so the procedure receives that stored form.
		/// </summary>
		private static PropertyInfo<DateTime?> WarrantyDateStartDateProperty = RegisterProperty(new PropertyInfo<DateTime?>("WarrantyDateStartDate", "Warranty Date Start Date"));
		public DateTime? WarrantyDateStartDate 
		{
			get { return GetProperty(WarrantyDateStartDateProperty).ToLocalTime(); }
			set { SetProperty(WarrantyDateStartDateProperty, value.ToUtc()); }
		}


		private static PropertyInfo<int?> WarrantyStartProperty = RegisterProperty(new PropertyInfo<int?>("WarrantyStart", "Warranty Start"));
		public int? WarrantyStart 
		{
			get { return GetProperty(WarrantyStartProperty); }
			set { SetProperty(WarrantyStartProperty, value); }
		}


		private static PropertyInfo<int?> WarrantyPreviousProperty = RegisterProperty(new PropertyInfo<int?>("WarrantyPrevious", "Warranty Previous"));
		public int? WarrantyPrevious 
		{
			get { return GetProperty(WarrantyPreviousProperty); }
			set { SetProperty(WarrantyPreviousProperty, value); }
		}


		private static PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty(new PropertyInfo<int?>("AssetMeterID", "Asset Meter ID"));
		public int? AssetMeterID 
		{
			get { return GetProperty(AssetMeterIDProperty); }
			set { SetProperty(AssetMeterIDProperty, value); }
		}

		/// <summary>
		/// The three Original* properties have no setter; they hold the keys as last read from or
		/// written to the database and are compared by CheckUpdate to decide whether the duplicate
		/// check must run again.
		/// </summary>
		private static PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty(new PropertyInfo<int>("OriginalAssetID", "Original Asset ID"));
		public int OriginalAssetID 
		{
			get { return GetProperty(OriginalAssetIDProperty); }
		}

		private static PropertyInfo<int> OriginalAssetWarrantyTypeIDProperty = RegisterProperty(new PropertyInfo<int>("OriginalAssetWarrantyTypeID", "Original Asset Warranty Type ID"));
		public int OriginalAssetWarrantyTypeID 
		{
			get { return GetProperty(OriginalAssetWarrantyTypeIDProperty); }
		}

		private static PropertyInfo<int> OriginalAssetWarrantyCategoryIDProperty = RegisterProperty(new PropertyInfo<int>("OriginalAssetWarrantyCategoryID", "Original Asset Warranty Category ID"));
		public int OriginalAssetWarrantyCategoryID 
		{
			get { return GetProperty(OriginalAssetWarrantyCategoryIDProperty); }
		}
		
		/// <summary>
		/// Holds the checksum taken when the object was last loaded or saved; CheckConcurrency
		/// compares it with a fresh fetch of the row, so it must never be changed by ordinary
		/// edits.
		/// </summary>
		[NotUndoable]
		private static PropertyInfo<UInt32> Crc32Property = RegisterProperty(new PropertyInfo<UInt32>("Crc32", "Checksum"));
		public UInt32 Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		#endregion
		
		#region Validation Rules

		/// <summary>
		/// Each rule marks the object invalid while the value is out of range. Type and category
		/// IDs default to 0, so a freshly created object breaks both MinValue rules until real IDs
		/// are set.
		/// </summary>
		protected override void AddBusinessRules()
		{
			
			base.AddBusinessRules();
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(AssetWarrantyTypeIDProperty, 1));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(AssetWarrantyCategoryIDProperty, 1));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(AssetWarrantyCostProperty, decimal.Zero));
			// Cost may be 0 through 999999.99 inclusive; for example 1000000 breaks this rule,
			// while the deductible's ceiling below is one digit smaller at 99999.99.
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(AssetWarrantyCostProperty, 999999.99m));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(DeductibleCostProperty, decimal.Zero));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(DeductibleCostProperty, 99999.99m));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ReferenceNumberProperty, 20));
		}

		#endregion

		#region Factory Methods

		//FIA28-50: make empty constructor private

		private AssetWarranty()
		{
			// prevent direct creation
		}

		/// <summary>
		/// Builds an object from a reader already positioned on a row; MarkOld makes a later save
		/// run an update rather than an insert. CheckConcurrency uses it to load the current
		/// database state.
		/// </summary>
		internal AssetWarranty(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

		/// <summary>
		/// Supplies the warranty ID as the object's identity value for CSLA.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty<int>(AssetWarrantyIDProperty);
		}

		#endregion

		#region SecuredObject
		
		public static bool CanAddObject()
		{
			return AssetPermission.Check(AssetPerm.AssetWarrantyAdd);
		}

		public static bool CanGetObject()
		{
			return AssetPermission.Check(AssetPerm.AssetWarrantiesView);
		}

		public static bool CanDeleteObject()
		{
			return AssetPermission.Check(AssetPerm.AssetWarrantiesDelete);
		}

		/// <summary>
		/// Editing is gated by the same permission as adding, so a user who may add warranties may
		/// also change them.
		/// </summary>
		public static bool CanEditObject()
		{
			return AssetPermission.Check(AssetPerm.AssetWarrantyAdd);
		}

		/// <summary>
		/// Checks the add permission before any data portal call, then lets DataPortal_Create build
		/// the object and run its rules.
		/// </summary>
		public static AssetWarranty NewAssetWarranty()
		{
			
			if (!CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetWarranty"));
			
			return DataPortal.Create<AssetWarranty>();
		}

		/// <summary>
		/// Checks the view permission, then routes to DataPortal_Fetch; a missing row surfaces as a
		/// DataPortalException from that method.
		/// </summary>
		public static AssetWarranty Get(int assetWarrantyID)
		{
			
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetWarranty"));
			
			return DataPortal.Fetch<AssetWarranty>(assetWarrantyID);
		}

		/// <summary>
		/// Marked obsolete with error set, so any call to it fails to compile; deletes go through
		/// marking the object deleted and saving it.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int assetWarrantyID)
		{
			
			if (!CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetWarranty"));
			
			DataPortal.Delete<AssetWarranty>(new SingleCriteria<AssetWarranty, int>(assetWarrantyID));
		}

		/// <summary>
		/// The checks run in order: delete permission for deleted objects, add permission for new
		/// ones, then edit permission for every save. A deleted object therefore also needs edit
		/// rights, and for a new object the last check repeats the add check.
		/// </summary>
		public AssetWarranty Save()
		{
			
			if (IsDeleted && !CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetWarranty"));
			if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetWarranty"));
			if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetWarranty"));
			
			return base.Save();
		}

		#endregion

		#region Data Access
		
		/// <summary>
		/// RunLocal keeps creation where the caller is, with no database work; CheckObjectRules
		/// runs every rule at once so the broken ID rules show before any property is touched.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}

		/// <summary>
		/// Reads one row by ID; when the procedure returns no row the fetch fails with an exception
		/// instead of leaving a blank object.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", criteria));
					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (rdr.Read())
						{
							Fetch(rdr);
						}
						else
							throw new DataPortalException(ExceptionResources.AssetWarrantyGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Only the core columns are read; AssetMeterID, DateCycleID, the start date and start,
		/// length and previous values are never loaded here, so after a fetch they keep their
		/// defaults.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(AssetWarrantyIDProperty, rdr.GetInt32("AssetWarrantyID"));
			//FIA28-50: add populate AssetID property
	        LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
			LoadProperty(AssetWarrantyTypeIDProperty, rdr.GetInt32("AssetWarrantyTypeID"));
			LoadProperty(AssetWarrantyCategoryIDProperty, rdr.GetInt32("AssetWarrantyCategoryID"));
			LoadProperty(AssetWarrantyCostProperty, rdr.GetDecimal("AssetWarrantyCost"));
			LoadProperty(AssetWarrantyDescProperty, rdr.GetNullableString("AssetWarrantyDesc"));
			LoadProperty(DeductibleCostProperty, rdr.GetDecimal("DeductibleCost"));
			LoadProperty(AssetWarrantyVendorIDProperty, rdr.GetNullableInt32("AssetWarrantyVendorID"));
			LoadProperty(ReferenceNumberProperty, rdr.GetNullableString("ReferenceNumber"));
			
			// Snapshot of asset, category and type as stored, so CheckUpdate can tell whether the
			// duplicate check must run again. Insert and update refresh them after saving.
			LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
			LoadProperty(OriginalAssetWarrantyCategoryIDProperty, ReadProperty(AssetWarrantyCategoryIDProperty));
			LoadProperty(OriginalAssetWarrantyTypeIDProperty, ReadProperty(AssetWarrantyTypeIDProperty));

			// Must stay the last step so the checksum covers every value loaded above, including
			// the Original* snapshot.
			LoadProperty(Crc32Property, FieldManager.GetChecksum());
		}
		
		/// <summary>
		/// The duplicate check, the insert and the follow-up fetch all run inside one transaction
		/// scope.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				
				// Runs the duplicate check before choosing a procedure, so a duplicate is refused
				// even when neither term is set.
				CheckInsert(
					ReadProperty(AssetIDProperty),ReadProperty(AssetWarrantyCategoryIDProperty),ReadProperty(AssetWarrantyTypeIDProperty));

                // The snapshot is refreshed before the insert so that, once saved, the object's
                // keys count as unchanged and a later update skips the duplicate check unless they
                // change again.
                LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                LoadProperty(OriginalAssetWarrantyCategoryIDProperty, ReadProperty(AssetWarrantyCategoryIDProperty));
                LoadProperty(OriginalAssetWarrantyTypeIDProperty, ReadProperty(AssetWarrantyTypeIDProperty));
                // A meter term takes precedence: when AssetMeterID is set, DateCycleID and the
                // start date are not sent. When neither is set, the insert is refused.
                if (ReadProperty(AssetMeterIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyWithMeterCycleInsert"))
                    {
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetWarrantyID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyStart", ReadProperty(WarrantyStartProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyLength", ReadProperty(WarrantyLengthProperty)));
                        cmd.ExecuteNonQuery(true).CheckRowsAffected(false, ExceptionResources.AssetWarrantyNew, this);

                        // The new ID comes back through the output parameter; the checksum is
                        // taken from a fetch of the new row, so the term fields a fetch never
                        // loads stay out of it.
                        LoadProperty(AssetWarrantyIDProperty, (int)cmd.Parameters["@p_AssetWarrantyID"].Value);
                        LoadProperty(Crc32Property, Get(ReadProperty(AssetWarrantyIDProperty)).Crc32);
                    }
                }
                else if (ReadProperty(DateCycleIDProperty) != null)
                {
                    // Same shape as the meter branch, but sends the date-cycle term; the start
                    // date goes out in the stored form described on WarrantyDateStartDate.
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyWithDateCycleInsert"))
                    {
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetWarrantyID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateStartDate", ReadProperty(WarrantyDateStartDateProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyLength", ReadProperty(WarrantyLengthProperty)));
                        cmd.ExecuteNonQuery(true).CheckRowsAffected(false, ExceptionResources.AssetWarrantyNew, this);

                        LoadProperty(AssetWarrantyIDProperty, (int)cmd.Parameters["@p_AssetWarrantyID"].Value);
                        LoadProperty(Crc32Property, Get(ReadProperty(AssetWarrantyIDProperty)).Crc32);
                    }
                }
                else
                    throw new DataPortalException(ExceptionResources.AssetWarrantyNew, this);
			}
		}
		
		/// <summary>
		/// Adds the parameters shared by both inserts and the update; callers add the ID and any
		/// term parameters themselves. The update sends no term fields, so terms can only be set on
		/// insert.
		/// </summary>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyTypeID", ReadProperty(AssetWarrantyTypeIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategoryID", ReadProperty(AssetWarrantyCategoryIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCost", ReadProperty(AssetWarrantyCostProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyDesc", ReadProperty(AssetWarrantyDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DeductibleCost", ReadProperty(DeductibleCostProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyVendorID", ReadProperty(AssetWarrantyVendorIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ReferenceNumber", ReadProperty(ReferenceNumberProperty)));
			// Passes the current user's identity name to every write procedure.
			cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
		}

		/// <summary>
		/// Concurrency comes first, then the conditional duplicate check, then the write, so a
		/// stale object is refused before any key comparison or change is made.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				CheckConcurrency(ReadProperty(AssetWarrantyIDProperty));
				CheckUpdate(
					ReadProperty(AssetIDProperty), ReadProperty(AssetWarrantyCategoryIDProperty), ReadProperty(AssetWarrantyTypeIDProperty));
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyUpdate"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", ReadProperty(AssetWarrantyIDProperty)));
					// After a successful write the key snapshot and checksum are refreshed, so the
					// object can be saved again without a false concurrency error.
					cmd.ExecuteNonQuery(true).CheckRowsAffected(true, ExceptionResources.AssetWarrantyUpdate, this);
					LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
					LoadProperty(OriginalAssetWarrantyCategoryIDProperty, ReadProperty(AssetWarrantyCategoryIDProperty));
					LoadProperty(OriginalAssetWarrantyTypeIDProperty, ReadProperty(AssetWarrantyTypeIDProperty));
					// Get goes through the data portal and the view permission check, then loads
					// the updated row to take its checksum.
					LoadProperty(Crc32Property, Get(ReadProperty(AssetWarrantyIDProperty)).Crc32);
				}
			}
		}
		
		/// <summary>
		/// Deletes the row this object was loaded from by passing its own ID to DataPortal_Delete.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			DataPortal_Delete(ReadProperty(AssetWarrantyIDProperty));
		}
		
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The concurrency check uses the object's own ID and checksum, not the criteria;
				// the two match when called from DataPortal_DeleteSelf.
				CheckConcurrency(ReadProperty(AssetWarrantyIDProperty));
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", criteria));
					cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
					cmd.ExecuteNonQuery(true).CheckRowsAffected(true, ExceptionResources.AssetWarrantyDelete, this);
				}
			}
		}
		
		#endregion

		#region Business Logic
		
		#region Validation
		
		/// <summary>
		/// Any non-null scalar from the procedure counts as an existing match, so the procedure
		/// must return nothing when no warranty has that asset, category and type.
		/// </summary>
		private void CheckInsert(int assetID, int assetWarrantyCategoryID, int assetWarrantyTypeID)
		{
			bool exist = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyIsExists"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategoryID", assetWarrantyCategoryID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyTypeID", assetWarrantyTypeID));
					exist = cmd.ExecuteScalar() != null;
				}
			}
			if (exist)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		/// <summary>
		/// Loads the current row through the reader constructor, whose Fetch computes a fresh
		/// checksum; a missing row and a checksum that differs from this object's stored one each
		/// throw their own exception.
		/// </summary>
		private void CheckConcurrency(int assetWarrantyID)
		{
			AssetWarranty current = null;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));
					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (rdr.Read())
						{
							current = new AssetWarranty(rdr);
						}
					}
				}
			}
			if (object.Equals(current, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetWarranty"), this);
			// Example: if another user changed the cost after this object was fetched, the fresh
			// checksum differs from the stored Crc32 and the save is refused.
			if (!ReadProperty(Crc32Property).Equals(current.Crc32))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetWarranty"), this);
		}

		/// <summary>
		/// Compares the snapshot keys with the current ones through Function.GetChangeState; when
		/// both results report NoChange the duplicate check is skipped. For example, editing only
		/// the cost leaves all three keys equal, while moving the category from 2 to 3 reports a
		/// change and runs CheckInsert with category 3.
		/// </summary>
		private void CheckUpdate(int assetID, int assetWarrantyCategoryID, int assetWarrantyTypeID)
		{
			ChangeState assetAndCategoryChangeState = Function.GetChangeState(ReadProperty(OriginalAssetIDProperty), assetID, ReadProperty(OriginalAssetWarrantyCategoryIDProperty), assetWarrantyCategoryID);
			ChangeState assetWarrantyTypeIDChangeState = Function.GetChangeState(ReadProperty(OriginalAssetWarrantyTypeIDProperty), assetWarrantyTypeID);
			if (assetAndCategoryChangeState.Equals(ChangeState.NoChange) && assetWarrantyTypeIDChangeState.Equals(ChangeState.NoChange))
				return;
			CheckInsert(assetID, assetWarrantyCategoryID, assetWarrantyTypeID);
		}
		
		#endregion
		
		#endregion 
	}
}
