/*
 * VendorFuelCost is a CSLA business object for one vendor fuel cost row, read through the
 * Vendor.VendorFuelCostGet stored procedure and written back through Vendor.VendorFuelCostUpdate.
 * Every property except IsObsolete is read-only and filled by Fetch, which finishes by storing a
 * checksum of the loaded field values in Crc32. Save goes through the CSLA data portal; for an
 * existing object, DataPortal_Update first re-reads the row and compares its checksum with the
 * stored one, so the update is refused if the row changed since this copy was loaded. Dates are
 * kept as read from the database and converted to local time only in the getters.
 */
using System;
using System.Data;
using System.Text;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Vendor
{
    [Serializable]
	public class VendorFuelCost : BusinessBase<VendorFuelCost>
    {
        #region Business Methods
        #region Properties

		private static readonly PropertyInfo<int> VendorFuelCostIDProperty = RegisterProperty<int>(c => c.VendorFuelCostID);
		public int VendorFuelCostID
		{
			get { return GetProperty<int>(VendorFuelCostIDProperty); }
		}


        private static readonly PropertyInfo<int> VendorFuelIDProperty = RegisterProperty<int>(c => c.VendorFuelID);
        public int VendorFuelID
        {
            get { return GetProperty<int>(VendorFuelIDProperty); }
        }

        private static readonly PropertyInfo<decimal> FuelCostProperty = RegisterProperty<decimal>(c => c.FuelCost);
		public decimal FuelCost
		{
			get { return GetProperty<decimal>(FuelCostProperty); }
		}

        private static readonly PropertyInfo<DateTime> FuelCostDateProperty = RegisterProperty<DateTime>(c => c.FuelCostDate);
		public DateTime FuelCostDate
		{
            // The stored value is returned through Function.ToLocalTime on every read, so
            // LoadProperty calls elsewhere in this class put in the database value unchanged and
            // only callers see the converted one.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime>(FuelCostDateProperty)); }
		}

        private static readonly PropertyInfo<int> UnitIDProperty = RegisterProperty<int>(c => c.UnitID);
		public int UnitID
		{
			get { return GetProperty<int>(UnitIDProperty); }
		}

		private static readonly PropertyInfo<int> VendorFuelSitePumpIDProperty = RegisterProperty<int>(c => c.VendorFuelSitePumpID);
		public int VendorFuelSitePumpID
		{
			get { return GetProperty<int>(VendorFuelSitePumpIDProperty); }
		}

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
		public bool IsObsolete
		{
			get { return GetProperty<bool>(IsObsoleteProperty); }
			set { SetProperty<bool>(IsObsoleteProperty, value); }
		}

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
		public DateTime CreatedDate
		{
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
		}

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
		public DateTime ModifiedDate
		{
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
		}

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
		public int CreatedUserID
		{
			get { return GetProperty<int>(CreatedUserIDProperty); }
		}

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
		public int ModifiedUserID
		{
			get { return GetProperty<int>(ModifiedUserIDProperty); }
		}

		private static readonly PropertyInfo<string> FuelProperty = RegisterProperty<string>(c => c.Fuel);
		public string Fuel
		{
			get { return GetProperty<string>(FuelProperty); }
		}

		private static readonly PropertyInfo<string> FuelSiteProperty = RegisterProperty<string>(c => c.FuelSite);
		public string FuelSite
		{
			get { return GetProperty<string>(FuelSiteProperty); }
		}

		private static readonly PropertyInfo<string> FuelPumpProperty = RegisterProperty<string>(c => c.FuelPump);
		public string FuelPump
		{
			get { return GetProperty<string>(FuelPumpProperty); }
		}

		private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(c => c.UnitMeasure);
		public string UnitMeasure
		{
			get { return GetProperty<string>(UnitMeasureProperty); }
		}

		/// <summary>
		/// Checksum of the field values, set at the end of Fetch and again after an update;
		/// CheckConcurrency compares it with the checksum of a freshly read copy.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
		public uint Crc32
		{
			get { return GetProperty<uint>(Crc32Property); }
		}

        #endregion
        #region Constructors
		private VendorFuelCost()
		{

		}

		/// <summary>
		/// MarkOld comes before Fetch so the object counts as existing, not new; CheckConcurrency
		/// uses this constructor to build a current copy from an open reader.
		/// </summary>
		internal VendorFuelCost(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

        #endregion
        #region Authorization Rules
		/// <summary>
		/// These authorization checks return true unconditionally, so the SecurityException
		/// branches in the factory methods and Save pass as written.
		/// </summary>
		public static bool CanAddObject()
		{
			return true;
		}

		public static bool CanGetObject()
		{
			return true;
		}

		public static bool CanEditObject()
		{
			return true;
		}

        #endregion
    	#region Factory Methods
        public static VendorFuelCost NewVendorFuelCost()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorFuelCost"));
            // DataPortal_Create is marked RunLocal, so creation runs in the calling process.
            return DataPortal.Create<VendorFuelCost>();
        }

        public static VendorFuelCost Get(int VendorFuelCostID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelCost"));
            // The id is passed as a bare int, which the data portal matches to
            // DataPortal_Fetch(int criteria).
            return DataPortal.Fetch<VendorFuelCost>(VendorFuelCostID);
        }

        public VendorFuelCost Save()
        {
            // A new object needs add permission, and both new and existing objects need edit
            // permission before saving.
            if (this.IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorFuelCost"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "VendorFuelCost"));

            // The CSLA data portal returns the saved instance, so callers should keep the returned
            // object rather than this one.
            return base.Save();
        }
        #endregion
        #region Data Access


		/// <summary>
		/// Holds a single vendor fuel cost id as fetch criteria.
		/// </summary>
		[Serializable]
		private class Criteria
		{			
			private readonly int _vendorFuelCostID;
			public int VendorFuelCostID
			{
				get { return _vendorFuelCostID; }
			}

		    public Criteria(int vendorFuelCostID)
			{	
				_vendorFuelCostID = vendorFuelCostID;
			}
		}

		[RunLocal]
		protected override void DataPortal_Create()
		{
			// Only the creating user is set here; all other properties keep their defaults until
			// saved.
			LoadProperty<int>(CreatedUserIDProperty, Function.GetCurrentUserID());
			CheckObjectRules();			
		}

		/// <summary>
		/// Exactly one row is expected; if the procedure returns none, a DataPortalException with
		/// VendorFuelCostInfoGet is thrown and no properties are loaded.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelCostGet"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_VendorFuelCostID", criteria));
					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (rdr.Read())
						{
							Fetch(rdr);
						}
						else
                            throw new DataPortalException(ExceptionResources.VendorFuelCostInfoGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Maps the columns of the current reader row onto the properties; the reader must already
		/// be positioned on a row by the caller.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
            LoadProperty(VendorFuelCostIDProperty, rdr.GetInt32("VendorFuelCostID"));
            LoadProperty(VendorFuelIDProperty, rdr.GetInt32("VendorFuelID"));
			LoadProperty(FuelCostProperty, rdr.GetDecimal("FuelCost"));
			LoadProperty(FuelCostDateProperty, rdr.GetDateTime("FuelCostDate"));
			LoadProperty(UnitIDProperty, rdr.GetInt32("UnitID"));
			LoadProperty(VendorFuelSitePumpIDProperty, rdr.GetInt32("VendorFuelSitePumpID"));
			LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
			LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
			LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
			LoadProperty(FuelProperty, rdr.GetString("Fuel"));
			LoadProperty(FuelSiteProperty, rdr.GetString("FuelSite"));
			LoadProperty(FuelPumpProperty, rdr.GetString("FuelPump"));
			LoadProperty(UnitMeasureProperty, rdr.GetString("UnitMeasure"));
			// The checksum is taken from FieldManager after every other field is loaded, so it
			// must stay the last step or it would miss fields.
			LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
		}
			

		/// <summary>
		/// The concurrency check, the update and the rows-affected check all run inside one
		/// TransactionScope, so an exception thrown by any of them rolls the work back.
		/// </summary>
		[Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
            try
            {
                Logger.Info("Vendor Fuel Cost DataPortal_Update");
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    // Runs before the update command is built; it throws if the row is gone or its
                    // checksum differs from this object's Crc32.
                    CheckConcurrency(ReadProperty<int>(VendorFuelCostIDProperty));

                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelCostUpdate"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_VendorFuelCostID", ReadProperty<int>(VendorFuelCostIDProperty)));
                        SetParameters(cm, cmd);
                        // Function.CheckRowsAffected is given the ExecuteNonQuery count, a flag
                        // and the VendorFuelCostUpdate resource for its error.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VendorFuelCostUpdate, this);
                        // @p_ModifiedDate is an output parameter added by SetParameters, and it is
                        // only filled after the command has run.
                        LoadProperty<DateTime>(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                        // The checksum is taken again after ModifiedUserID and ModifiedDate
                        // change, so a later save from this instance is compared against the row
                        // as just written rather than the earlier one.
                        LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
		}

		/// <summary>
		/// ModifiedUserID is set to the current user before it is read into its parameter. Only
		/// IsObsolete and ModifiedUserID are sent as inputs, so the other properties are never
		/// written by this update.
		/// </summary>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			LoadProperty<int>(ModifiedUserIDProperty, Function.GetCurrentUserID());
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
			cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
		}

		/// <summary>
		/// Reads the row again through the internal constructor, whose Fetch computes a checksum
		/// from the values now in the database.
		/// </summary>
		private void CheckConcurrency(int vendorFuelCostID)
		{
			VendorFuelCost current = null;
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelCostGet"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_VendorFuelCostID", vendorFuelCostID));
					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (rdr.Read())
						{
							current = new VendorFuelCost(rdr);							
						}
					}
				}
			}

            // No row for the id means it was deleted since loading, which is reported as
            // EntityNotExist rather than a concurrency conflict.
            if (Object.Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "VendorFuelCost"), this);

			// The stored Crc32 is compared as it is, not recomputed from current edits, so
			// changing IsObsolete locally does not cause a mismatch; only a change to the database
			// row since loading does.
			if (ReadProperty<uint>(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "VendorFuelCost"), this);
		}

        #endregion
        #endregion
    }
}
