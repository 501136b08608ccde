/*
 * Editable record for one part type lookup row, read and written through CSLA data portal methods
 * that call the faster.TLPartType stored procedures. Factory methods and Save test the Can*
 * methods, then the data portal runs the matching DataPortal_ method. Fetch fills the fields,
 * records the loaded description in OriginalPartType and stores a checksum in Crc32. Update and
 * delete first rebuild a fresh copy from the database and stop if its checksum differs. Insert and
 * update reject a description that already exists, and delete stops when ForeignKeyInfoList
 * reports a nonzero count for the ID.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Lookup Part Type editable root object.
	/// </summary>
	[Serializable()]
	public class TLPartType : BusinessBase<TLPartType>
	{

		#region  Member Variables/Properties/Fields

		/// <summary>
		/// Primary key, assigned by the database on insert and read-only to callers; GetIdValue
		/// also returns it as the object's identity.
		/// </summary>
		private static readonly PropertyInfo<int> PartTypeIDProperty = RegisterProperty(typeof(TLPartType), new PropertyInfo<int>("PartTypeID", "Part Type ID"));
		/// <summary>
		/// Part Type ID.
		/// </summary>
		public int PartTypeID
		{
			get { return GetProperty(PartTypeIDProperty); }
		}

		/// <summary>
		/// Description, which must be unique: CheckInsert and CheckUpdate look it up before
		/// anything is written.
		/// </summary>
		private static readonly PropertyInfo<string> PartTypeDescProperty = RegisterProperty(typeof(TLPartType), new PropertyInfo<string>("PartTypeDesc", "Part Type Description"));
		/// <summary>
		/// Part Type description.
		/// </summary>
		public string PartTypeDesc
		{
			get { return GetProperty(PartTypeDescProperty); }
			set { SetProperty(PartTypeDescProperty, value); }
		}

		/// <summary>
		/// Special code used by powerbuilder
		/// </summary>
		public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty(typeof(TLPartType), new PropertyInfo<string>("SpecialUse1", "Special Use 1"));
		/// <summary>
		/// The four SpecialUse values are read with GetNullableString, so they may be null, and
		/// they are written in SetParameters.
		/// </summary>
		public string SpecialUse1
		{
			get { return GetProperty(SpecialUse1Property); }
			set { SetProperty(SpecialUse1Property, value); }
		}

		/// <summary>
		/// Special code used by powerbuilder
		/// </summary>
		public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty(typeof(TLPartType), new PropertyInfo<string>("SpecialUse2", "Special Use 2"));
		public string SpecialUse2
		{
			get { return GetProperty(SpecialUse2Property); }
			set { SetProperty(SpecialUse2Property, value); }
		}

		/// <summary>
		/// Special code used by powerbuilder
		/// </summary>
		public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty(typeof(TLPartType), new PropertyInfo<string>("SpecialUse3", "Special Use 3"));
		public string SpecialUse3
		{
			get { return GetProperty(SpecialUse3Property); }
			set { SetProperty(SpecialUse3Property, value); }
		}

		/// <summary>
		/// Special code used by powerbuilder
		/// </summary>
		public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty(typeof(TLPartType), new PropertyInfo<string>("SpecialUse4", "Special Use 4"));
		public string SpecialUse4
		{
			get { return GetProperty(SpecialUse4Property); }
			set { SetProperty(SpecialUse4Property, value); }
		}

		/// <summary>
		/// Stored flag; TLPartTypeInfoList.GetInfoList(bool) filters on it.
		/// </summary>
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty(typeof(TLPartType), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		/// <summary>
		/// Gets and sets the IsObsolete value
		/// </summary>
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
			set { SetProperty(IsObsoleteProperty, value); }
		}

		/// <summary>
		/// Description as last read from or written to the database, set only through LoadProperty;
		/// CheckUpdate compares the current description with it to decide whether a duplicate
		/// lookup is needed.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalPartTypeProperty = RegisterProperty(typeof(TLPartType), new PropertyInfo<string>("OriginalPartType", "Original PartType"));
		public string OriginalPartType
		{
			get { return GetProperty(OriginalPartTypeProperty); }
		}

		/// <summary>
		/// Checksum of the field values, taken after each fetch, insert and update;
		/// CheckConcurrency compares it with the checksum of a freshly read copy to find changes
		/// made since this object was loaded.
		/// </summary>
		[NotUndoable()]
		private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty(typeof(TLPartType), new PropertyInfo<UInt32>("Crc32", "Checksum"));
		public UInt32 Crc32
		{
			get { return GetProperty(Crc32Property); }
		}
		#endregion

		#region  Exists, Factory Methods

		/// <summary>
		/// Private, so instances come from NewTLPartType, Get or the data reader constructor.
		/// </summary>
		private TLPartType()
		{
			/* Require use of factory methods */
		}

		/// <summary>
		/// Builds an object from the reader's current row. MarkOld flags it as existing rather than
		/// new, so saving it would update. CheckConcurrency uses this constructor to get the stored
		/// copy.
		/// </summary>
		internal TLPartType(NullableDataReader dr)
		{
			MarkOld();
			Fetch(dr);
		}
		protected override object GetIdValue()
		{
			return ReadProperty(PartTypeIDProperty);
		}

		/// <summary>
		/// Each of the four Can* methods returns true unconditionally, so the SecurityException
		/// branches that test them cannot be reached as written.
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
		/// Create a new TLPartType.
		/// </summary>
		/// <returns>
		/// A reference to the created <see cref="TLPartType"></see> object.
		/// </returns>
		public static TLPartType NewTLPartType()
		{
			if (!CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartType"));
			// DataPortal.Create ends in DataPortal_Create below, which runs locally.
			return DataPortal.Create<TLPartType>();
		}

		/// <summary>
		/// Gets a TLPartType object
		/// </summary>
		/// <param name="partTypeID">the id to use to get the object from the database.</param>
		/// <returns>
		/// A reference to the fetched <see cref="TLPartType"></see> object.
		/// </returns>
		public static TLPartType Get(int partTypeID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartType"));
			// Ends in DataPortal_Fetch(int), which throws a DataPortalException when no row has
			// this ID.
			return DataPortal.Fetch<TLPartType>(partTypeID);
		}

		/// <summary>
		/// Obsolete with error set to true, so any call to this method is a compile error.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int partTypeID)
		{
			if (!CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartType"));
			DataPortal.Delete<TLPartType>(new SingleCriteria<TLPartType, int>(partTypeID));
		}

		#endregion

		#region  Business Methods

		/// <summary>
		/// Saves this instance.
		/// </summary>
		/// <returns>TLPartType</returns>
		public new TLPartType Save()
		{
			// Checks run in the order delete, add, edit, and the edit check applies to every save,
			// including new and deleted objects.
			if (IsDeleted && !CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartType"));
			if (IsNew && !CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartType"));
			if (!CanEditObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLPartType"));

			// base.Save returns the object that comes back from the data portal, which may be a
			// different instance, so callers should keep the returned reference.
			return base.Save();
		}

		#endregion

		#region  Data Access

		/// <summary>
		/// RunLocal keeps creation on the calling side instead of sending it to a data portal
		/// server; no database access takes place here.
		/// </summary>
		[RunLocal()]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}

		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartTypeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeID", criteria));

					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// Only the first row is read; if there is none, the ID does not exist.
						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.TLPartTypeGet, this);
					}
				}
			}
		}
		
		/// <summary>
		/// TransactionScope wraps the duplicate lookup and the insert in one transaction.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				CheckInsert(ReadProperty(PartTypeDescProperty));   // called to check DB for duplicate entries.
				
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartTypeInsert"))
				{
					SetParameters(ctx, cmd);
					// Output parameter through which the stored procedure returns the new ID, read
					// back after execution.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartTypeID", DbType.Int32));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
						ExceptionResources.TLPartTypeNew, this);

					// Loading the new ID, the saved description and a fresh checksum means later
					// saves of this object compare against the values just written.
					LoadProperty(PartTypeIDProperty, (int)cmd.Parameters["@" + "p_PartTypeID"].Value);
					LoadProperty(OriginalPartTypeProperty, ReadProperty(PartTypeDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
				}
			}
		}

		/// <summary>
		/// Adds the columns shared by insert and update; callers add the ID parameter themselves,
		/// as output for insert and as input for update.
		/// </summary>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeDesc", ReadProperty(PartTypeDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
			// BypassPropertyChecks lets the SpecialUse getters run without authorization or rule
			// checks while parameters are built.
			using (BypassPropertyChecks)
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeSpecialUse1", SpecialUse1));
				cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeSpecialUse2", SpecialUse2));
				cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeSpecialUse3", SpecialUse3));
				cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeSpecialUse4", SpecialUse4));
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			Logger.Info("Part Type DataPortal_Update");

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// Concurrency is checked first, so a missing or changed row fails with that error
				// before the description is looked up.
				CheckConcurrency(ReadProperty(PartTypeIDProperty));
				// Example: renaming "Bolt" to "Nut" runs CheckInsert("Nut") and throws if a row
				// with "Nut" exists; saving with "Bolt" unchanged skips the lookup.
				CheckUpdate(ReadProperty(PartTypeDescProperty));
		
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartTypeUpdate"))
				{
					SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeID", ReadProperty(PartTypeIDProperty)));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
						ExceptionResources.TLPartTypeUpdate, this);

					// After a successful update the saved description becomes the new baseline and
					// the checksum is recomputed.
					LoadProperty(OriginalPartTypeProperty, ReadProperty(PartTypeDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
				}
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			Logger.Info("Part Type DataPortal_DeleteSelf");

			// Self-deletion reuses the ID-based delete with this object's own ID.
			DataPortal_Delete(ReadProperty(PartTypeIDProperty));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// Compares this object's checksum with the stored row; a missing row or a change
				// since load stops the delete.
				CheckConcurrency(criteria);

				// The delete is refused whenever ForeignKeyInfoList reports any nonzero count for
				// PartTypeID with this ID.
				if (ForeignKeyInfoList.GetForeignKeyCount("PartTypeID", criteria) > 0)
				{
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
				}

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartTypeDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeID", criteria));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true),
						true,
						ExceptionResources.TLPartTypeDelete,
						this);
				}
			}
		}

		/// <summary>
		/// Loads the stored columns. OriginalPartType starts equal to the loaded description, so
		/// CheckUpdate skips the duplicate lookup until the description changes.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(PartTypeIDProperty, dr.GetInt32("PartTypeID"));
			LoadProperty(PartTypeDescProperty, dr.GetString("PartTypeDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(OriginalPartTypeProperty, ReadProperty(PartTypeDescProperty));
			// Bypass lets the SpecialUse setters store the values without rule or authorization
			// checks during load.
			using (BypassPropertyChecks)
			{
				SpecialUse1 = dr.GetNullableString("SpecialUse1");
				SpecialUse2 = dr.GetNullableString("SpecialUse2");
				SpecialUse3 = dr.GetNullableString("SpecialUse3");
				SpecialUse4 = dr.GetNullableString("SpecialUse4");
			}
			// The checksum is computed here, after the SpecialUse fields above are loaded.
			// CheckConcurrency builds its fresh copy through this same method, so the two
			// checksums come from the same fields.
			LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
		}

		/// <summary>
		/// Throws EntityExist when a row already has the given description. ExecuteScalar yields
		/// the first column of the first row, or null when no rows come back, so a non-null result
		/// means a match.
		/// </summary>
		private void CheckInsert(string partTypeDesc)
		{
			bool exists = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartTypeGet"))
				{
					// check for entry with same data content
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeDesc", partTypeDesc));

					exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				}
			}
			if (exists)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}

		private void CheckUpdate(string partTypeDesc)
		{
			// An unchanged description already belongs to this row, so no duplicate lookup is
			// needed.
			if (partTypeDesc.Equals(ReadProperty(OriginalPartTypeProperty)).Equals(true))
			{
				return;
			}

			CheckInsert(partTypeDesc);
		}

		/// <summary>
		/// Reads the row again through the reader constructor, whose Fetch computes a checksum the
		/// same way this object's did, then compares the two.
		/// </summary>
		private void CheckConcurrency(int partTypeID)
		{
			TLPartType ds = null;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartTypeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeID", partTypeID));

					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							ds = new TLPartType(dr);
						}
					}
				}
			}

			// No row means the record was deleted after this object was loaded.
			if (object.Equals(ds, null))
			{
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLPartType"), this);
			}

			// Any difference in checksum means the stored values changed since this object last
			// loaded or saved them.
			if (ReadProperty(Crc32Property).Equals(ds.Crc32).Equals(false))
			{
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TPartType"), this);
			}
		}
		#endregion
	}
}
