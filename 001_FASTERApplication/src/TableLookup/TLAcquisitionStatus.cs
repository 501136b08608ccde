using System;
using System.Data;
using Csla;
using System.Security;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Business object that handle table look up [faster].[TLAcquisitionStatus]
	/// </summary>
	[Serializable()]
	public class TLAcquisitionStatus : BusinessBase<TLAcquisitionStatus>
	{
		#region Data Elements

		/// <summary>
		/// Maps the <see cref="AcquisitionStatusID"/> property to the underlying database type.
		/// </summary>
		private static readonly PropertyInfo<int> AcquisitionStatusIDProperty = RegisterProperty<int>(typeof(TLAcquisitionStatus), new PropertyInfo<int>("AcquisitionStatusID", "Acquisition Status ID"));
		/// <summary>
		/// Maps the <see cref="AcquisitionStatus"/> property to the underlying database type.
		/// </summary>
		private static readonly PropertyInfo<string> AcquisitionStatusProperty = RegisterProperty<string>(typeof(TLAcquisitionStatus), new PropertyInfo<string>("AcquisitionStatus", "Acquisition Status"));
		/// <summary>
		/// Maps the <see cref="AcquisitionStatusDesc"/> property to the underlying database type.
		/// </summary>
		private static readonly PropertyInfo<string> AcquisitionStatusDescProperty = RegisterProperty<string>(typeof(TLAcquisitionStatus), new PropertyInfo<string>("AcquisitionStatusDesc", "Acquisition Status Description"));
		/// <summary>
		/// Maps the <see cref="IsObsolete"/> property to the underlying database type.
		/// </summary>
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAcquisitionStatus), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		/// <summary>
		/// Maps the <see cref="IsSendAcquisitionNotification"/> property to the underlying database type.
		/// </summary>
		private static readonly PropertyInfo<bool> IsSendAcquisitionNotificationProperty = RegisterProperty<bool>(typeof(TLAcquisitionStatus), new PropertyInfo<bool>("IsSendAcquisitionNotification", "Is Send Acquisition Notification"));
		/// <summary>
		/// Maps the <see cref="OriginalAcquisitionStatus"/> property.
		/// This property is only used when the user updates the acquisition status.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalAcquisitionStatusProperty = RegisterProperty<string>(typeof(TLAcquisitionStatus), new PropertyInfo<string>("OriginalAcquisitionStatus", "Original AcqusitionStatus"));
		/// <summary>
		/// Maps the <see cref="OriginalAcquisitionStatusDesc"/> property.
		/// This property is only used when the user updates the acquisition status.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalAcquisitionStatusDescProperty = RegisterProperty<string>(typeof(TLAcquisitionStatus), new PropertyInfo<string>("OriginalAcquisitionStatusDesc", "Original Acquisition Status Description"));
		/// <summary>
		/// Maps the <see cref="Crc32"/> property.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLAcquisitionStatus), new PropertyInfo<UInt32>("Crc32", "Checksum"));

		#endregion

		#region Properties

		/// <summary>
		/// Gets the acquisition status ID, the primary key field '[faster].[TLAcquisitionStatus].[AcquisitionStatusID]'.
		/// </summary>
		public int AcquisitionStatusID
		{
			get { return GetProperty<int>(AcquisitionStatusIDProperty); }
		}

		/// <summary>
		/// Gets or sets the field '[faster].[TLAcquisitionStatus].[AcquisitionStatus]'.
		/// </summary>
		public string AcquisitionStatus
		{
			get { return GetProperty<string>(AcquisitionStatusProperty); }
			set { SetProperty<string>(AcquisitionStatusProperty, value); }
		}

		/// <summary>
		/// Gets or sets the field '[faster].[TLAcquisitionStatus].[AcquisitionStatusDesc]'.
		/// </summary>
		public string AcquisitionStatusDesc
		{
			get { return GetProperty<string>(AcquisitionStatusDescProperty); }
			set { SetProperty<string>(AcquisitionStatusDescProperty, value); }
		}

		/// <summary>
		/// Gets or sets the field '[faster].[TLAcquisitionStatus].[IsObsolete]'.
		/// </summary>
		public bool IsObsolete
		{
			get { return GetProperty<bool>(IsObsoleteProperty); }
			set { SetProperty<bool>(IsObsoleteProperty, value); }
		}

		/// <summary>
		/// Gets or sets the field '[faster].[TLAcquisitionStatus].[IsSendAcquisitionNotification]'.
		/// </summary>
		public bool IsSendAcquisitionNotification
		{
			get { return GetProperty<bool>(IsSendAcquisitionNotificationProperty); }
			set { SetProperty<bool>(IsSendAcquisitionNotificationProperty, value); }
		}

		/// <summary>
		/// Gets the acquisition status as it was loaded from the database.
		/// </summary>
		public string OriginalAcquisitionStatus
		{
			get { return GetProperty<string>(OriginalAcquisitionStatusProperty); }
		}

		/// <summary>
		/// Gets the acquisition status description as it was loaded from the database.
		/// </summary>
		public string OriginalAcquisitionStatusDesc
		{
			get { return GetProperty<string>(OriginalAcquisitionStatusDescProperty); }
		}

		/// <summary>
		/// Gets the checksum of the loaded values.
		/// </summary>
		public uint Crc32
		{
			get { return GetProperty<uint>(Crc32Property); }
		}

		#endregion

		#region Constructor

		private TLAcquisitionStatus()
		{
		}

		internal TLAcquisitionStatus(NullableDataReader rdr)
		{
			// Rows read through this constructor already exist, so the object is marked old before
			// loading; CheckConcurrency builds its comparison copy this way.
			MarkOld();
			Fetch(rdr);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the identity value of the object.
		/// </summary>
		protected override object GetIdValue()
		{
			// Identity is the status code, not the numeric ID, so two unsaved objects with the
			// same code compare as the same object.
			return ReadProperty<string>(AcquisitionStatusProperty);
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

		/// <summary>
		/// Creates a new instance of the <see cref="TLAcquisitionStatus"/> type.
		/// </summary>
		/// <remarks>
		/// This method defers creation of the object to a server so that the actual implementation of the type
		/// can be hidden and loaded dynamically. This also allows for the enforcement of security checks on the type.
		/// </remarks>
		public static TLAcquisitionStatus NewTLAcquisitionStatus()
		{
			if(CanAddObject() == false)
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAcquisitionStatus"));

			return Csla.DataPortal.Create<TLAcquisitionStatus>();
		}

		/// <summary>
		/// Retrieves an existing <see cref="TLAcquisitionStatus"/> type instance based on the provided parameters.
		/// </summary>
		/// <remarks>
		/// This method defers retrieval of the object from a server so that the actual implementation of the type
		/// can be hidden and loaded dynamically. This also allows for the enforcement of security checks on the type.
		/// </remarks>
		public static TLAcquisitionStatus Get(int acquisitionStatusID)
		{
			if(CanGetObject() == false)
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAcquisitionStatus"));

			return Csla.DataPortal.Fetch<TLAcquisitionStatus>(acquisitionStatusID);
		}

		/// <summary>
		/// Deletes an existing <see cref="TLAcquisitionStatus"/> type instance based on the provided parameters.
		/// </summary>
		/// <remarks>
		/// This method defers deleting of the object to a server so that the actual implementation of the type
		/// can be hidden and loaded dynamically. This also allows for the enforcement of security checks on the type.
		/// To delete the current instance, call the Delete_Self method instead
		///</remarks>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(string acquisitionStatus)
		{
			if(CanDeleteObject() == false)
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAcquisitionStatus"));
			Csla.DataPortal.Delete<TLAcquisitionStatus>(new Csla.SingleCriteria<TLAcquisitionStatus, string>(acquisitionStatus));
		}

		#endregion

		#region Saveable Overrides

		/// <summary>
		/// Saves the object to the database.
		/// </summary>
		public TLAcquisitionStatus Save()
		{
			// The edit check runs for every save, including inserts and deletes, after the delete
			// and add checks.
			if (IsDeleted && CanDeleteObject() == false)
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAcquisitionStatus"));
			if (IsNew && CanAddObject() == false)
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAcquisitionStatus"));
			if (CanEditObject() == false)
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAcquisitionStatus"));
			return base.Save();
		}

		#endregion

		#region Csla Data Portal Methods

		#region Create

		/// <summary>
		/// Called by the DataPortal to initialize a new object and check its rules.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// A new object holds no data yet; only the object rules are checked so validation
			// state is ready before the first save.
			CheckObjectRules();
		}
		#endregion

		#region Fetch

		/// <summary>
		/// Loads a <see cref="TLAcquisitionStatus"/> type instance from the database.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquisitionStatusGet"))
				{
				cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatusID", criteria));
				using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
				{
					if(rdr.Read())
					{
						Fetch(rdr);
					}
					else
						throw new DataPortalException(ExceptionResources.TLAcquisitionStatusGet, this);
				}
			}
			}
		}

		/// <summary>
		/// Loads this object.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty<int>(AcquisitionStatusIDProperty, rdr.GetInt32("AcquisitionStatusID"));
			LoadProperty<string>(AcquisitionStatusProperty, rdr.GetString("AcquisitionStatus"));
			LoadProperty<string>(AcquisitionStatusDescProperty, rdr.GetString("AcquisitionStatusDesc"));
			LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			// The originals are copied after the current values load, so CheckUpdate can later
			// tell which of the two fields the user changed.
			LoadProperty<string>(OriginalAcquisitionStatusProperty, ReadProperty<string>(AcquisitionStatusProperty));
			LoadProperty<string>(OriginalAcquisitionStatusDescProperty, ReadProperty<string>(AcquisitionStatusDescProperty));
			// Bypassing property checks lets the plain setter be used without marking the freshly
			// loaded object dirty or running rules.
			using (BypassPropertyChecks)
			{
			    IsSendAcquisitionNotification = rdr.GetBoolean("IsSendAcquisitionNotification");
			}
			// The checksum is taken last, over every loaded field, so CheckConcurrency can compare
			// it with a fresh read of the same row.
			LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
		}

		#endregion

		#region Insert

		/// <summary>
		/// Called by the server-side DataPortal to insert a new <see cref="TLAcquisitionStatus"/>.
		/// </summary>
		[Transactional (TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// The duplicate check runs before the insert, inside the same transaction scope,
				// so an existing code or description stops the save before any row is written.
				CheckInsert(ReadProperty<string>(AcquisitionStatusProperty), ReadProperty<string>(AcquisitionStatusDescProperty));
				using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquisitionStatusInsert"))
				{
					SetValues(ctx, cmd);
					// The database assigns the ID and returns it through this output parameter; it
					// is read back once the insert has succeeded.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_AcquisitionStatusID", DbType.Int32));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAcquisitionStatusNew, this);
					LoadProperty<int>(AcquisitionStatusIDProperty, (int)cmd.Parameters["@p_AcquisitionStatusID"].Value);
					LoadProperty<string>(OriginalAcquisitionStatusProperty, ReadProperty<string>(AcquisitionStatusProperty));
					LoadProperty<string>(OriginalAcquisitionStatusDescProperty, ReadProperty<string>(AcquisitionStatusDescProperty));
					// The checksum is recomputed after the new ID is loaded, so a later update
					// compares against the saved state.
					LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}
		#endregion

		#region Update

		/// <summary>
		/// Updates in the database all changes made to the <see cref="TLAcquisitionStatus"/> type.
		/// </summary>
		[Transactional (TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// Concurrency is checked first: if the stored row changed since this object was
				// loaded, the checksums differ and the update stops before any duplicate check or
				// write.
				CheckConcurrency(ReadProperty<int>(AcquisitionStatusIDProperty));
				// Only the fields that differ from the loaded originals are checked for
				// duplicates, so saving an unchanged code or description does not collide with its
				// own row.
				CheckUpdate(ReadProperty<string>(AcquisitionStatusProperty), ReadProperty<string>(AcquisitionStatusDescProperty));
				using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquisitionStatusUpdate"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatusID", ReadProperty<int>(AcquisitionStatusIDProperty)));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAcquisitionStatusUpdate, this);
					LoadProperty<string>(OriginalAcquisitionStatusProperty, ReadProperty<string>(AcquisitionStatusProperty));
					LoadProperty<string>(OriginalAcquisitionStatusDescProperty, ReadProperty<string>(AcquisitionStatusDescProperty));
					// After a successful update the checksum is refreshed so a second save from
					// this same object passes the concurrency check.
					LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatus", ReadProperty<string>(AcquisitionStatusProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatusDesc", ReadProperty<string>(AcquisitionStatusDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsSendAcquisitionNotification", ReadProperty<bool>(IsSendAcquisitionNotificationProperty)));
		}

		#endregion

		#region Self Delete

		/// <summary>
		/// Self deletes the <see cref="TLAcquisitionStatus"/> object from database.
		/// </summary>
		[Transactional (TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			// Self delete reuses the ID-based delete, so it gets the same concurrency and in-use
			// checks.
			DataPortal_Delete(ReadProperty<int>(AcquisitionStatusIDProperty));
		}

		/// <summary>
		/// Deletes the <see cref="TLAcquisitionStatus"/> object from database.
		/// </summary>
		[Transactional (TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int acquisitionStatusID)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// The stored row must still match this object's checksum before it can be removed.
				CheckConcurrency(acquisitionStatusID);
				//check children exist before removing self from database
				if (ForeignKeyInfoList.GetForeignKeyCount("AcquisitionStatusID", acquisitionStatusID) > 0)
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
				// Deletion is refused above while any other table still refers to this ID.
				using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquisitionStatusDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatusID", acquisitionStatusID));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAcquisitionStatusDelete, this);
				}
			}
		}
		#endregion

		#region Check Rule

		private void CheckInsert (string acquisitionStatus, string acquisitionStatusDesc)
		{
			bool exists = false;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquisitionStatusGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatus", acquisitionStatus));
					// A non-null scalar means some row already uses this code.
					exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
					if (exists.Equals(false))
					{
					// The code parameter is set to null so the second lookup matches on the
					// description alone; a match on either field counts as a duplicate.
					cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatusDesc", acquisitionStatusDesc));
					cmd.Parameters["@p_AcquisitionStatus"].Value = null;
						exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
					}
				}
			}

			if(exists)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}

		private void CheckConcurrency(int acquisitionStatusID)
		{
			TLAcquisitionStatus obj = null;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquisitionStatusGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatusID", acquisitionStatusID));
					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (rdr.Read())
						{
							 // A fresh copy is loaded so its checksum reflects the current stored
							 // values.
							 obj = new TLAcquisitionStatus(rdr);
						}
					}
				}
			}

			if (object.Equals(obj, null))
			{
				throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLAcquisitionStatus"), this);
			}

			// Any difference between the loaded and current checksums means another edit happened
			// in between.
			if (ReadProperty<uint>(Crc32Property).Equals(obj.Crc32).Equals(false))
			{
				throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLAcquisitionStatus"), this);
			}
		}

		private void CheckUpdate (string acquisitionStatus, string acquisitionStatusDesc)
		{
			bool exists = false;

			ChangeState changed = Function.GetChangeState(
				ReadProperty<string>(OriginalAcquisitionStatusProperty), acquisitionStatus,
				ReadProperty<string>(OriginalAcquisitionStatusDescProperty), acquisitionStatusDesc);

			// When neither the code nor the description changed there is nothing to check for
			// duplicates.
			if (changed.Equals(ChangeState.NoChange)) return;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquisitionStatusGet"))
				{

					// Only the changed field is looked up, so the unchanged one cannot match the
					// row being edited.
					if (changed.Equals(ChangeState.ParamOneOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatus", acquisitionStatus));
						exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
					}
					else if (changed.Equals(ChangeState.ParamTwoOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatusDesc", acquisitionStatusDesc));
						exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
					}
					else 
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatus", acquisitionStatus));
						exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
						if (exists.Equals(false))
						{
						cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatusDesc", acquisitionStatusDesc));
						// With both fields changed, the code is checked first, then the
						// description alone with the code set to null.
						cmd.Parameters["@p_AcquisitionStatus"].Value = null;
							exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
						}
					}
				}
			}

			if(exists)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}


		#endregion

		#endregion

	}
}
