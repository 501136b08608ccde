/*
 * Editable business object for one part-usage lookup row, made of a short code, a description and
 * an obsolete flag. It is read and written through the faster.TLPartUsageGet, Insert, Update and
 * Delete stored procedures via the CSLA data portal. Static factories check the Can* rules, then
 * DataPortal dispatches to the DataPortal_ method whose parameter matches the criteria: Criteria
 * selects by code and description, and int selects by ID. Every load or save resets the Original*
 * copies and a checksum of the field values. Before an update or delete, CheckConcurrency re-reads
 * the row by ID and compares checksums, and CheckInsert and CheckUpdate reject a code or
 * description that is already in use; a delete is also refused while ForeignKeyInfoList counts
 * rows referencing the code.
 */
using System;
using System.Data;
using System.Reflection;
using System.ComponentModel;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
	[Serializable()]
	public class TLPartUsage: BusinessBase<TLPartUsage>
	{
        #region - Business Methods -


		/// <summary>
		/// Database identity, read-only to callers; it is filled by Fetch or from the insert's
		/// output parameter, and it is the key for update, delete and the concurrency re-read.
		/// </summary>
		private static readonly PropertyInfo<int> PartUsageIDProperty = RegisterProperty<int>(typeof(TLPartUsage), new PropertyInfo<int>("PartUsageID", "Part Usage ID"));
		public int PartUsageID
		{
			get { return GetProperty(PartUsageIDProperty); }
		}
		/// <summary>
		/// Short code, limited to 3 characters by the rules below; it is also the object's id value
		/// and the key passed to the foreign-key count before a delete.
		/// </summary>
		private static readonly PropertyInfo<string> PartUsageProperty = RegisterProperty<string>(typeof(TLPartUsage), new PropertyInfo<string>("PartUsage", "Part Usage"));
		public string PartUsage
		{
			get { return GetProperty(PartUsageProperty); }
			set { SetProperty(PartUsageProperty, value); }
		}
		private static readonly PropertyInfo<string> PartUsageDescProperty = RegisterProperty<string>(typeof(TLPartUsage), new PropertyInfo<string>("PartUsageDesc", "Part Usage Description"));
		public string PartUsageDesc
		{
			get { return GetProperty(PartUsageDescProperty); }
			set { SetProperty(PartUsageDescProperty, value); }
		}
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLPartUsage), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
			set { SetProperty(IsObsoleteProperty, value); }
		}
		/// <summary>
		/// Code as last loaded or saved; CheckUpdate compares it with the current code to decide
		/// which uniqueness lookups to run.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalPartUsageProperty = RegisterProperty<string>(typeof(TLPartUsage), new PropertyInfo<string>("OriginalPartUsage", "Original PartUsage"));
		public string OriginalPartUsage
		{
			get { return GetProperty(OriginalPartUsageProperty); }
		}
		/// <summary>
		/// Description counterpart of OriginalPartUsage, set at the same points.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalPartUsageDescProperty = RegisterProperty<string>(typeof(TLPartUsage), new PropertyInfo<string>("OriginalPartUsageDesc", "Original Part Usage Description"));
		public string OriginalPartUsageDesc
		{
			get { return GetProperty(OriginalPartUsageDescProperty); }
		}


		[NotUndoable()]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLPartUsage), new PropertyInfo<uint>("Crc32", "Checksum"));
		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}
		#endregion

		#region - Factory Methods -

		private TLPartUsage()
		{
		    // force the use of factory methods
		}

		
		/// <summary>
		/// Builds an existing, not new, object straight from the reader's current row;
		/// CheckConcurrency uses it to get the stored row's checksum.
		/// </summary>
		internal TLPartUsage(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

        #endregion

		#region - Overrides -
		/// <summary>
		/// Identity is the code rather than the numeric ID, so a new object has an id value as soon
		/// as its code is set, before any ID is assigned.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(PartUsageProperty);
		}
		#endregion

		#region - Validation Rules -

		/// <summary>
		/// Both code and description must be filled in, the code up to 3 characters and the
		/// description up to 60; for example, code "ABCD" breaks MaxLength and leaves the object
		/// invalid.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			BusinessRules.AddRule(new Required(PartUsageProperty));
			BusinessRules.AddRule(new Required(PartUsageDescProperty));
			BusinessRules.AddRule(new MaxLength(PartUsageProperty, 3));
			BusinessRules.AddRule(new MaxLength(PartUsageDescProperty, 60));


		}

		#endregion

		#region - Authorization Rules -

		/// <summary>
		/// Each Can* check here returns true as written, so the SecurityException branches in the
		/// factories and in Save are not reached.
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

        #region Factory Methods
        public static TLPartUsage NewTLPartUsage()
		{
			if(!CanAddObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartUsage"));
			// Routes to DataPortal_Create, which reads nothing and only runs the rules, so the new
			// object starts invalid until code and description are set.
			return DataPortal.Create<TLPartUsage>();
		}

		public static TLPartUsage Get(string partUsage, string partUsageDesc)
		{
			if(!CanGetObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartUsage"));
			// Dispatches to DataPortal_Fetch(Criteria), which throws if the procedure returns no
			// row.
			return DataPortal.Fetch<TLPartUsage>(new Criteria(partUsage,partUsageDesc));
		}

		public static TLPartUsage Get(int partUsageID)
		{
			if(!CanGetObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartUsage"));
			// Dispatches to DataPortal_Fetch(int).
			return DataPortal.Fetch<TLPartUsage>(partUsageID);
		}


		/// <summary>
		/// Marked obsolete with the error flag set, so any call to this overload is a compile
		/// error.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead",true)]
		public static void Delete(string partUsage, string partUsageDesc)
		{
			if(!CanDeleteObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartUsage"));
			DataPortal.Delete<TLPartUsage>(new Criteria(partUsage,partUsageDesc));
		}
        /// <summary>
        /// Runs DataPortal_Delete(int) on a fresh instance; that instance is new, so the row is
        /// fetched before the checks.
        /// </summary>
        public static void Delete(int partUsageID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartUsage"));
            DataPortal.Delete<TLPartUsage>(partUsageID);
        }

		/// <summary>
		/// Checks the permission for the pending action in the order delete, add, edit. Because the
		/// chain falls through, a permitted new or deleted object must also pass CanEditObject.
		/// base.Save then routes to DataPortal_DeleteSelf, DataPortal_Insert or DataPortal_Update.
		/// </summary>
		public TLPartUsage Save()
		{
			if(IsDeleted && !CanDeleteObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartUsage"));
			else if(IsNew && !CanAddObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartUsage"));
			else if(!CanEditObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLPartUsage"));
			return base.Save();
		}

		#endregion

		#region Private Properties
		#endregion
		
        #region DataPortal Methods

		/// <summary>
		/// RunLocal keeps creation on the calling side; nothing is read from the database and only
		/// the rules are checked.
		/// </summary>
		[RunLocal()]
		protected override void DataPortal_Create()
		{
			this.CheckObjectRules();
		}

		/// <summary>
		/// Looks the row up by code and description; a missing row raises a DataPortalException
		/// instead of leaving an empty object.
		/// </summary>
		private void DataPortal_Fetch(Criteria criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUsageGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsage", criteria.PartUsage));
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsageDesc", criteria.PartUsageDesc));
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.TLPartUsageGet, this);
					}
				}
			}
		}
        /// <summary>
        /// Same lookup by ID; DataPortal_Delete also calls it to load a new instance before
        /// deleting.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUsageGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsageID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLPartUsageGet, this);
                    }
                }
            }
        }

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// Uniqueness is checked inside the transaction, before the insert runs.
				CheckInsert(ReadProperty(PartUsageProperty), ReadProperty(PartUsageDescProperty));
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUsageInsert"))
				{
					SetParameters(ctx, cmd);
					// The procedure returns the new identity through this output parameter, which
					// is read back after execution.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartUsageID", DbType.Int32));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartTypeNew, this);
					LoadProperty(PartUsageIDProperty, (int)cmd.Parameters["@p_PartUsageID"].Value);
					// The saved values become the new baseline for CheckUpdate, and the checksum
					// is recomputed last so that it covers the newly loaded ID.
					LoadProperty(OriginalPartUsageProperty, ReadProperty(PartUsageProperty));
					LoadProperty(OriginalPartUsageDescProperty, ReadProperty(PartUsageDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}
		/// <summary>
		/// Shared by insert and update; the ID parameter is added separately because insert uses it
		/// as output and update as input.
		/// </summary>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsage", ReadProperty(PartUsageProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsageDesc", ReadProperty(PartUsageDescProperty)));
 			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
		}
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
            Common.Logger.Info("Part Usage DataPortal_Update");
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{            
				// Concurrency is checked before uniqueness, so a row changed or removed elsewhere
				// is reported even if the new values would also clash.
				CheckConcurrency(ReadProperty(PartUsageIDProperty));
				CheckUpdate(ReadProperty(PartUsageProperty), ReadProperty(PartUsageDescProperty));

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUsageUpdate"))
				{
					SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsageID", ReadProperty(PartUsageIDProperty)));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartUsageUpdate, this);
					// Refreshing the baseline and checksum lets the same instance be saved again
					// without its own earlier update counting as a concurrent change.
					LoadProperty(OriginalPartUsageProperty, ReadProperty(PartUsageProperty));
					LoadProperty(OriginalPartUsageDescProperty, ReadProperty(PartUsageDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
            Common.Logger.Info("Part Usage DataPortal_Delete");
			// Deletes by this object's own ID.
			DataPortal_Delete(ReadProperty<int>(PartUsageIDProperty));
		}
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			// An instance created by the static Delete(int) is new and empty, so the row is loaded
			// first to supply the checksum and code that the checks below use.
			if (IsNew)
				DataPortal_Fetch(criteria);
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{            
				CheckConcurrency(criteria);
				// Any referencing row counted for this code blocks the delete.
				if (ForeignKeyInfoList.GetForeignKeyCount("PartUsage", ReadProperty(PartUsageProperty)) > 0)
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUsageDelete"))
				{            
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsageID", criteria));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartUsageDelete, this);
				}
			}
		}
		#endregion

		#region Data Access & Checking
		/// <summary>
		/// The checksum is taken only after every other field, including the Original* copies, has
		/// been loaded.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(PartUsageIDProperty, dr.GetInt32("PartUsageID"));
			LoadProperty(PartUsageProperty, dr.GetString("PartUsage"));
			LoadProperty(PartUsageDescProperty, dr.GetString("PartUsageDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(OriginalPartUsageProperty, ReadProperty(PartUsageProperty));
			LoadProperty(OriginalPartUsageDescProperty, ReadProperty(PartUsageDescProperty));
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}
		/// <summary>
		/// Runs TLPartUsageGet as a scalar with only the code; if that returns nothing, it runs
		/// again with the description added and the code set to null. A non-null result from either
		/// run means the value is taken; for example, inserting code "ABC" fails if "ABC" exists,
		/// whatever the description.
		/// </summary>
		private void CheckInsert(string partUsage, string partUsageDesc)
		{
			bool exists = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUsageGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsage", partUsage));
					exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
					if (exists.Equals(false))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsageDesc", partUsageDesc));
						cmd.Parameters["@p_PartUsage"].Value = null;
						exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
					}
				}
			}
			if (exists)
				throw new DataPortalException(StringResources.EntityExist, this);
		}
		/// <summary>
		/// Re-reads the stored row by ID into a temporary object and compares that object's
		/// checksum with the one this object took when it was loaded or last saved. No row gives
		/// EntityNotExist, and a different checksum gives ConcurrencyException.
		/// </summary>
		private void CheckConcurrency(int partUsageID)
		{
			TLPartUsage tmp = null;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUsageGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsageID", partUsageID));
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
							tmp = new TLPartUsage(dr);
					}
				}
			}
			if (object.Equals(tmp, null))
				throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLPartUsage"), this);
			if (ReadProperty(Crc32Property).Equals(tmp.Crc32).Equals(false))
				throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLPartUsage"), this);
		}
		/// <summary>
		/// Looks up only what differs from the Original* baseline. NoChange returns without a
		/// query, ParamOneOnly looks up the code (the first pair passed) and ParamTwoOnly the
		/// description; any other state checks both, as CheckInsert does.
		/// </summary>
		private void CheckUpdate(string partUsage, string partUsageDesc)
		{
			bool exists = false;
			var chState = Function.GetChangeState(ReadProperty(OriginalPartUsageProperty), partUsage, ReadProperty(OriginalPartUsageDescProperty), partUsageDesc);
			if (chState.Equals(ChangeState.NoChange))
				return;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUsageGet"))
				{
					if (chState.Equals(ChangeState.ParamOneOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsage", partUsage));
						exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
					}
					else if (chState.Equals(ChangeState.ParamTwoOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsageDesc", partUsageDesc));
						exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
					}
					else
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsage", partUsage));
						exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
						if (exists.Equals(false))
						{
							cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsageDesc", partUsageDesc));
							cmd.Parameters["@p_PartUsage"].Value = null;
							exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
						}
					}
				}
			}
			if (exists)
				throw new DataPortalException(StringResources.EntityExist, this);
		}
		#endregion

		#region Criteria
		/// <summary>
		/// Serializable so it can cross the data portal; its type selects
		/// DataPortal_Fetch(Criteria).
		/// </summary>
		[Serializable]
		private class Criteria
		{
			private readonly string _partUsage = string.Empty;
			private readonly string _partUsageDesc = string.Empty;

			public Criteria(string partUsage, string partUsageDesc)
			{
				_partUsage = partUsage;
				_partUsageDesc = partUsageDesc;
			}
			public string PartUsage
			{
				get { return _partUsage; }
			}
			public string PartUsageDesc
			{
				get { return _partUsageDesc; }
			}
		}
		#endregion
	}
}
