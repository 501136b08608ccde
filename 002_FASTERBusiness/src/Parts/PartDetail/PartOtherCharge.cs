/*
 * Represents one extra charge attached to a part, which is read from and written to the database
 * through the Inventory.PartOtherCharge* stored procedures via the CSLA data portal. Reads go
 * through Fetch, which fills the managed properties from a NullableDataReader and then stores a
 * checksum of the field values in Crc32. Insert and update share SetParameters for the column
 * values. Update and delete first call CheckConcurrency, which re-reads the row and compares its
 * checksum with the one this object holds, so a row that changed after this object was loaded
 * makes the save throw.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Security.Principal;

using FASTER.Application.Common;
using FASTER.Business;
using Csla;

namespace FASTER.Business.Parts.PartDetail
{
    [Serializable]
    public class PartOtherCharge : BusinessBase<PartOtherCharge>
    {
        /// <summary>
        /// Written by the constructor and by OnDeserialized so that the runtime runs this class's
        /// static initializers, and with them every RegisterProperty call below, before the
        /// instance uses its managed properties.
        /// </summary>
        private static int _forceInit;

		#region Business Properties
		
		private static readonly PropertyInfo<int> OtherChargeIDProperty = RegisterProperty<int>(typeof(PartOtherCharge), new PropertyInfo<int>("OtherChargeID", "Other Charge ID"));
		public int OtherChargeID
		{
			get 
			{
				return GetProperty(OtherChargeIDProperty);
			}
			set 
			{ 
				SetProperty(OtherChargeIDProperty, value);
			}
		}

		private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartOtherCharge), new PropertyInfo<int>("PartID", "Part ID"));
		public int PartID
		{
			get 
			{
				return GetProperty(PartIDProperty);
			}
			set 
			{ 
				SetProperty(PartIDProperty, value);
			}
		}

		private static readonly PropertyInfo<int> OtherChargeTypeIDProperty = RegisterProperty<int>(typeof(PartOtherCharge), new PropertyInfo<int>("OtherChargeTypeID", "Other Charge Type ID"));
		public int OtherChargeTypeID
		{
			get
			{
				return GetProperty(OtherChargeTypeIDProperty);
			}
			set
			{
				SetProperty(OtherChargeTypeIDProperty, value);
			}
		}

		private static readonly PropertyInfo<decimal> OtherChargeUnitPriceProperty = RegisterProperty<decimal>(typeof(PartOtherCharge), new PropertyInfo<decimal>("OtherChargeUnitPrice", "Other Charge Unit Price"));
		public decimal OtherChargeUnitPrice
		{
			get 
			{
				return GetProperty(OtherChargeUnitPriceProperty);
			}
			set 
			{ 
				SetProperty(OtherChargeUnitPriceProperty, value);
			}
		}

		private static readonly PropertyInfo<decimal> OtherChargeTaxProperty = RegisterProperty<decimal>(typeof(PartOtherCharge), new PropertyInfo<decimal>("OtherChargeTax", "Other Charge Tax"));
		public decimal OtherChargeTax
		{
			get 
			{
				return GetProperty(OtherChargeTaxProperty);
			}
			set 
			{ 
				SetProperty(OtherChargeTaxProperty, value);
			}
		}

		/// <summary>
		/// Filled from the reader but not passed by SetParameters, so inserts and updates send only
		/// OtherChargeTypeID, and this text is refreshed only by a fetch.
		/// </summary>
		private static readonly PropertyInfo<string> OtherChargeTypeProperty = RegisterProperty<string>(typeof(PartOtherCharge), new PropertyInfo<string>("OtherChargeType", "Other Charge Type"));
		public string OtherChargeType
		{
			get
			{
				return GetProperty(OtherChargeTypeProperty);
			}
			set
			{
				SetProperty(OtherChargeTypeProperty, value);
			}
		}

		[NotUndoable()]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(PartOtherCharge), new PropertyInfo<uint>("Crc32", "Checksum"));
		/// <summary>
		/// Has no public setter and is set only through LoadProperty at the end of Fetch,
		/// DataPortal_Insert and DataPortal_Update; CheckConcurrency compares it with a copy
		/// freshly read from the database.
		/// </summary>
		public uint Crc32
		{
			get
			{
				return GetProperty(Crc32Property);
			}
		}
        #endregion

		#region Constructors

        /// <summary>
        /// Deserialization does not run the constructors, so this repeats the static-field write
        /// that the protected constructor makes.
        /// </summary>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Protected so that callers go through NewPartOtherCharge or GetPartOtherCharge and let
        /// the data portal construct the object.
        /// </summary>
        protected PartOtherCharge()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Creates an object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        internal PartOtherCharge(NullableDataReader rdr)
        {
            // MarkOld flags the object as existing rather than new, so a later Save of it goes to
            // DataPortal_Update or DataPortal_DeleteSelf instead of DataPortal_Insert.
            this.MarkOld();
            Fetch(rdr);
        }
        #endregion

		#region Authorization Rules

		/// <summary>
		/// Determines if the user is authorized
		/// to create a new object.
		/// </summary>
		/// <returns>A value indicating whether the user is authorized.</returns>
		public static bool CanAddObject()
		{
			// Each of the four Can* methods returns true for every caller, so none of the
			// SecurityException branches in the factory methods and Save is reached as written.
			return true;
		}

		/// <summary>
		/// Determines if the user is authorized
		/// to retrieve an object.
		/// </summary>
		/// <returns>A value indicating whether the user is authorized.</returns>
		public static bool CanGetObject()
		{
			return true;
		}
        
		/// <summary>
		/// Determines if the user is authorized
		/// to delete an object.
		/// </summary>
		/// <returns>A value indicating whether the user is authorized.</returns>
		public static bool CanDeleteObject()
		{
			return true;
		}

		/// <summary>
		/// Determines if the user is authorized 
		/// to edit an object.
		/// </summary>
		/// <returns>A value indicating whether the user is authorized.</returns>
		public static bool CanEditObject()
		{
			return true;
		}

		#endregion

		#region Factory Methods

        public static PartOtherCharge NewPartOtherCharge()
        {
            if (!PartOtherCharge.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartOtherCharge"));
            // DataPortal.Create runs DataPortal_Create, which is RunLocal and reads no row, so the
            // new object keeps OtherChargeID 0 until it is inserted.
            return DataPortal.Create<PartOtherCharge>();
        }

        public static PartOtherCharge GetPartOtherCharge(int otherChargeID)
        {
            if (!PartOtherCharge.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartOtherCharge"));

            // The ID becomes the criteria for DataPortal_Fetch(int), and a missing row surfaces as
            // a DataPortalException.
            return DataPortal.Fetch<PartOtherCharge>(otherChargeID);
        }

        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        public PartOtherCharge Save()
        {
            // The three checks run in order and do not exclude each other: a new object passes the
            // add check and then the edit check, and a deleted one passes the delete check and
            // then the edit check.
            if (IsDeleted && !PartOtherCharge.CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PartOtherCharge"));

            if (this.IsNew && !PartOtherCharge.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartOtherCharge"));

            if (!PartOtherCharge.CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PartOtherCharge"));

            // base.Save chooses DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf from
            // IsNew and IsDeleted, and returns the object that came back from the data portal,
            // which callers should use in place of this one.
            return base.Save();
        }
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Only the object's business rules run here; no row is read or written.
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartOtherChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used, and when there are no rows the call throws
                        // with the PartOtherChargeGet message instead of returning an empty
                        // object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.PartOtherChargeGet, this);
                    }
                }
            }
        }
        
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(OtherChargeIDProperty, rdr.GetInt32("OtherChargeID"));
            LoadProperty(OtherChargeTypeIDProperty, rdr.GetInt32("OtherChargeTypeID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(OtherChargeUnitPriceProperty, rdr.GetDecimal("OtherChargeUnitPrice"));
            LoadProperty(OtherChargeTaxProperty, rdr.GetDecimal("OtherChargeTax"));
            LoadProperty(OtherChargeTypeProperty, rdr.GetString("OtherChargeType"));

            // Must come after the six column loads because the checksum is computed from the
            // FieldManager's current values; CheckConcurrency builds a second object through this
            // same method and compares the two Crc32 values.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));

        }
        
		#region DataPortal Methods

        /// <summary>
        /// Inserts a new PartOtherCharge object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartOtherChargeInsert"))
                {
                    // The output parameter receives the ID that the stored procedure assigns, and
                    // the code reads it back once the insert has run.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_OtherChargeID", DbType.Int32));

                    SetParameters(ctx, cmd);

                    // The affected row count goes to Function.CheckRowsAffected with the
                    // PartOtherChargeNew message before the ID and checksum are loaded.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartOtherChargeNew, this);

                    // Loaded before the checksum so that the checksum on the next line includes
                    // the new ID.
                    LoadProperty(OtherChargeIDProperty, (int)cmd.Parameters["@p_OtherChargeID"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeTypeID", ReadProperty(OtherChargeTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeUnitPrice", ReadProperty(OtherChargeUnitPriceProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeTax", ReadProperty(OtherChargeTaxProperty)));

            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        /// <summary>
        /// Updates in the database all changes made to the PartOtherCharge object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("OtherChargeID DataPortal_Update");

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs before the update command and opens its own connection manager for the
                // read; if the row is gone or its checksum differs from Crc32, it throws and no
                // update is sent.
                CheckConcurrency(ReadProperty(OtherChargeIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartOtherChargeUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeID", ReadProperty(OtherChargeIDProperty)));

                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartOtherChargeUpdate, this);

                    // Recomputed so that a second save of this same instance is compared against
                    // the values just written.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }

                ApplicationContext.LocalContext.Remove("conn");
            }
        }

        private void Child_Update()
        {
            // A child save takes the same path as a root update, including the concurrency check
            // and the reload of Crc32.
            DataPortal_Update();
        }

        /// <summary>
        /// Self deletes the PartOtherCharge object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PartOtherCharge DataPortal_DeleteSelf");
            // Deletes by the object's own ID through the same path that an explicit delete by
            // criteria uses.
            DataPortal_Delete(ReadProperty(OtherChargeIDProperty));
        }

        /// <summary>
        /// Deletes the PartOtherCharge object from database.
        /// </summary>
        /// <param name="criteria">The delete criteria.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // A row that changed after this object was loaded blocks the delete, just as it
                // blocks an update.
                CheckConcurrency(criteria);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartOtherChargeDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartOtherChargeDelete, this);
                }
            }
        }

        /// <summary>
        /// Builds a second PartOtherCharge from the current database row using the reader
        /// constructor, whose Fetch computes that row's checksum, and then compares it with the
        /// Crc32 this object holds.
        /// </summary>
        private void CheckConcurrency(int otherChargeID)
        {
            PartOtherCharge existing = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartOtherChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeID", otherChargeID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            existing = new PartOtherCharge(rdr);
                        }
                    }
                }
            }

            // A missing row for the ID is reported as EntityNotExist rather than as a concurrency
            // conflict.
            if (object.Equals(existing, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "PartOtherCharge"), this);

            // The inner Equals yields a bool, and comparing that bool with false is true exactly
            // when the two checksums differ.
            if (ReadProperty(Crc32Property).Equals(existing.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "PartOtherCharge"), this);
        }
        #endregion

        #endregion
    }
}
