/*
 * Represents one layout row of a fuel import configuration (field, start position, optional
 * length, format, obsolete flag) and moves it between the object and the database through stored
 * procedures. Every read goes through Fetch, which fills the properties from a reader row and then
 * stores a checksum over them. Inserts and updates send the editable values through SetValues and
 * then refetch the saved row by ID to refresh that checksum. The root update and delete paths call
 * CheckConcurrency first, which rereads the row and rejects the save when its checksum differs
 * from the one this object holds.
 */
using System;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;

namespace FASTER.Business.Fuel
{
	[Serializable]
	public class FuelImportLayout : BusinessBase<FuelImportLayout>
	{
		#region Business Properties

		/// <summary>
		/// Key of the row; it is exposed read-only and is loaded only from a reader in Fetch or
		/// from the insert procedure's output parameter.
		/// </summary>
		private static readonly PropertyInfo<int> FuelImportLayoutIDProperty = RegisterProperty<int>(
			new PropertyInfo<int>("FuelImportLayoutID", "Fuel Import Layout ID"));

		/// <summary>
		/// Read with the row, but SetValues does not send it, so inserts and updates do not write
		/// this value.
		/// </summary>
		public static readonly PropertyInfo<string> FieldDescProperty = RegisterProperty<string>(c => c.FieldDesc);

		private static readonly PropertyInfo<int> FuelImportConfigurationIDProperty = RegisterProperty<int>(
			new PropertyInfo<int>("FuelImportConfigurationID", "Fuel Import Configuration ID"));

		private static readonly PropertyInfo<int> FieldIDProperty = RegisterProperty<int>(
			new PropertyInfo<int>("FieldID", "Field ID"));

		private static readonly PropertyInfo<string> FieldFormatProperty = RegisterProperty<string>(
			new PropertyInfo<string>("FieldFormat", "Field Format"));

		/// <summary>
		/// Nullable because the reader column may be null; the value is passed to the procedures as
		/// it stands.
		/// </summary>
		private static readonly PropertyInfo<int?> LengthValueProperty = RegisterProperty<int?>(
			new PropertyInfo<int?>("LengthValue", "Length Value"));

		private static readonly PropertyInfo<int> StartValueProperty = RegisterProperty<int>(
			new PropertyInfo<int>("StartValue", "Start Value"));

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(
			new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(
			new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(
			new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(
			new PropertyInfo<int>("CreatedUserID", "Creatred User ID"));

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(
			new PropertyInfo<int>("ModifiedUserID", "Modified By User ID"));

		/// <summary>
		/// Checksum that CheckConcurrency compares with a fresh read of the row; it has no setter
		/// and changes only through LoadProperty.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(
			new PropertyInfo<uint>("Crc32", "Checksum"));

		public int FuelImportLayoutID
		{
			get { return GetProperty(FuelImportLayoutIDProperty); }
		}

		public int FuelImportConfigurationID
		{
			get { return GetProperty(FuelImportConfigurationIDProperty); }
			set { SetProperty(FuelImportConfigurationIDProperty, value); }
		}

		public int FieldID
		{
			get { return GetProperty(FieldIDProperty); }
			set { SetProperty(FieldIDProperty, value); }
		}

		public string FieldFormat
		{
			get { return GetProperty(FieldFormatProperty); }
			set { SetProperty(FieldFormatProperty, value); }
		}

		public int? LengthValue
		{
			get { return GetProperty(LengthValueProperty); }
			set { SetProperty(LengthValueProperty, value); }
		}

		public int StartValue
		{
			get { return GetProperty(StartValueProperty); }
			set { SetProperty(StartValueProperty, value); }
		}

		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
			set { SetProperty(IsObsoleteProperty, value); }
		}

		/// <summary>
		/// The stored value is kept as it came from the reader or an output parameter; only this
		/// getter converts it with Function.ToLocalTime.
		/// </summary>
		public DateTime CreatedDate
		{
			get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
		}

		public DateTime ModifiedDate
		{
			get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
		}

		public int CreatedUserID
		{
			get { return GetProperty(CreatedUserIDProperty); }
		}

		public int ModifiedUserID
		{
			get { return GetProperty(ModifiedUserIDProperty); }
		}

		public string FieldDesc
		{
			get { return GetProperty(FieldDescProperty); }
			set { SetProperty(FieldDescProperty, value); }
		}

		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		#endregion

		#region Private constructor

		/// <summary>
		/// DataPortal builds instances through this constructor; callers go through the factory
		/// methods.
		/// </summary>
		private FuelImportLayout()
		{
			/* require use of factory method */
		}

		#endregion

		#region Internal constructor

		/// <summary>
		/// Used by CheckConcurrency to build a copy of the stored row, of which only Crc32 is read;
		/// MarkOld flags it as existing and Fetch fills it and computes the checksum.
		/// </summary>
		internal FuelImportLayout(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

		#endregion

		#region Business Methods

		/// <summary>
		/// New items all report the default ID 0 until an insert loads the generated key.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(FuelImportLayoutIDProperty);
		}

		#endregion

		#region  Factory Methods

		/// <summary>
		/// Permission hooks consulted by the factory methods; each of the four returns true, so the
		/// SecurityException branches are not reached.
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
		/// Runs Child_Create, which records the current user as creator; the item stays new, so its
		/// parent's save inserts it.
		/// </summary>
		public static FuelImportLayout
			NewFuelImportLayout()
		{
			if (!CanAddObject())
				throw new System.Security.SecurityException(
					string.Format(ExceptionResources.ObjectAddNotAllowed, "FuelImportLayout"));
			return DataPortal.CreateChild<FuelImportLayout>();
		}

		/// <summary>
		/// Used by the list fetch; Child_Create(NullableDataReader) marks the result old, so saving
		/// it runs an update rather than an insert.
		/// </summary>
		internal static FuelImportLayout
			NewFuelImportLayout(NullableDataReader rdr)
		{
			if (!CanAddObject())
				throw new System.Security.SecurityException(
					string.Format(ExceptionResources.ObjectAddNotAllowed, "FuelImportLayout"));
			return DataPortal.CreateChild<FuelImportLayout>(rdr);
		}

		/// <summary>
		/// Root fetch by ID; an unknown ID throws a DataPortalException. The insert and update
		/// methods also call this to read back the stored checksum.
		/// </summary>
		public static FuelImportLayout Get(int fuelImportLayoutID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(
					string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportLayout"));
			return DataPortal.Fetch<FuelImportLayout>(fuelImportLayoutID);
		}

		#endregion

		#region Data Access

		#region Common

		protected override void Child_Create()
		{
			base.Child_Create();
			// Set at creation because both insert paths send this value as @p_CreatedUserID.
			LoadProperty(CreatedUserIDProperty, (ApplicationContext.User.Identity as ZENNOTIAIdentity).UserId);
		}

		private void Child_Create(NullableDataReader rdr)
		{
			base.Child_Create();
			LoadProperty(CreatedUserIDProperty, (ApplicationContext.User.Identity as ZENNOTIAIdentity).UserId);
			Fetch(rdr);
			// Rows read from the database are existing records and must update rather than insert
			// on save; marked old after Fetch, so the FieldDesc setter does not leave them changed.
			MarkOld();
		}

		/// <summary>
		/// Loads one row by key; when Read finds no row it throws instead of returning an empty
		/// object.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", criteria));
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.FuelImportLayoutGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Root save path: CheckConcurrency runs before the update command is built, so a checksum
		/// mismatch throws before anything is written.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			Logger.Info("FuelImportLayout DataPortal_Update");
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// check concurrency
				CheckConcurrency(ReadProperty(FuelImportLayoutIDProperty));

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutUpdate"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID",
						ReadProperty(FuelImportLayoutIDProperty)));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportLayoutUpdate,
						this);

