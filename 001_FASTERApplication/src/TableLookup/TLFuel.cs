/*
 * Editable fuel lookup record built on CSLA's BusinessBase. The static factories and Save check
 * permissions and then hand off to the data portal, which calls the DataPortal_ methods below.
 * Every read, duplicate check and concurrency check goes through the faster.TLFuel_Get stored
 * procedure, and the parameters sent decide what it searches by; writes use TLFuel_Insert,
 * TLFuel_Update and TLFuel_Delete. Fetch records the loaded name and description as OriginalFuel
 * and OriginalFuelDesc, plus a checksum of the loaded fields. Updates and deletes compare that
 * checksum against a fresh read of the row, and updates use the originals to choose which
 * duplicate checks to run. After each insert or update these three values are refreshed.
 */
using System;
using System.Data;
using System.Security;
using System.Web;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Fields live in CSLA's field manager under the registered PropertyInfo objects. The public
	/// getters and setters go through GetProperty and SetProperty, which apply authorization and
	/// rules, while the data methods use LoadProperty and ReadProperty, which skip them.
	/// </summary>
	[Serializable()]
	public class TLFuel : BusinessBase<TLFuel>
	{
		#region Business Methods

		private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(new PropertyInfo<int>("FuelID", "Fuel ID"));
		private static readonly PropertyInfo<string> FuelProperty = RegisterProperty<string>(new PropertyInfo<string>("Fuel", "Fuel"));
		private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(new PropertyInfo<string>("FuelDesc", "Fuel Description"));

		public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(new PropertyInfo<string>("SpecialUse1", "Special Use 1"));
		public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(new PropertyInfo<string>("SpecialUse2", "Special Use 2"));
		public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(new PropertyInfo<string>("SpecialUse3", "Special Use 3"));
		public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(new PropertyInfo<string>("SpecialUse4", "Special Use 4"));

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		private static readonly PropertyInfo<decimal?> CarbonOutputProperty = RegisterProperty<decimal?>(new PropertyInfo<decimal?>("CarbonOutput", "Carbon Output"));

		/// <summary>
		/// Snapshot of Fuel and FuelDesc as last read from or written to the database. CheckUpdate
		/// compares the current values with these to decide which uniqueness queries to run. They
		/// have no setters, so only the data methods change them.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalFuelProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalFuel", "Orginal fuel"));
		private static readonly PropertyInfo<string> OriginalFuelDescProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalFuelDesc", "Orginal fuel desc"));

		/// <summary>
		/// Checksum taken when the row is loaded, inserted or updated. CheckConcurrency compares it
		/// with the checksum of a fresh copy read from the database.
		/// </summary>
		[NotUndoable()]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));

		public int FuelID
		{
			get { return GetProperty(FuelIDProperty); }
		}

		public string Fuel
		{
			get { return GetProperty(FuelProperty); }
			set { SetProperty(FuelProperty, value); }
		}

		public string FuelDesc
		{
			get { return GetProperty(FuelDescProperty); }
			set { SetProperty(FuelDescProperty, value); }
		}

		public string SpecialUse1
		{
			get { return GetProperty(SpecialUse1Property); }
			set { SetProperty(SpecialUse1Property, value); }
		}

		public string SpecialUse2
		{
			get { return GetProperty(SpecialUse2Property); }
			set { SetProperty(SpecialUse2Property, value); }
		}

		public string SpecialUse3
		{
			get { return GetProperty(SpecialUse3Property); }
			set { SetProperty(SpecialUse3Property, value); }
		}

		public string SpecialUse4
		{
			get { return GetProperty(SpecialUse4Property); }
			set { SetProperty(SpecialUse4Property, value); }
		}

		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
			set { SetProperty(IsObsoleteProperty, value); }
		}

		public decimal? CarbonOutput
		{
			get { return GetProperty(CarbonOutputProperty); }
			set { SetProperty(CarbonOutputProperty, value); }
		}

		public string OriginalFuel
		{
			get { return GetProperty(OriginalFuelProperty); }
		}

		public string OriginalFuelDesc
		{
			get { return GetProperty(OriginalFuelDescProperty); }
		}

		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		/// <summary>
		/// Reports FuelID as the object's identity to the CSLA base class.
		/// </summary>
		protected override object GetIdValue()
		{
			return (ReadProperty<int>(FuelIDProperty));
		}

		/// <summary>
		/// Fuel must be non-empty and at most 60 characters. A 61-character name leaves the object
		/// invalid, and CSLA's Save refuses to save an invalid object. FuelDesc and the other
		/// fields have no rules here.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			BusinessRules.AddRule(new Required(FuelProperty));

			BusinessRules.AddRule(new MaxLength(FuelProperty, 60));
		}
		#endregion

		#region Authorization Rules
		/// <summary>
		/// All four permission checks return true as written, so the SecurityException branches in
		/// the factories and in Save are not taken.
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

		#region Constructors
		/// <summary>
		/// The data portal creates instances through this non-public constructor; callers go
		/// through the factory methods.
		/// </summary>
		private TLFuel() : base()
		{
			// prevent direct creation
		}

		/// <summary>
		/// Builds an object from a reader row the caller has already advanced. MarkOld flags it as
		/// an existing row, so saving it would take the update path. CheckConcurrency uses this
		/// constructor to get a fresh copy and its checksum.
		/// </summary>
		internal TLFuel(FASTER.Application.Common.NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}
		#endregion

		#region Factory Methods
		/// <summary>
		/// Factory method. Creates a new <see cref="TLFuel"/> object.
		/// </summary>
		/// <returns>A reference to the created <see cref="TLFuel"/> object.</returns>
		public static TLFuel NewTLFuel()
		{
			if (!CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLFuel"));

            // The new object comes back from the data portal with IsNew set, so its first Save
            // goes to DataPortal_Insert.
            return DataPortal.Create<TLFuel>();
        }

		/// <summary>
		/// Factory method. Loads a <see cref="TLFuel"/> object, based on given parameters.
		/// </summary>
		/// <param name="fuelID">The FuelID parameter of the TLFuel to fetch.</param>
		/// <returns>A reference to the fetched <see cref="TLFuel"/> object.</returns>
		public static TLFuel Get(int fuelID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLFuel"));

            // An int argument makes the data portal route to DataPortal_Fetch(int), which throws
            // if no row matches.
            return DataPortal.Fetch<TLFuel>(fuelID);
        }

		/// <summary>
		/// Factory method. Deletes a <see cref="TLFuel"/> object, based on given parameters.
		/// </summary>
		/// <param name="fuelID">The Fuel ID of the TLFuel to delete.</param>
		[Obsolete("Invoke Delete_Self() instead.", true)]
        public static void Delete(int fuelID)
		{
			// The Obsolete attribute has its error flag set, so any call to this method fails to
			// compile. Removal goes through marking the object deleted and calling Save, which
			// reaches DataPortal_DeleteSelf.
			if (!CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLFuel"));

            DataPortal.Delete<TLFuel>(new SingleCriteria<TLFuel, int>(fuelID));
        }

		/// <summary>
		/// Saves this instance.
		/// </summary>
		/// <returns>A reference to the current <see cref="TLFuel"/> object.</returns>
		public new TLFuel Save()
		{
			// The checks run in order: delete permission for a deleted object, then add permission
			// for a new one, then edit permission for every save, inserts and deletes included.
			// base.Save then picks insert, update or delete from IsNew and IsDeleted and returns
			// the object the data portal hands back, which callers should use in place of this
			// one.
			if (IsDeleted && !CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLFuel"));

			if (IsNew && !CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLFuel"));

			if (!CanEditObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLFuel"));

			return base.Save();
		}

		#endregion

		#region DataAccess_Portal

		/// <summary>
		/// Looks the row up by ID and reads only the first row. If there is no row, it throws a
		/// DataPortalException with the TLFuelGet message.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			// fetch a TLFuel
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Get"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", criteria));
                    using (FASTER.Application.Common.NullableDataReader dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader()))
					{

						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.TLFuelGet, this);
					}
				}
			}
		}

        /// <summary>
        /// LoadProperty sets fields without running rules or marking the object dirty. OriginalFuel
        /// and OriginalFuelDesc are loaded from the same columns as Fuel and FuelDesc, so a freshly
        /// fetched object starts with no change to either.
        /// </summary>
        private void Fetch(FASTER.Application.Common.NullableDataReader dr)
        {
			LoadProperty(FuelProperty, dr.GetString("Fuel"));
			LoadProperty(FuelDescProperty, dr.GetString("FuelDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

			LoadProperty(OriginalFuelProperty, dr.GetString("Fuel"));
			LoadProperty(OriginalFuelDescProperty, dr.GetString("FuelDesc"));

			LoadProperty(CarbonOutputProperty, dr.GetNullableDecimal("CarbonOutput"));

			LoadProperty(FuelIDProperty, dr.GetInt32("FuelID"));
			// The SpecialUse values are assigned through their setters inside
			// BypassPropertyChecks, which suspends rule and authorization checks for these
			// assignments.
			using (BypassPropertyChecks)
			{
				SpecialUse1 = dr.GetNullableString("SpecialUse1");
				SpecialUse2 = dr.GetNullableString("SpecialUse2");
				SpecialUse3 = dr.GetNullableString("SpecialUse3");
				SpecialUse4 = dr.GetNullableString("SpecialUse4");
			}
			// The checksum is taken after all fields, including the SpecialUse values, are loaded.
			// CheckConcurrency rebuilds a fresh copy through this same method and compares the two
			// checksums, so moving this line changes which values take part in that comparison.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		/// <summary>
		/// TransactionScope puts the duplicate check, the insert and the reads that follow in one
		/// transaction. An exception from any step, including CheckInsert's duplicate error, rolls
		/// it back.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			// Save a TLFuel
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The duplicate check runs before the command is built, so a clash on name or
				// description throws before anything is written.
				CheckInsert(ReadProperty(FuelProperty), ReadProperty(FuelDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Insert"))
				{
					SetValues(ctx, cmd);
					// The procedure returns the new key through this output parameter; it is read
					// after execution and cast to int.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_FuelID", DbType.Int32));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLFuelNew, this);
					LoadProperty(FuelIDProperty, (int)cmd.Parameters["@p_FuelID"].Value);
					// Refreshing the originals and the checksum after the write makes the next
					// Save compare against the values just stored, not those from before the
					// insert.
					LoadProperty(OriginalFuelProperty, ReadProperty(FuelProperty));
					LoadProperty(OriginalFuelDescProperty, ReadProperty(FuelDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			// save the TLFuel
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// CheckConcurrency must run before the write and before Crc32 is refreshed below.
				// It compares the checksum captured at load time with one from a fresh read. It
				// throws ConcurrencyException if the row changed in between, or EntityNotExist if
				// the row is gone.
				CheckConcurrency(ReadProperty(FuelIDProperty));
				CheckUpdate(ReadProperty(FuelProperty), ReadProperty(FuelDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Update"))
				{
					// Here the key goes in as a plain input parameter, not as the output parameter
					// used on insert.
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLFuelUpdate, this);
					LoadProperty(OriginalFuelProperty, ReadProperty(FuelProperty));
					LoadProperty(OriginalFuelDescProperty, ReadProperty(FuelDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
			cmd.Parameters.Add(ctx.CreateParameter("@p_Fuel", ReadProperty(FuelProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_FuelDesc", ReadProperty(FuelDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CarbonOutput", ReadProperty(CarbonOutputProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));

			using (BypassPropertyChecks)
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSpecialUse1", SpecialUse1));
				cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSpecialUse2", SpecialUse2));
				cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSpecialUse3", SpecialUse3));
				cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSpecialUse4", SpecialUse4));
			}
		}

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the object's own FuelID, so the concurrency check in DataPortal_Delete
            // compares this object's checksum with the row as it stands now.
            DataPortal_Delete(ReadProperty(FuelIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int fuelID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A row that was changed or removed since this object was loaded stops the delete
                // with a DataPortalException before the delete command runs.
                CheckConcurrency(fuelID);

                // delete the TLFuel
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Delete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLFuelDelete, this);
                }
            }
		}

		private void CheckInsert(string fuel, string fuelDesc)
		{
			bool check = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Get"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_Fuel", fuel));

					check = (!(object.Equals(cmd.ExecuteScalar(), null)));

					if (check.Equals(false))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_FuelDesc", fuelDesc));
						cmd.Parameters["@p_Fuel"].Value = null;

						check = (!(object.Equals(cmd.ExecuteScalar(), null)));
					}
				}
			}

			if (check == true)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		/// <summary>
		/// Re-reads the row by ID into a separate TLFuel, whose Fetch computes a checksum the same
		/// way, then compares it with this object's stored Crc32. A missing row throws
		/// EntityNotExist, and differing checksums throw ConcurrencyException.
		/// </summary>
		private void CheckConcurrency(int fuelID)
		{
			TLFuel tlFuel = null;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Get"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));
                    using (FASTER.Application.Common.NullableDataReader dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
							tlFuel = new TLFuel(dr);
					}
				}
			}
			if (object.Equals(tlFuel, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLFuel"), this);

			if (ReadProperty(Crc32Property).Equals(tlFuel.Crc32).Equals(false))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLFuel"), this);
		}

		/// <summary>
		/// Runs duplicate checks only for what changed since the last load or save, as judged by
		/// Function.GetChangeState from the originals and the current values. ParamOneOnly queries
		/// by name only and ParamTwoOnly by description only. Any other state except NoChange
		/// queries by name, then by description if the name found nothing, as CheckInsert does. A
		/// match throws EntityExist.
		/// </summary>
		private void CheckUpdate(string fuel, string fuelDesc)
		{
			bool check = false;
			ChangeState cs = Function.GetChangeState(ReadProperty(OriginalFuelProperty), fuel, ReadProperty(OriginalFuelDescProperty), fuelDesc);

			// avoid checking dulplicate when user did not modify the fuel and fuelDesc value
			if (cs.Equals(ChangeState.NoChange))
				return;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Get"))
				{
					if (cs.Equals(ChangeState.ParamOneOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_Fuel", fuel));

						check = (!(object.Equals(cmd.ExecuteScalar(), null)));
					}
					else if (cs.Equals(ChangeState.ParamTwoOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_FuelDesc", fuelDesc));

						check = (!(object.Equals(cmd.ExecuteScalar(), null)));
					}
					else
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_Fuel", fuel));

						check = (!(object.Equals(cmd.ExecuteScalar(), null)));

						if (check.Equals(false))
						{
							cmd.Parameters.Add(ctx.CreateParameter("@p_FuelDesc", fuelDesc));
							cmd.Parameters["@p_Fuel"].Value = null;

							check = (!(object.Equals(cmd.ExecuteScalar(), null)));
						}

					}

				}
			}

			if (check == true)
				throw new DataPortalException(StringResources.EntityExist, this);

		}


		#endregion
	}
}
