/*
 * Represents one fuel entry of an asset template, a row keyed by asset ID and fuel ID, as an
 * editable CSLA business object. Instances come from the static Get factory, which runs
 * DataPortal_Fetch, or from a data reader supplied by AssetTemplateFuelList, and both paths end in
 * Fetch, which loads every field, copies the key into the Original* properties and stores a
 * checksum. Insert and Update send the fields through SetValues to stored procedures, then move
 * the current key into the Original* properties and recompute the checksum, so the next update or
 * delete addresses the row by the key last saved.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetTemplateFuel : BusinessBase<AssetTemplateFuel>
    {
        #region Properties

        /// <summary>
        /// The Original* pair holds the key as last read from or written to the database, separate
        /// from AssetID and FuelID, which the caller may change; update and delete rely on it to
        /// locate the stored row.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateFuel), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(typeof(AssetTemplateFuel), new PropertyInfo<int>("FuelID", "Fuel ID"));
        private static readonly PropertyInfo<decimal> FuelCapacityProperty = RegisterProperty<decimal>(typeof(AssetTemplateFuel), new PropertyInfo<decimal>("FuelCapacity", "Fuel Capacity"));
        private static readonly PropertyInfo<int?> FuelUnitIDProperty = RegisterProperty<int?>(typeof(AssetTemplateFuel), new PropertyInfo<int?>("FuelUnitID", "Fuel Unit ID"));
        private static readonly PropertyInfo<short?> HistoryQtyReferenceProperty = RegisterProperty<short?>(typeof(AssetTemplateFuel), new PropertyInfo<short?>("HistoryQtyReference", "History Quantity Reference"));
        private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(typeof(AssetTemplateFuel), new PropertyInfo<string>("FuelDesc", "Fuel Description"));
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(AssetTemplateFuel), new PropertyInfo<string>("UnitMeasure", "Unit of Measure"));
        private static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateFuel), new PropertyInfo<int>("OriginalAssetID", "Original Asset ID"));
        private static readonly PropertyInfo<int> OriginalFuelIDProperty = RegisterProperty<int>(typeof(AssetTemplateFuel), new PropertyInfo<int>("OriginalFuelID", "Original Fuel ID"));
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetTemplateFuel), new PropertyInfo<uint>("Crc32", "Checksum"));

		public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public int FuelID
        {
            get { return GetProperty(FuelIDProperty); }
            set { SetProperty(FuelIDProperty, value); }
        }

        public decimal FuelCapacity
        {
            get { return GetProperty(FuelCapacityProperty); }
            set { SetProperty(FuelCapacityProperty, value); }
        }

        public int? FuelUnitID
        {
            get { return GetProperty(FuelUnitIDProperty); }
            set { SetProperty(FuelUnitIDProperty, value); }
        }

        public short? HistoryQtyReference
        {
            get { return GetProperty(HistoryQtyReferenceProperty); }
            set { SetProperty(HistoryQtyReferenceProperty, value); }
        }
		
        /// <summary>
        /// Read-only and set only by Fetch from the FuelDesc column, so it reflects the fuel as
        /// loaded and is never sent on save.
        /// </summary>
        public string FuelDesc
        {
            get { return GetProperty(FuelDescProperty); }            
        }

        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }

        public int OriginalAssetID
        {
            get { return GetProperty(OriginalAssetIDProperty); }
        }

        public int OriginalFuelID
        {
            get { return GetProperty(OriginalFuelIDProperty); }
        }

        /// <summary>
        /// Exposes the checksum stored by Fetch, DataPortal_Insert and DataPortal_Update; it has no
        /// setter.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Validation

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

            // FuelID must be at least 1, so a new object left at the default 0 is invalid until a
            // fuel is chosen; capacity must lie in 0 to 9999.99 inclusive, so 10000 or -1 each
            // break a rule.
            BusinessRules.AddRule(new MinValue<int>(FuelIDProperty, 1));
            BusinessRules.AddRule(new MinValue<decimal>(FuelCapacityProperty, 0));
            BusinessRules.AddRule(new MaxValue<decimal>(FuelCapacityProperty, 9999.99m));
		}
        #endregion

        #region "Factory Methods"

        private AssetTemplateFuel() { }

        /// <summary>
        /// Used when a caller already holds a reader positioned on a row; MarkOld flags the object
        /// as existing so a later save runs an update instead of an insert.
        /// </summary>
        internal AssetTemplateFuel(NullableDataReader rdr)
		{
            MarkOld();
			Fetch(rdr);
		}

        /// <summary>
        /// Same as the one-argument constructor, but with isChild true the object is marked as a
        /// child, as AssetTemplateFuelList does for each row, so it is saved through its parent
        /// list rather than on its own.
        /// </summary>
        internal AssetTemplateFuel(NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            Fetch(rdr);
            
            if (isChild.Equals(true))
            {
                MarkAsChild();
            }
        }

        /// <summary>
        /// The identity combines the asset ID with the fuel description, not the fuel ID; asset 12
        /// with description Diesel gives 12:Diesel.
        /// </summary>
        protected override object GetIdValue()
		{
            return string.Format("{0}:{1}", ReadProperty(AssetIDProperty), ReadProperty(FuelDescProperty));
		}

        /// <summary>
        /// Each of the four permission checks returns true, so the SecurityException branches in
        /// the factories and in Save are not taken as written.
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
        /// Creates a new object through the data portal; it starts out new, so its first save
        /// inserts.
        /// </summary>
        public static AssetTemplateFuel NewAssetFuel()
        {
            if (!CanAddObject())
               throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateFuel"));
			return DataPortal.Create<AssetTemplateFuel>();
        }

        /// <summary>
        /// Loads a single row by its full key; DataPortal_Fetch throws if no row matches.
        /// </summary>
        public static AssetTemplateFuel Get(int assetID, int fuelID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateFuel"));
            return DataPortal.Fetch<AssetTemplateFuel>(new Criteria(assetID, fuelID));
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to this method fails to compile.
        /// </summary>
        [Obsolete("Invoke " + nameof(Delete) + "_Self() instead.", true)]
        public static void Delete(int assetID, int fuelID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateFuel"));
            DataPortal.Delete<AssetTemplateFuel>(new Criteria(assetID, fuelID));
        }

        /// <summary>
        /// Checks delete permission for a deleted object, add permission for a new one and edit
        /// permission in every case, then lets CSLA choose insert, update or delete from the
        /// object's state; the caller should keep the object returned.
        /// </summary>
        public AssetTemplateFuel Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateFuel"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateFuel"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateFuel"));

            return base.Save();
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Carries the two key values to DataPortal_Fetch and DataPortal_Delete; the data portal
        /// picks the fetch or delete method whose parameter type matches this class.
        /// </summary>
        [Serializable()]
        private class Criteria
        {	
			
			private readonly int _assetID;
            
			private readonly int _fuelID;
            
			
            public int AssetID
            {
                get { return _assetID; }
            }
			
            public int FuelID
            {
                get { return _fuelID; }
            }


			public Criteria(int assetID, int fuelID)
            {
                _assetID = assetID;
                _fuelID = fuelID;

            }
        }
        #endregion

        #region Data Access Methods

        /// <summary>
        /// Only the first row returned is read; if the procedure returns no row, a
        /// DataPortalException is thrown rather than leaving an empty object.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {		
			// reading
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", criteria.FuelID));
					
					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
						    Fetch(rdr);
					    else
						    throw new DataPortalException(ExceptionResources.AssetFuelGet, this);
		            }
	            }
            }
        }

        /// <summary>
        /// Runs inside a TransactionScope, so a failure in the procedure call or the row-count
        /// check leaves nothing committed. The original key and checksum are refreshed only after
        /// the row-count check returns, so they describe the row as written.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			// inserting
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelInsert"))
				{
					SetValues(ctx, cmd);
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetFuelNew, this);
					LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
					LoadProperty(OriginalFuelIDProperty, ReadProperty(FuelIDProperty));
					// update crc
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}
		
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			// updating
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelUpdate"))
				{
					SetValues(ctx, cmd);
					// Sends the asset and fuel IDs as last loaded so the procedure can find the row
					// even when AssetID or FuelID has been changed.
					cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalFuelID", ReadProperty(OriginalFuelIDProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalAssetID", ReadProperty(OriginalAssetIDProperty)));
					// After a successful update the current key becomes the original key, so a
					// second update finds the row under its new key; changing FuelID from 3 to 5
					// sends original 3 with new 5, then stores 5 as the original.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetFuelUpdate, this);
					LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
					LoadProperty(OriginalFuelIDProperty, ReadProperty(FuelIDProperty));
					// update crc
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
        }

		/// <summary>
		/// Shared by insert and update to bind the current editable fields; the read-only
		/// description and unit of measure are not sent. DataPortal_Update adds the two
		/// original-key parameters after these.
		/// </summary>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_FuelCapacity", ReadProperty(FuelCapacityProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_FuelUnitID", ReadProperty(FuelUnitIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryQtyReference", ReadProperty(HistoryQtyReferenceProperty)));
        }

        /// <summary>
        /// Deletes by the original key, not the current one, so a deleted object whose IDs were
        /// edited still removes the row it was loaded from.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(new Criteria(ReadProperty(OriginalAssetIDProperty), ReadProperty(OriginalFuelIDProperty)));
        }

        /// <summary>
        /// Child path taken when the object belongs to a parent list and is removed from it; it
        /// deletes exactly as DataPortal_DeleteSelf does.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            DataPortal_Delete(new Criteria(ReadProperty(OriginalAssetIDProperty), ReadProperty(OriginalFuelIDProperty)));
        }

        /// <summary>
        /// Removes one row by asset ID and fuel ID and passes the affected-row count to
        /// Function.CheckRowsAffected.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Criteria criteria)
        {		
			// deleting	
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelDelete"))
				{
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", criteria.FuelID));
					
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetFuelDelete, this);
				}
			}
        }

        /// <summary>
        /// Shared by both reader constructors and DataPortal_Fetch. AssetID and FuelID are read a
        /// second time into the original-key properties, and the checksum is computed last so it
        /// covers every value just loaded. FuelUnitID, HistoryQtyReference and UnitMeasure use the
        /// nullable getters, so NULL columns load as null.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
		{
			// load values
			LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
			LoadProperty(FuelIDProperty, rdr.GetInt32("FuelID"));
			LoadProperty(FuelCapacityProperty, rdr.GetDecimal("FuelCapacity"));
			LoadProperty(FuelUnitIDProperty, rdr.GetNullableInt32("FuelUnitID"));
			LoadProperty(HistoryQtyReferenceProperty, rdr.GetNullableInt16("HistoryQtyReference"));
			LoadProperty(FuelDescProperty, rdr.GetString("FuelDesc"));
			LoadProperty(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));
			LoadProperty(OriginalAssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(OriginalFuelIDProperty, rdr.GetInt32("FuelID"));
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}
		
		private void CheckInsert(int assetID, int fuelID)
		{
			bool exist = false;
			
			// check if primary key exists when inserting new record
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
					exist = !Equals(cmd.ExecuteScalar(), null);
					
					if (exist.Equals(false))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));
						cmd.Parameters["@p_AssetID"].Value = null;
						exist = !Equals(cmd.ExecuteScalar(), null);
					}
				}
			}
			
			if (exist)
				throw new DataPortalException(StringResources.EntityExist, this);	
		}	
		
		private void CheckConcurrency(int assetID, int fuelID)
		{
			AssetFuel obj = null;
			
			// check if the record to be updated or deleted has been updated by other user
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));
					
					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
					    if (rdr.Read())
						    obj = new AssetFuel(rdr);
	                }
	            }
            }
			
			if (Equals(obj, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetFuel"), this);	
			
			if (!ReadProperty(Crc32Property).Equals(obj.Crc32))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetFuel"), this);
		}					
		
		private void CheckUpdate(int assetID, int fuelID)
		{
			bool exist = false;
			ChangeState state = Function.GetChangeState(ReadProperty(OriginalAssetIDProperty), assetID, ReadProperty(OriginalFuelIDProperty), fuelID);
			
			// primary key not change
			if (state.Equals(ChangeState.None))
				return;
			
			// check if primary key exists 
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelGet"))
				{
					
					if (state.Equals(ChangeState.ParamOneOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
						exist = !Equals(cmd.ExecuteScalar(), null);						
					}
					
					else if (state.Equals(ChangeState.ParamTwoOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));
						exist = !Equals(cmd.ExecuteScalar(), null);						
					}
					
					else
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
						exist = !Equals(cmd.ExecuteScalar(), null);
						
						if (exist.Equals(false))
						{
							cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));
							cmd.Parameters["@p_AssetID"].Value = null;
							exist = !Equals(cmd.ExecuteScalar(), null);
					    }
					}
				}
			}
			
			if (exist)
				throw new DataPortalException(StringResources.EntityExist, this);	
		}	                           
        
        #endregion
    }
}
