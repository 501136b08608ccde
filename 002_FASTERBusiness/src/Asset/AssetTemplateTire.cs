/*
 * Represents one tire fitted to an asset as a CSLA editable object with validation rules. It is
 * loaded from a reader row by Get, as a child of AssetTemplateTireList, or as a throwaway copy for
 * the concurrency check. Update and delete first re-read the row and compare its checksum with the
 * one held here, and insert and update refresh that checksum afterwards. SetValues supplies the
 * input parameters that insert and update share. The static Can* checks all return true, so the
 * SecurityException guards never throw as written.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
	[Serializable]
	public class AssetTemplateTire : BusinessBase<AssetTemplateTire>
	{
		/// <summary>
		/// AssetTireID has only a getter; it comes from a read row in Fetch or from the insert
		/// procedure's output parameter.
		/// </summary>
		private static readonly PropertyInfo<int> AssetTireIDProperty = RegisterProperty<int>(typeof(AssetTemplateTire), new PropertyInfo<int>("AssetTireID", "Asset Tire ID"));
		private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateTire), new PropertyInfo<int>("AssetID", "Asset ID"));
		private static readonly PropertyInfo<int> TireIDProperty = RegisterProperty<int>(typeof(AssetTemplateTire), new PropertyInfo<int>("TireID", "Tire ID"));
		/// <summary>
		/// TirePositionID and AirPressureUnitID are nullable because Fetch reads them with
		/// GetNullableInt32.
		/// </summary>
		private static readonly PropertyInfo<int?> TirePositionIDProperty = RegisterProperty<int?>(typeof(AssetTemplateTire), new PropertyInfo<int?>("TirePositionID", "Tire Position ID"));
		private static readonly PropertyInfo<int> AirPressureProperty = RegisterProperty<int>(typeof(AssetTemplateTire), new PropertyInfo<int>("AirPressure", "Air Pressure"));
		private static readonly PropertyInfo<int?> AirPressureUnitIDProperty = RegisterProperty<int?>(typeof(AssetTemplateTire), new PropertyInfo<int?>("AirPressureUnitID", "Air Pressure Unit ID"));
		private static readonly PropertyInfo<string> TireSerialNumberProperty = RegisterProperty<string>(typeof(AssetTemplateTire), new PropertyInfo<string>("TireSerialNumber", "Tire Serial Number"));
		private static readonly PropertyInfo<decimal> TreadDepthProperty = RegisterProperty<decimal>(typeof(AssetTemplateTire), new PropertyInfo<decimal>("TreadDepth", "Tread Depth"));
		/// <summary>
		/// TirePosition, UnitMeasure and Tire are loaded by Fetch but SetValues never passes them,
		/// so setting them does not change what insert or update write.
		/// </summary>
		private static readonly PropertyInfo<string> TirePositionProperty = RegisterProperty<string>(typeof(AssetTemplateTire), new PropertyInfo<string>("TirePosition", "Tire Position"));
		private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(AssetTemplateTire), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));
		private static readonly PropertyInfo<string> TireProperty = RegisterProperty<string>(typeof(AssetTemplateTire), new PropertyInfo<string>("Tire", "Tire"));
		/// <summary>
		/// Crc32 is the concurrency token that CheckConcurrency compares with a fresh read before
		/// an update or delete.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetTemplateTire), new PropertyInfo<uint>("Crc32", "Checksum"));

		#region Public Properties

		public int AssetTireID
		{
			get { return GetProperty(AssetTireIDProperty); }
		}

		public int AssetID
		{
			get { return GetProperty(AssetIDProperty); }
			set { SetProperty(AssetIDProperty, value); }
		}

		public int TireID
		{
			get { return GetProperty(TireIDProperty); }
			set { SetProperty(TireIDProperty, value); }
		}

		public int? TirePositionID
		{
			get { return GetProperty(TirePositionIDProperty); }
			set { SetProperty(TirePositionIDProperty, value); }
		}

		public int AirPressure
		{
			get { return GetProperty(AirPressureProperty); }
			set { SetProperty(AirPressureProperty, value); }
		}

		public int? AirPressureUnitID
		{
			get { return GetProperty(AirPressureUnitIDProperty); }
			set { SetProperty(AirPressureUnitIDProperty, value); }
		}

		public string TireSerialNumber
		{
			get { return GetProperty(TireSerialNumberProperty); }
			set { SetProperty(TireSerialNumberProperty, value); }
		}

		public decimal TreadDepth
		{
			get { return GetProperty(TreadDepthProperty); }
			set { SetProperty(TreadDepthProperty, value); }
		}

		public string TirePosition
		{
			get { return GetProperty(TirePositionProperty); }
			set { SetProperty(TirePositionProperty, value); }
		}

		public string UnitMeasure
		{
			get { return GetProperty(UnitMeasureProperty); }
			set { SetProperty(UnitMeasureProperty, value); }
		}

		public string Tire
		{
			get { return GetProperty(TireProperty); }
			set { SetProperty(TireProperty, value); }
		}

		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		#endregion

		#region Business and Validation Rules

		/// <summary>
		/// These rules run when SetProperty assigns a value and when CheckObjectRules is called,
		/// but not for LoadProperty in Fetch. TireID must be at least 1, so a new object with its
		/// default 0 starts invalid. AirPressure 1000 breaks the 999 limit, and a 26-character
		/// serial number breaks MaxLength 25. TreadDepth allows up to 999.99999, so 1000 fails.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			BusinessRules.AddRule(new MinValue<int>(TireIDProperty, 1));
			BusinessRules.AddRule(new MaxValue<int>(AirPressureProperty, 999));
			BusinessRules.AddRule(new MaxLength(TireSerialNumberProperty, 25));
			BusinessRules.AddRule(new MaxValue<decimal>(TreadDepthProperty, 999.99999M));
		}
		#endregion

		#region Constructors

		private AssetTemplateTire()
		{
		}

		/// <summary>
		/// Marks the object old before loading so a fetched tire counts as already stored;
		/// CheckConcurrency builds its fresh copy with this form.
		/// </summary>
		internal AssetTemplateTire(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

		/// <summary>
		/// With isChild true, the tire is saved through the parent list's child update rather than
		/// through its own Save.
		/// </summary>
		internal AssetTemplateTire(NullableDataReader rdr, bool isChild)
		{
			MarkOld();
			Fetch(rdr);

			if (isChild)
				MarkAsChild();
		}

		#endregion

		#region Validation Rules
		protected override object GetIdValue()
		{
			return ReadProperty(AssetTireIDProperty);
		}
		#endregion

		#region Authorization Rules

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

		#region Factory Methods

		public static AssetTemplateTire NewAssetTires()
		{
			if (!CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateTire"));

			return DataPortal.Create<AssetTemplateTire>();
		}

		/// <summary>
		/// The data portal routes the int criteria to DataPortal_Fetch(int).
		/// </summary>
		public static AssetTemplateTire Get(int assetTireID)
		{

			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateTire"));

			return DataPortal.Fetch<AssetTemplateTire>(assetTireID);
		}

		/// <summary>
		/// Marked Obsolete with the error flag set, so any call fails to compile.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int assetTireID)
		{
			if (!CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateTire"));

			DataPortal.Delete<AssetTemplateTire>(new SingleCriteria<AssetTemplateTire, int>(assetTireID));
		}

		/// <summary>
		/// The checks run in the order delete, add, edit, so a deleted or new tire must also pass
		/// CanEditObject before base.Save runs.
		/// </summary>
		public AssetTemplateTire Save()
		{
			if (IsDeleted && !CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateTire"));
			if (IsNew && !CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateTire"));
			if (!CanEditObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateTire"));

			return base.Save();
		}
		#endregion

		#region Data Access

		/// <summary>
		/// Runs on the calling side; CheckObjectRules applies the rules at once, so a new tire
		/// reports TireID 0 as broken until a valid ID is set.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}

		/// <summary>
		/// Only the first row is read. If there is no row, DataPortalException is thrown with the
		/// AssetTireGet message instead of an empty object being returned.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTireID", criteria));
					using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (rdr.Read())
						{
							Fetch(rdr);
							return;
						}
						else
							throw new DataPortalException(ExceptionResources.AssetTireGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Nullable columns are read through GetNullableInt32 and GetNullableString, and Tire
		/// through GetString. The checksum is loaded last so it covers the values just read.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(AssetTireIDProperty, rdr.GetInt32("AssetTireID"));
			LoadProperty(TirePositionIDProperty, rdr.GetNullableInt32("TirePositionID"));
			LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
			LoadProperty(AirPressureProperty, rdr.GetInt32("AirPressure"));
			LoadProperty(AirPressureUnitIDProperty, rdr.GetNullableInt32("AirPressureUnitID"));
			LoadProperty(TireIDProperty, rdr.GetInt32("TireID"));
			LoadProperty(TireSerialNumberProperty, rdr.GetNullableString("TireSerialNumber"));
			LoadProperty(TreadDepthProperty, rdr.GetDecimal("TreadDepth"));
			LoadProperty(TirePositionProperty, rdr.GetNullableString("TirePosition"));
			LoadProperty(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));
			LoadProperty(TireProperty, rdr.GetString("Tire"));
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		/// <summary>
		/// The output parameter receives the ID the procedure assigns. That ID is read back after
		/// the row-count check, and the checksum is recomputed so a later update or delete can
		/// compare it with a fresh read.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireInsert"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetTireID", DbType.Int32));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetTireNew, this);

					LoadProperty(AssetTireIDProperty, (int)cmd.Parameters["@p_AssetTireID"].Value);
					LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		/// <summary>
		/// Adds the seven input parameters shared by insert and update; each caller adds the
		/// AssetTireID parameter itself, as output for insert and as input for update.
		/// </summary>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_TirePositionID", ReadProperty(TirePositionIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AirPressure", ReadProperty(AirPressureProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AirPressureUnitID", ReadProperty(AirPressureUnitIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_TireID", ReadProperty(TireIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_TireSerialNumber", ReadProperty(TireSerialNumberProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_TreadDepth", ReadProperty(TreadDepthProperty)));
		}

		/// <summary>
		/// CheckConcurrency runs before the update command, so a row that was changed or removed
		/// since loading is not overwritten. After the update, the checksum is recomputed from the
		/// saved values so the next save compares against them.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				CheckConcurrency(ReadProperty(AssetTireIDProperty));

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireUpdate"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTireID", ReadProperty(AssetTireIDProperty)));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetTireUpdate, this);
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		/// <summary>
		/// Deletes by the loaded ID when Save runs on an object marked for deletion.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			DataPortal_Delete(ReadProperty(AssetTireIDProperty));
		}

		/// <summary>
		/// Reached when the parent list saves and this tire was removed from it.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void Child_DeleteSelf()
		{
			DataPortal_Delete(ReadProperty(AssetTireIDProperty));
		}

		/// <summary>
		/// The concurrency check runs first, so if it throws, the delete procedure never runs. The
		/// affected-row count goes to Function.CheckRowsAffected with the AssetTireDelete message.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				CheckConcurrency(criteria);

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTireID", criteria));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetTireDelete, this);
				}
			}
		}

		/// <summary>
		/// Builds a fresh copy from the row AssetTireGet returns, and that copy computes its
		/// checksum the same way as Fetch. No row gives EntityNotExist. Example: this object was
		/// loaded with AirPressure 32 and another user saves 35, so the fresh checksum differs and
		/// ConcurrencyException is thrown.
		/// </summary>
		private void CheckConcurrency(int assetTireID)
		{
			AssetTemplateTire temp = null;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTireID", assetTireID));

					using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (rdr.Read())
							temp = new AssetTemplateTire(rdr);
					}
				}
			}

			if (Equals(temp, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplateTire"), this);
			if (!ReadProperty(Crc32Property).Equals(temp.Crc32))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplateTire"), this);
		}
		#endregion
	}
}
