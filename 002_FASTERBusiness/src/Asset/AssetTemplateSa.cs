/*
 * Represents one link between an asset and an Sa record as a CSLA editable object, filled from a
 * data reader row either standalone or as a child of AssetTemplateSaList. Loading marks the object
 * as already stored and records a checksum over its fields. Deleting, through Save on a deleted
 * object or through the parent list, re-reads the row and compares checksums before running the
 * delete procedure. The static Can* checks all return true, so the SecurityException guards in the
 * factory and Save methods never throw as written.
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
	public class AssetTemplateSa : BusinessBase<AssetTemplateSa>
	{
		/// <summary>
		/// AssetSaID has only a getter and is set only in Fetch, so it stays 0 on an object made by
		/// NewAssetTemplateSa.
		/// </summary>
		private static readonly PropertyInfo<int> AssetSaIDProperty = RegisterProperty<int>(typeof(AssetTemplateSa), new PropertyInfo<int>("AssetSaID", "Asset Sa ID"));
		private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateSa), new PropertyInfo<int>("AssetID", "Asset ID"));
		private static readonly PropertyInfo<int> SaIDProperty = RegisterProperty<int>(typeof(AssetTemplateSa), new PropertyInfo<int>("SaID", "Sa ID"));
		/// <summary>
		/// OriginalAssetID and OriginalSaID keep the values read from the row, because the public
		/// setters change only AssetID and SaID.
		/// </summary>
		private static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateSa), new PropertyInfo<int>("OriginalAssetID", "Original Asset ID"));
		private static readonly PropertyInfo<int> OriginalSaIDProperty = RegisterProperty<int>(typeof(AssetTemplateSa), new PropertyInfo<int>("OriginalSaID", "Original Sa ID"));
		/// <summary>
		/// Crc32 acts as the concurrency token: CheckConcurrency compares it with the checksum of a
		/// freshly read row before deleting.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetTemplateSa), new PropertyInfo<uint>("Crc32", "Checksum"));

		#region Public Properties

		public int AssetSaID
		{
			get { return GetProperty(AssetSaIDProperty); }
		}

		public int AssetID
		{
			get { return GetProperty(AssetIDProperty); }
			set { SetProperty(AssetIDProperty, value); }
		}

		public int SaID
		{
			get { return GetProperty(SaIDProperty); }
			set { SetProperty(SaIDProperty, value); }
		}

		public int OriginalAssetID
		{
			get { return GetProperty(OriginalAssetIDProperty); }
		}

		public int OriginalSaID
		{
			get { return GetProperty(OriginalSaIDProperty); }
		}

		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Private, so new instances come through NewAssetTemplateSa and the data portal.
		/// </summary>
		private AssetTemplateSa()
		{
		}

		/// <summary>
		/// MarkOld runs first so the object counts as already stored; Fetch then uses LoadProperty,
		/// which sets values without running rules or marking the object dirty.
		/// </summary>
		public AssetTemplateSa(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

		/// <summary>
		/// The list loader passes isChild true, so the item is saved through its parent list's
		/// child update instead of through its own Save.
		/// </summary>
		public AssetTemplateSa(NullableDataReader rdr, bool isChild)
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
			return ReadProperty(AssetSaIDProperty);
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

		public static AssetTemplateSa NewAssetTemplateSa()
		{
			if (!CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateSa"));

			return DataPortal.Create<AssetTemplateSa>();
		}

		/// <summary>
		/// Marked Obsolete with the error flag set, so any call is a compile error; the data portal
		/// routes its Criteria to the private DataPortal_Delete.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int assetSaID)
		{
			if (!CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateSa"));

			DataPortal.Delete<AssetTemplateSa>(new Criteria(assetSaID));
		}

		/// <summary>
		/// The checks run in the order delete, add, edit, so a deleted or new object must also pass
		/// CanEditObject before base.Save hands it to the data portal.
		/// </summary>
		public AssetTemplateSa Save()
		{
			if (IsDeleted && !CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateSa"));
			if (IsNew && !CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateSa"));
			if (!CanEditObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateSa"));

			return base.Save();
		}
		#endregion

		#region Data Access

		/// <summary>
		/// Carries the key through the data portal, which matches this type to
		/// DataPortal_Delete(Criteria).
		/// </summary>
		[Serializable]
		private class Criteria
		{
			private readonly int _assetSaID;
			public int AssetSaID
			{
				get { return _assetSaID; }
			}

			public Criteria(int assetSaID)
			{
				_assetSaID = assetSaID;
			}
		}

		/// <summary>
		/// RunLocal keeps creation on the calling side, and CheckObjectRules fills in the new
		/// instance's broken-rule state at once.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}

		/// <summary>
		/// The checksum is loaded last so it is computed after every other field holds its row
		/// value. Example: a row with AssetSaID 3, AssetID 5 and SaID 7 gives AssetID 5,
		/// OriginalAssetID 5, SaID 7 and OriginalSaID 7.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));
			LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
			LoadProperty(SaIDProperty, rdr.GetInt32("SaID"));
			LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
			LoadProperty(OriginalSaIDProperty, ReadProperty(SaIDProperty));
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			DataPortal_Delete(new Criteria(ReadProperty(AssetSaIDProperty)));
		}

		/// <summary>
		/// Reached when the parent list saves and this item was removed from it; it shares the
		/// delete path with a standalone delete.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void Child_DeleteSelf()
		{
			DataPortal_Delete(new Criteria(ReadProperty(AssetSaIDProperty)));
		}

		/// <summary>
		/// The concurrency check runs before the delete command, so if it throws, the procedure
		/// never runs. The affected-row count goes to Function.CheckRowsAffected together with the
		/// AssetSaDelete message.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(Criteria criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				CheckConcurrency(criteria.AssetSaID);

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", criteria.AssetSaID));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetSaDelete, this);
				}
			}
		}

		/// <summary>
		/// Builds a fresh instance from the first returned row, and that instance computes its
		/// checksum the same way Fetch did here. No row gives EntityNotExist, and a different
		/// checksum gives ConcurrencyException. Example: this copy was loaded with SaID 7 and
		/// another user changes the row to SaID 8, so the fresh checksum no longer matches and the
		/// delete is refused.
		/// </summary>
		private void CheckConcurrency(int assetSaID)
		{
			AssetTemplateSa temp = null;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaGetAllByAssetID"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", assetSaID));
					using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (rdr.Read())
							temp = new AssetTemplateSa(rdr);
					}
				}
			}

			if (Equals(temp, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplateSa"), this);
			if (!ReadProperty(Crc32Property).Equals(temp.Crc32))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplateSa"), this);
		}

		#endregion
	}
}
