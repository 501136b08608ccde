/*
 * Holds one asset log entry and inserts it into the database; it can be created and inserted but
 * not fetched or updated. NewAssetLog creates the object through the data portal. The caller sets
 * the vendor security ID, organisation and transaction date, and Save sends a new object to
 * DataPortal_Insert. The insert first uses CheckInsert to make sure no row exists for the current
 * ID. It then runs the insert procedure, loads the generated ID and date from output parameters,
 * and takes a checksum of the loaded fields.
 */
using System;
using System.Data;
using Csla;
using System.ComponentModel.DataAnnotations;
using FASTER.Application.Common;

namespace FASTER.Business.Services
{
	[Serializable]
	public class AssetLog : BusinessBase<AssetLog>
	{

		#region  Business Methods 


        /// <summary>
        /// Has no setter, so the value comes only from the insert procedure's output parameter;
        /// until then it stays at the int default of 0.
        /// </summary>
        private static readonly PropertyInfo<int> AssetLogIDProperty = RegisterProperty<int>(c => c.AssetLogID);
        public int AssetLogID
        {
            get { return GetProperty(AssetLogIDProperty); }
        }

        private static readonly PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        public int VendorSecurityID
        {
            get
            {
                return GetProperty(VendorSecurityIDProperty);
            }
            set
            {
                SetProperty(VendorSecurityIDProperty, value);
            }
        }

        private static readonly PropertyInfo<string> AssetOrganisationProperty = RegisterProperty<string>(c => c.AssetOrganisation);
        public string AssetOrganisation
        {
            get
            {
                return GetProperty(AssetOrganisationProperty);
            }
            set
            {
                SetProperty(AssetOrganisationProperty, value);
            }
        }

        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);
        public DateTime TransactionDate
        {
            // The field holds UTC: the setter converts with ToUtc and the getter converts back
            // with Function.ToLocalTime, so callers always see local time.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
            set { SetProperty(TransactionDateProperty, value.ToUtc()); }
        }

        /// <summary>
        /// Excluded from undo snapshots, so cancelling edits does not bring back an earlier
        /// checksum.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
		#endregion

		#region  Constructors 


		private AssetLog() {}//Prevent direct creation

		#endregion
		
		#region  Factory Methods 

		/// <summary>
		/// Always returns true, so the permission guards in NewAssetLog and Save never throw as
		/// written.
		/// </summary>
		public static bool CanAddObject()
		{
			return true;
		}


		public static AssetLog NewAssetLog()
		{
			if (!CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "AssetLog"));
			}
			return DataPortal.Create<AssetLog>();
		}

		/// <summary>
		/// Checks add permission only when the object is new, then hands off to the CSLA save,
		/// which routes a new object to DataPortal_Insert.
		/// </summary>
		public AssetLog Save()
        {
            if (IsNew && !CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "AssetLog"));
			}
            return base.Save();
        }
		#endregion

		#region  Server Side Code 


		/// <summary>
		/// RunLocal keeps creation on the calling side without a server trip; it only runs the
		/// object-level rules on the empty object.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}

        /// <summary>
        /// The insert procedure runs inside a TransactionScope, so its work is rolled back if a
        /// later step in this method throws.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
            using (FASTER.Application.Common.ZennotiaConnectionManager sqlManager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Passes the ID the object holds now; if the get procedure finds any row for it,
                // the insert stops with EntityExist.
                CheckInsert(this.ReadProperty(AssetLogIDProperty));
                using (FASTER.Application.Common.CommandWrapper command = sqlManager.CreateCommand(CommandType.StoredProcedure, "WebService.AssetLogInsert"))
                {
                    // The output parameter names added here must match the ones read back below,
                    // or the lookups by name fail.
                    SetParameters(sqlManager, command);
                    FASTER.Application.Common.Function.CheckRowsAffected(command.ExecuteNonQuery(), true, FASTER.Application.Common.ExceptionResources.AssetLogNew, this);
                    // The ID and transaction date the procedure returns are loaded back before the
                    // checksum is taken from the fields in memory.
                    LoadProperty(AssetLogIDProperty, Convert.ToInt32(((IDataParameter)command.Parameters["@p_AssetLogID"]).Value));
                    LoadProperty(TransactionDateProperty, Convert.ToDateTime(((IDataParameter)command.Parameters["@p_TransactionDate"]).Value));
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
                }
            }
		}

        /// <summary>
        /// Reads the two input values with ReadProperty, which skips authorization checks, then
        /// adds the transaction date and new ID as output parameters for the procedure to fill.
        /// </summary>
        private void SetParameters(FASTER.Application.Common.ZennotiaConnectionManager ctx, FASTER.Application.Common.CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", this.ReadProperty(VendorSecurityIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetOrganisation", this.ReadProperty(AssetOrganisationProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_TransactionDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetLogID", DbType.Int32));
        }
		#endregion

		#region  Common Routines 

		/// <summary>
		/// Runs the get procedure for the given ID and treats any non-null first column as an
		/// existing row, which throws EntityExist; a null result lets the insert continue.
		/// </summary>
		private void CheckInsert(int assetLog)
		{
			bool executeValue = false;
            using (FASTER.Application.Common.ZennotiaConnectionManager sqlManager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (FASTER.Application.Common.CommandWrapper command = sqlManager.CreateCommand(CommandType.StoredProcedure, "WebService.AssetLogGet"))
                {
                    command.Parameters.Add(sqlManager.CreateParameter("@p_AssetLogID", assetLog));
                    executeValue = object.Equals(command.ExecuteScalar(), null).Equals(false);
                }
            }

			if (executeValue)
			{
				throw new DataPortalException(FASTER.Application.Common.StringResources.EntityExist, this);
			}
		}
		#endregion
		
	}
}