					// @p_ModifiedDate is the output parameter added in SetValues, holding the
					// value the procedure stored.
					LoadProperty(ModifiedDateProperty, cmd.Parameters["@p_ModifiedDate"].Value);
					// Refreshing the checksum after the save keeps the next concurrency check from
					// failing against our own write. It is taken from the stored row, as
					// CheckConcurrency reads it, so the FieldDesc this object does not refresh (none
					// on a new item, the old field's after a field change) cannot make it differ.
					LoadProperty(Crc32Property, DataPortal.Fetch<FuelImportLayout>(ReadProperty(FuelImportLayoutIDProperty)).Crc32);
				}
			}
		}

		/// <summary>
		/// Copies one reader row into the properties with LoadProperty; FieldFormat and LengthValue
		/// may come back null. Column names must match those the Get procedure returns.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(FuelImportLayoutIDProperty, dr.GetInt32("FuelImportLayoutID"));
			LoadProperty(FuelImportConfigurationIDProperty, dr.GetInt32("FuelImportConfigurationID"));
			LoadProperty(FieldIDProperty, dr.GetInt32("FieldID"));
			LoadProperty(FieldFormatProperty, dr.GetNullableString("FieldFormat"));
			LoadProperty(StartValueProperty, dr.GetInt32("StartValue"));
			LoadProperty(LengthValueProperty, dr.GetNullableInt32("LengthValue"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
			LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
			LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
			LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
			// FieldDesc is assigned through its public setter, with property checks bypassed while
			// the reader fills it.
			using (BypassPropertyChecks)
			{
				FieldDesc = dr.GetString("FieldDesc");
			}

			// The checksum is taken after FieldDesc loads, so FieldDesc is covered, as it is after
			// a save.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		#endregion

		#region Insert

		/// <summary>
		/// Insert that uses the configuration ID already on the object. The procedure returns the
		/// new key and created date as output parameters.
		/// </summary>
		private void Child_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutInsert"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_FuelImportLayoutID", DbType.Int32));
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportLayoutNew, this);

					// The new key has to be loaded before the Get call below, which refetches the
					// row by it to take its checksum.
					LoadProperty(FuelImportLayoutIDProperty, cmd.Parameters["@p_FuelImportLayoutID"].Value);
					LoadProperty(CreatedDateProperty, cmd.Parameters["@p_CreatedDate"].Value);
					LoadProperty(ModifiedDateProperty, cmd.Parameters["@p_ModifiedDate"].Value);
					LoadProperty(Crc32Property, DataPortal.Fetch<FuelImportLayout>(ReadProperty(FuelImportLayoutIDProperty)).Crc32);
				}
			}
		}

		#endregion

		#region Update

		/// <summary>
		/// Update without a parent argument; unlike DataPortal_Update it does not call
		/// CheckConcurrency, so the stored row is written without a checksum comparison.
		/// </summary>
		private void Child_Update()
		{
			Logger.Info("FuelImportLayout Child_Update");
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutUpdate"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID",
						ReadProperty(FuelImportLayoutIDProperty)));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportLayoutUpdate,
						this);

					LoadProperty(ModifiedDateProperty, cmd.Parameters["@p_ModifiedDate"].Value);
					LoadProperty(Crc32Property, DataPortal.Fetch<FuelImportLayout>(ReadProperty(FuelImportLayoutIDProperty)).Crc32);
				}
			}
		}

		/// <summary>
		/// Insert run when a parent FuelImportConfiguration saves its children; the parent's ID is
		/// copied in before SetValues reads it.
		/// </summary>
		private void Child_Insert(FuelImportConfiguration parent)
		{
			Logger.Info("FuelImportLayout Child_Insert");
			LoadProperty(FuelImportConfigurationIDProperty, parent.FuelImportConfigurationID);
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutInsert"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_FuelImportLayoutID", DbType.Int32));
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportLayoutNew, this);

					LoadProperty(FuelImportLayoutIDProperty, cmd.Parameters["@p_FuelImportLayoutID"].Value);
					LoadProperty(CreatedDateProperty, cmd.Parameters["@p_CreatedDate"].Value);
					LoadProperty(ModifiedDateProperty, cmd.Parameters["@p_ModifiedDate"].Value);
					LoadProperty(Crc32Property, DataPortal.Fetch<FuelImportLayout>(ReadProperty(FuelImportLayoutIDProperty)).Crc32);
				}
			}

			// Turns the item into an existing record, so its next save runs an update instead of a
			// second insert.
			MarkOld();
		}

		/// <summary>
		/// Parent-driven update; it refreshes the configuration ID from the parent and, like the
		/// other child update, skips the concurrency check.
		/// </summary>
		private void Child_Update(FuelImportConfiguration parent)
		{
			Logger.Info("RequestService Child_Update");
			LoadProperty(FuelImportConfigurationIDProperty, parent.FuelImportConfigurationID);
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutUpdate"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID",
						ReadProperty(FuelImportLayoutIDProperty)));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportLayoutUpdate,
						this);

					LoadProperty(ModifiedDateProperty, cmd.Parameters["@p_ModifiedDate"].Value);
					LoadProperty(Crc32Property, DataPortal.Fetch<FuelImportLayout>(ReadProperty(FuelImportLayoutIDProperty)).Crc32);
				}
			}

			MarkOld();
		}

		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			// Throws NullReferenceException when the current identity is not a ZENNOTIAIdentity.
			LoadProperty(ModifiedUserIDProperty, (ApplicationContext.User.Identity as ZENNOTIAIdentity).UserId);
			cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID",
				ReadProperty(FuelImportConfigurationIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_FieldID", ReadProperty(FieldIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_FieldFormat", ReadProperty(FieldFormatProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_StartValue", ReadProperty(StartValueProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_LengthValue", ReadProperty(LengthValueProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
			cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
		}

		#endregion

		#region DeleteSelf

		/// <summary>
		/// A deleted child goes straight to DataPortal_Delete, so it gets the same concurrency
		/// check as a root delete.
		/// </summary>
		private void Child_DeleteSelf()
		{
			Logger.Info("FuelImportLayout Child_DeleteSelf");
			DataPortal_Delete(ReadProperty(FuelImportLayoutIDProperty));
		}

		/// <summary>
		/// Deletes by ID only after CheckConcurrency confirms the row still exists and matches the
		/// checksum held by this object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int fuelImportLayoutID)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// check concurrency
				CheckConcurrency(fuelImportLayoutID);

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", fuelImportLayoutID));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportLayoutDelete,
						this);
				}
			}
		}

		/// <summary>
		/// Rereads the row on its own connection and builds a copy whose Fetch computes the
		/// checksum the same way as for this object. For example, if this object was read before
		/// another user saved the row, their save changed the stored values, so the two checksums
		/// differ and ConcurrencyException is thrown.
		/// </summary>
		private void CheckConcurrency(int fuelImportLayoutID)
		{
			FuelImportLayout dp = null;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", fuelImportLayoutID));
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
							dp = new FuelImportLayout(dr);
					}
				}
			}

			// No row means another save deleted it; this throws EntityNotExist rather than a
			// concurrency error.
			if (object.Equals(dp, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "FuelImportLayout"), this);
			// Plain inequality test on the two uint checksums.
			if (ReadProperty(Crc32Property).Equals(dp.Crc32).Equals(false))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "FuelImportLayout"),
					this);
		}

		#endregion

		#endregion
	}
}
