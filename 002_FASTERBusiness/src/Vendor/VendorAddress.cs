/*
 * Represents one stored vendor address as an editable CSLA business object that loads and saves
 * itself through Vendor-schema stored procedures. Callers get an instance from NewVendorAddress or
 * Get, change the settable properties, and persist it with Save. Save hands off to the insert,
 * update or self-delete method, depending on the object's state. Every load and save ends by
 * computing a checksum over the loaded fields. Update and delete first re-read the stored row
 * through GetStored and stop unless its checksum matches the one held in memory. CountryName is
 * never sent to the database and changes only when the row is re-read.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Vendor
{
	/// <summary>
	/// Provides access to VendorAddress business object interface.
	/// </summary>
	[Serializable]
	public class VendorAddress : Csla.BusinessBase<VendorAddress> {


        #region Business Properties & Methods


        /// <summary>
        /// Has no public setter; the value comes from the reader on fetch or from the insert
        /// procedure's output parameter.
        /// </summary>
        private static readonly Csla.PropertyInfo<int> VendorAddressIDProperty = RegisterProperty<int>(typeof(VendorAddress), new Csla.PropertyInfo<int>("VendorAddressID", "Vendor Address ID"));
        /// <summary>
        /// The VendorAddressID Property.
        /// </summary>
        public int VendorAddressID {
            get {
                return GetProperty(VendorAddressIDProperty);
            }
        }

        private static readonly Csla.PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(VendorAddress), new Csla.PropertyInfo<int>("VendorID", "Vendor ID"));
        /// <summary>
        /// The VendorID Property.
        /// </summary>
        public int VendorID {
            get {
                return GetProperty(VendorIDProperty);
            }
            set {
                SetProperty(VendorIDProperty, value); 
            }
        }

        private static readonly Csla.PropertyInfo<int> AddressTypeIDProperty = RegisterProperty<int>(typeof(VendorAddress), new Csla.PropertyInfo<int>("AddressTypeID", "Address Type ID"));
        /// <summary>
        /// The AddressTypeID Property.
        /// </summary>
        public int AddressTypeID {
            get {
                return GetProperty(AddressTypeIDProperty);
            }
            set {
                SetProperty(AddressTypeIDProperty, value); 
            }
        }

        /// <summary>
        /// C# forbids a member named like its enclosing type, so this property is VVendorAddress
        /// while its column and parameter are named VendorAddress.
        /// </summary>
        private static readonly Csla.PropertyInfo<string> VVendorAddressProperty = RegisterProperty<string>(typeof(VendorAddress), new Csla.PropertyInfo<string>("VVendorAddress", "V Vendor Address"));
        /// <summary>
        /// The VVendorAddress Property.
        /// </summary>
        public string VVendorAddress {
            get {
                return GetProperty(VVendorAddressProperty);
            }
            set {
                SetProperty(VVendorAddressProperty, value); 
            }
        }

        private static readonly Csla.PropertyInfo<int> CountryIDProperty = RegisterProperty<int>(typeof(VendorAddress), new Csla.PropertyInfo<int>("CountryID", "Country ID"));
        /// <summary>
        /// The CountryID Property.
        /// </summary>
        public int CountryID {
            get {
                return GetProperty(CountryIDProperty);
            }
            set {
                SetProperty(CountryIDProperty, value); 
            }
        }

        private static readonly Csla.PropertyInfo<string> VendorStateProperty = RegisterProperty<string>(typeof(VendorAddress), new Csla.PropertyInfo<string>("VendorState", "Vendor State"));
        /// <summary>
        /// The VendorState Property.
        /// </summary>
        public string VendorState {
            get {
                return GetProperty(VendorStateProperty);
            }
            set {
                SetProperty(VendorStateProperty, value); 
            }
        }

        private static readonly Csla.PropertyInfo<string> VendorCityProperty = RegisterProperty<string>(typeof(VendorAddress), new Csla.PropertyInfo<string>("VendorCity", "Vendor City"));
        /// <summary>
        /// The VendorCity Property.
        /// </summary>
        public string VendorCity {
            get {
                return GetProperty(VendorCityProperty);
            }
            set {
                SetProperty(VendorCityProperty, value); 
            }
        }

        private static readonly Csla.PropertyInfo<string> VendorZipProperty = RegisterProperty<string>(typeof(VendorAddress), new Csla.PropertyInfo<string>("VendorZip", "Vendor Zip"));
        /// <summary>
        /// The VendorZip Property.
        /// </summary>
        public string VendorZip {
            get {
                return GetProperty(VendorZipProperty);
            }
            set {
                SetProperty(VendorZipProperty, value); 
            }
        }

        /// <summary>
        /// Read-only and left out of SetValues; its value comes only from a stored row, through
        /// Fetch or ReloadCountryName.
        /// </summary>
        private static readonly Csla.PropertyInfo<string> CountryNameProperty = RegisterProperty<string>(typeof(VendorAddress), new Csla.PropertyInfo<string>("CountryName", "Country Name"));
        /// <summary>
        /// The CountryName Property.
        /// </summary>
        public string CountryName {
            get {
                return GetProperty(CountryNameProperty);
            }
        }

        /// <summary>
        /// Holds the checksum of the field values as of the last load or save; setters never change
        /// it, so CheckConcurrency can tell whether the stored row changed since then.
        /// </summary>
        [NotUndoable]
        private static readonly Csla.PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(VendorAddress), new Csla.PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// The Crc32 Property.
        /// </summary>
        public uint Crc32 {
            get {
                return GetProperty(Crc32Property);
            }
        }


		#endregion


		#region Factory Methods
		
		private VendorAddress () {
			// Prevent direct creation
		}

		/// <summary>
        /// Create a new VendorAddress object that is marked as new.
		/// </summary>
		public static VendorAddress NewVendorAddress() {
			if (!CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorAddress"));

			// Goes through DataPortal_Create, which only checks rules; VendorAddressID keeps its
			// default until an insert loads the generated value.
			return DataPortal.Create<VendorAddress>();
		}

		/// <summary>
        /// Create a new VendorAddress object that is filled with data based on
        /// the provided criteria.
		/// </summary>
        /// <param name="vendorAddressID">VendorAddressID of VendorAddress retrieved.</param>
		public static VendorAddress Get(int vendorAddressID) {
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorAddress"));

			// DataPortal_Fetch throws a DataPortalException when no row matches, so this never
			// returns null.
			return DataPortal.Fetch<VendorAddress>(vendorAddressID);
		}

		/// <summary>
		/// The obsolete attribute has error set to true, so any call to this method fails to
		/// compile.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int vendorAddressID) {
			if (!CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "VendorAddress"));

			DataPortal.Delete<VendorAddress>(new Csla.SingleCriteria<VendorAddress, System.Int32>(vendorAddressID));
		}
        


		/// <summary>
		/// Create a new VendorAddress object from the provided DataReader.
		/// </summary>
		internal VendorAddress(NullableDataReader rdr) {
			// MarkOld makes the object count as already stored; GetStored builds its comparison
			// copies through this constructor.
			MarkOld(); // this is used for read-only/static list purposes only
			Fetch(rdr);
		}


		/// <summary>
		/// CSLA uses this value as the object's identity, so it stays at its default until insert
		/// loads the generated ID.
		/// </summary>
		protected override object GetIdValue() {
			return ReadProperty(VendorAddressIDProperty);
		}


		#endregion


		#region Security Methods


		/// <summary>
		/// All four permission checks return true, so the security exceptions in the factories and
		/// Save cannot be thrown as written.
		/// </summary>
		public static bool CanAddObject() {
			return true;
		}

		public static bool CanGetObject() {
			return true;
		}

		public static bool CanDeleteObject() {
			return true;
		}

		public static bool CanEditObject() {
			return true;
		}

		#endregion


		#region Save Override


		/// <summary>
		/// Saves the object to the database.
		/// </summary>
		public new VendorAddress Save() {
			// The checks run in this order, and CanEditObject applies to every save. For example,
			// a new object must pass both CanAddObject and CanEditObject.
			if (IsDeleted && !CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "VendorAddress"));

			if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorAddress"));

			if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "VendorAddress"));


			// base.Save picks DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf from
			// IsNew and IsDeleted, and returns the object that comes back from the data portal.
			return base.Save();
        }


		#endregion


		#region Data Access


        /// <summary>
        /// Called when a new VendorAddress object is being created.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create() {
			// RunLocal keeps creation off the server; only rules are checked and no database call
			// is made.
			CheckObjectRules();
        }

		/// <summary>
		/// Loads a VendorAddress from the database.
		/// </summary>
        /// <param name="criteria">VendorAddressID of VendorAddress to load.</param>
		private void DataPortal_Fetch(int criteria)
        {

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorAddressGet")) {
				
				    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorAddressID", criteria));
				    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
					    // Only the first row is read; an empty result throws with the
					    // VendorAddressGet message instead of leaving the object blank.
					    if (rdr.Read()) {
						    Fetch(rdr);
					    } else {
						    throw new Csla.DataPortalException(ExceptionResources.VendorAddressGet, this);
					    }
				    }
			    }
            }

		}


		/// <summary>
		/// Loads the business object properties from the database.
		/// </summary>
        /// <param name="rdr">DataReader of VendorAddress to load.</param>
		private void Fetch(NullableDataReader rdr) {
			LoadProperty(VendorAddressIDProperty, rdr.GetInt32("VendorAddressID"));
			LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
			LoadProperty(AddressTypeIDProperty, rdr.GetInt32("AddressTypeID"));
            LoadProperty(VVendorAddressProperty, rdr.GetNullableString("VendorAddress"));
			LoadProperty(CountryIDProperty, rdr.GetInt32("CountryID"));
			// Uses GetString, while the other text columns use GetNullableString.
			LoadProperty(VendorStateProperty, rdr.GetString("VendorState"));
            LoadProperty(VendorCityProperty, rdr.GetNullableString("VendorCity"));
            LoadProperty(VendorZipProperty, rdr.GetNullableString("VendorZip"));
            LoadProperty(CountryNameProperty, rdr.GetNullableString("CountryName"));
			// Computed last so that it covers every loaded value. GetStored builds its copy
			// through this same method, so both checksums compared in CheckConcurrency are
			// produced the same way.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        

		/// <summary>
		/// Inserts a new VendorAddress object in the database.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert() {

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorAddressInsert")) {
				    // SetValues adds seven input parameters but no ID; the insert returns the new
				    // ID through the output parameter added next.
				    SetValues(ctx, cmd);
				    cmd.Parameters.Add(ctx.CreateOutParameter("@p_VendorAddressID", System.Data.DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorAddressNew, this);

				    // Loads the generated ID, so later updates and deletes target this row.
				    LoadProperty(VendorAddressIDProperty, (int)cmd.Parameters["@p_VendorAddressID"].Value);

				    // SetValues does not send CountryName, so it is re-read from the new row
				    // before the checksum is taken; the checksum then matches one that GetStored
				    // would compute.
				    ReloadCountryName();
				    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
			    }
            }
		}

		/// <summary>
		/// Sets the values to be stored in database.
		/// </summary>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd) {
			// Insert and update both use these parameters; update appends @p_VendorAddressID after
			// them.
			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AddressTypeID", ReadProperty(AddressTypeIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorAddress", ReadProperty(VVendorAddressProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CountryID", ReadProperty(CountryIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorState", ReadProperty(VendorStateProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorCity", ReadProperty(VendorCityProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorZip", ReadProperty(VendorZipProperty)));
		}

		/// <summary>
		/// Reads the country name stored for this address, so the checksum covers the stored value.
		/// </summary>
		private void ReloadCountryName() {
			// GetStored opens its own connection and builds a full copy, and only its CountryName
			// is used. If no row is found, the current CountryName stays.
			VendorAddress stored = GetStored(ReadProperty(VendorAddressIDProperty));
			if (stored != null)
				LoadProperty(CountryNameProperty, stored.ReadProperty(CountryNameProperty));
		}

		/// <summary>
		/// Updates in the database all changes made to the VendorAddress object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update() {

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {

			    // Runs before the update command, so a missing or changed row stops the save
			    // before anything is written.
			    CheckConcurrency(ReadProperty(VendorAddressIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorAddressUpdate")) {

				    SetValues(ctx, cmd);
				    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorAddressID", ReadProperty(VendorAddressIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorAddressUpdate, this);

				    // CountryID may have changed, so the stored CountryName is reloaded before the
				    // checksum is recomputed. The next update then compares against the values
				    // just saved.
				    ReloadCountryName();
				    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                }
			}
		}


        /// <summary>
        /// Self deletes the VendorAddress object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf() {

			// Passes the in-memory ID, so a self-delete gets the same concurrency check as a
			// delete by criteria.
			DataPortal_Delete(ReadProperty(VendorAddressIDProperty));
        }

		/// <summary>
		/// Deletes the VendorAddress object from database.
		/// </summary>
		/// <param name="criteria">vendorAddressID of the entry to be deleted.</param>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria) {

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {

			    // Throws before the delete runs if the row is gone or its checksum differs.
			    CheckConcurrency(criteria);

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorAddressDelete")) {

				    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorAddressID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorAddressDelete, this);

                }
			}
		}


		private void CheckConcurrency(int vendorAddressID) {
			// get current values from database and compare them to values in memory.
			VendorAddress current = GetStored(vendorAddressID);

			// A missing row is reported as a nonexistent entity, not as a concurrency conflict.
			if (object.Equals(current, null))
				throw new Csla.DataPortalException(string.Format(StringResources.EntityNotExist, "VendorAddress"), this);


			// The in-memory checksum dates from the last load or save, not from current edits.
			// Unsaved local changes therefore cause no mismatch, while a change to the stored row
			// since then normally does.
			if (!ReadProperty(Crc32Property).Equals(current.Crc32))
				throw new Csla.DataPortalException(string.Format(StringResources.ConcurrencyException, "VendorAddress"), this);
		}


		/// <summary>
		/// Reads the stored address through the reader constructor, or null when no row is found.
		/// </summary>
		private static VendorAddress GetStored(int vendorAddressID) {
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorAddressGet")) {
				    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorAddressID", vendorAddressID));
				    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
					    // The reader constructor marks the copy as old and computes its checksum;
					    // when no row is found this returns null, which CheckConcurrency treats as
					    // a missing entity.
					    return rdr.Read() ? new VendorAddress(rdr) : null;
				    }
			    }
			}
		}


		#endregion

    }
}
