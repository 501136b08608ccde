/*
 * Keeps one stored row that pairs an AssetPmID with a DateCycleID, using CSLA's BusinessBase, and
 * identifies it by that pair of keys. Static factory methods first check AssetPermission and then
 * go through DataPortal, which calls the DataPortal_* methods that run "faster.AssetPmDateCycle*"
 * stored procedures over a multi-tenant connection. Dates are held in UTC and shown in local time.
 * On insert and update, SetValues fills the parameters and usually recalculates the next date, and
 * afterwards the original keys and a checksum are recorded. Before an update or delete the row is
 * read again and its checksum compared, which detects changes made since this object was loaded; a
 * changed key is also checked for duplicates.
 */
using System;
using System.Reflection;
using System.Security;

using Csla;
using Csla.Rules;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
	[Serializable]
	public class AssetPmDateCycle : BusinessBase<AssetPmDateCycle>
	{
				/// <summary>
		/// Gets/Sets AssetPmID
		/// </summary>
		/// <value>AssetPmID as int</value>
		public int AssetPmID
		{
			get { return GetProperty(AssetPmIDProperty); }
			set { SetProperty(AssetPmIDProperty, value); }
		}
		
		/// <summary>
		/// Gets/Sets DateCycleID
		/// </summary>
		/// <value>DateCycleID as int</value>
		public int DateCycleID
		{
			get { return GetProperty(DateCycleIDProperty); }
			set { SetProperty(DateCycleIDProperty, value); }
		}
		
		/// <summary>
		/// Gets/Sets PmLength
		/// </summary>
		/// <value>PmLength as int</value>
		public int PmLength
		{
			get { return GetProperty(PmLengthProperty); }
			set { SetProperty(PmLengthProperty, value); }
		}
		
		/// <summary>
		/// Gets/Sets DateCycleDesc
		/// </summary>
		/// <value>DateCycleDesc as string</value>
		public string DateCycleDesc
		{
			get { return GetProperty(DateCycleDescProperty); }
			set { SetProperty(DateCycleDescProperty, value); }
		}
		
		/// <summary>
		/// Gets/Sets PmDatePreviousDate
		/// </summary>
		/// <value>PmDatePreviousDate as DateTime</value>
		public DateTime PmDatePreviousDate
		{
			// The field holds UTC; the getter turns it into local time and the setter turns local
			// time back into UTC, so callers work in local time only.
			get { return Function.ToLocalTime(GetProperty(PmDatePreviousDateProperty)); }
			set { SetProperty(PmDatePreviousDateProperty, value.ToUtc()); }
		}
		
		/// <summary>
		/// Gets/Sets PmDateNextDate
		/// </summary>
		/// <value>PmDateNextDate as Nullable(Of DateTime)</value>
		public DateTime? PmDateNextDate
		{
			// Same UTC-to-local handling as the previous date, but a null value is allowed here.
			get { return GetProperty(PmDateNextDateProperty).ToLocalTime(); }
			set { SetProperty(PmDateNextDateProperty, value.ToUtc()); }
		}

        /// <summary>
        /// Fetch never loads this flag, so an object built from a reader keeps false until a caller
        /// sets it, and SetValues then recalculates the next date.
        /// </summary>
        public static readonly PropertyInfo<bool> UsePmNextDateAsIsProperty = RegisterProperty<bool>(c => c.UsePmNextDateAsIs);
        public bool UsePmNextDateAsIs
        {
            get { return GetProperty(UsePmNextDateAsIsProperty); }
            set { SetProperty(UsePmNextDateAsIsProperty, value); }
        }

        /// <summary>
		/// Gets the AssetPmID
		/// </summary>
		/// <value>Original AssetPmID as int</value>
		public int OriginalAssetPmID
		{
			// Key value as last loaded or saved; CheckUpdate compares it with the current
			// AssetPmID to tell whether the key was changed.
			get { return GetProperty(OriginalAssetPmIDProperty); }
		}
		
		/// <summary>
		/// Gets the DateCycleID
		/// </summary>
		/// <value>Original DateCycleID as int</value>
		public int OriginalDateCycleID
		{
			get { return GetProperty(OriginalDateCycleIDProperty); }
		}
		
		/// <summary>
		/// Checksum taken after every fetch, insert and update; CheckConcurrency compares it with
		/// the checksum of a freshly read row.
		/// </summary>
		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}
		
		#region Business Rules
		
		/// <summary>
		/// The display names given here are the friendly names CSLA uses, for example in rule
		/// messages.
		/// </summary>
		private static readonly PropertyInfo<int> AssetPmIDProperty = 
        RegisterProperty<int>(typeof(AssetPmDateCycle), new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));
		private static readonly PropertyInfo<int> DateCycleIDProperty = 
        RegisterProperty<int>(typeof(AssetPmDateCycle), new PropertyInfo<int>("DateCycleID", "Date Cycle ID"));
		private static readonly PropertyInfo<int> PmLengthProperty = 
        RegisterProperty<int>(typeof(AssetPmDateCycle), new PropertyInfo<int>("PmLength", "Pm Length"));
		private static readonly PropertyInfo<string> DateCycleDescProperty = 
        RegisterProperty<string>(typeof(AssetPmDateCycle), new PropertyInfo<string>("DateCycleDesc", "Date Cycle Description"));
		private static readonly PropertyInfo<DateTime> PmDatePreviousDateProperty = 
        RegisterProperty<DateTime>(typeof(AssetPmDateCycle), new PropertyInfo<DateTime>("PmDatePreviousDate", "Pm Date Previous Date"));
		private static readonly PropertyInfo<DateTime?> PmDateNextDateProperty = 
        RegisterProperty<DateTime?>(typeof(AssetPmDateCycle), new PropertyInfo<DateTime?>("PmDateNextDate", "Pm Date Next Date"));
		private static readonly PropertyInfo<int> OriginalAssetPmIDProperty = 
        RegisterProperty<int>(typeof(AssetPmDateCycle), new PropertyInfo<int>("OriginalAssetPmID", "Original Asset Pm ID"));
		private static readonly PropertyInfo<int> OriginalDateCycleIDProperty = 
        RegisterProperty<int>(typeof(AssetPmDateCycle), new PropertyInfo<int>("OriginalDateCycleID", "Original Date Cycle ID"));
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = 
        RegisterProperty<uint>(typeof(AssetPmDateCycle), new PropertyInfo<uint>("Crc32", "Checksum"));

		#endregion // Business Rules

		#region Criteria

		/// <summary>
		/// Marked serializable so it can be passed through the DataPortal to DataPortal_Fetch and
		/// DataPortal_Delete.
		/// </summary>
		[Serializable]
		private class CriteriaDate
		{
		    private readonly int _assetPmID;
		    public int AssetPmID { get { return _assetPmID; } }
		    private readonly int _dateCycleID;
		    public int DateCycleID { get { return _dateCycleID; } }

		    public CriteriaDate(int assetPmID, int dateCycleID)
			{
				_assetPmID = assetPmID;
				_dateCycleID = dateCycleID;
			}
		}

		#endregion
		/// <summary>
		/// Both keys together give the identity, for example AssetPmID 12 and DateCycleID 3 give
		/// "12:3".
		/// </summary>
		protected override object GetIdValue()
		{		    
           return string.Format("{0}:{1}",
                ReadProperty(AssetPmIDProperty),
                ReadProperty(DateCycleIDProperty));
        }
		
		#region Factory Methods
		
				
		/// <summary>
		/// Adding and editing both need AssetPmWrite, so a user who can add can also pass the edit
		/// check in Save.
		/// </summary>
		public static bool CanAddObject()
		{
			return AssetPermission.Check(AssetPerm.AssetPmWrite);
		}
		

		public static bool CanGetObject()
		{
			return AssetPermission.Check(AssetPerm.AssetPmRead);
		}
		
		public static bool CanDeleteObject()
		{
			return AssetPermission.Check(AssetPerm.AssetPMsDelete);
		}

		public static bool CanEditObject()
		{
			return AssetPermission.Check(AssetPerm.AssetPmWrite);
		}

		/// <summary>
		/// DataPortal builds instances through this constructor, so callers must use the static
		/// factory methods.
		/// </summary>
		private AssetPmDateCycle()
		{ /* require use of factory methods */ }

		/// <summary>
		/// MarkOld makes the object count as an existing row, so a later save runs an update rather
		/// than an insert.
		/// </summary>
		internal AssetPmDateCycle(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}
		
				/// <summary>
				/// Throws SecurityException before any data access when the user lacks add
				/// permission.
				/// </summary>
				public static AssetPmDateCycle NewAssetPmDateCycle()
		{
			if (!CanAddObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetPmDateCycle"));
			}
			
			return DataPortal.Create<AssetPmDateCycle>();
		}
		
		
		/// <summary>
		/// Throws SecurityException without read permission; DataPortal_Fetch throws if no row has
		/// this pair of keys.
		/// </summary>
		public static AssetPmDateCycle GetDateCycle(int assetPmID, int dateCycleID)
		{
			if(!CanGetObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmDateCycle"));
			}

			return DataPortal.Fetch<AssetPmDateCycle>(new CriteriaDate(assetPmID, dateCycleID));
		}

		/// <summary>
		/// Marked obsolete with error set to true, so any call to it fails at compile time; deletes
		/// go through MarkDelete and Save, which ends in DataPortal_DeleteSelf.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int assetPmID, int dateCycleID)
		{
			if (!CanDeleteObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetPmDateCycle"));
			}
			
			DataPortal.Delete<AssetPmDateCycle>(new CriteriaDate(assetPmID, dateCycleID));
		}		
		
		/// <summary>
		/// The checks add up: a deleted object needs both delete and edit permission, a new object
		/// needs both add and edit permission, and every save needs edit permission.
		/// </summary>
		public AssetPmDateCycle Save()
		{			

			if (IsDeleted && !CanDeleteObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetPmDateCycle"));
			}
			
			if (IsNew && !CanAddObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetPmDateCycle"));
			}

			if (!CanEditObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetPmDateCycle"));
			}
			
			return base.Save();
		}

		#endregion

		#region Data Access
		
        /// <summary>
        /// RunLocal keeps creation on the calling side with no database call; only the object rules
        /// are checked.
        /// </summary>
        [RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}
		
		
				/// <summary>
				/// Any rows after the first are ignored; no row at all throws AssetPmDateCycleGet
				/// so a missing key never yields an empty object.
				/// </summary>
				private void DataPortal_Fetch(CriteriaDate criteriaDate)
		{
			using (ZennotiaConnectionManager zennotiaCtx = ZennotiaConnectionManager.GetMultiTennantManager())
			{                
				using (var cmd = zennotiaCtx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmDateCycleGet"))
				{
					cmd.Parameters.Add(zennotiaCtx.CreateParameter("@p_AssetPmID", criteriaDate.AssetPmID));
					
					cmd.Parameters.Add(zennotiaCtx.CreateParameter("@p_DateCycleID", criteriaDate.DateCycleID));
					
					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (rdr.Read())
						{
							Fetch(rdr);
						}
						else
						{
							throw new DataPortalException(ExceptionResources.AssetPmDateCycleGet, this);
						}
					}
				}
			}


		}
		
		/// <summary>
		/// Reads the row's columns into fields with LoadProperty, which runs no rules and leaves
		/// the object unchanged. The original keys are copied from the loaded keys, and the
		/// checksum is taken last, after every field is set.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{            
            LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
		    
		    LoadProperty(DateCycleIDProperty, rdr.GetInt32("DateCycleID"));
		    // The column is named PmDateLength while the property is PmLength.
		    LoadProperty(PmLengthProperty, rdr.GetInt32("PmDateLength"));
		    LoadProperty(PmDatePreviousDateProperty, rdr.GetDateTime("PmDatePreviousDate"));
		    LoadProperty(PmDateNextDateProperty, rdr.GetNullableDateTime("PmDateNextDate"));
		    LoadProperty(DateCycleDescProperty, rdr.GetNullableString("DateCycleDesc"));
		    LoadProperty(OriginalAssetPmIDProperty, ReadProperty(AssetPmIDProperty));
		    LoadProperty(OriginalDateCycleIDProperty, ReadProperty(DateCycleIDProperty));
		    LoadProperty(Crc32Property, FieldManager.GetChecksum());
		}
		
		/// <summary>
		/// Runs in a TransactionScope, so the existence check, the insert and their separate
		/// connections join one transaction.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{            
			using (ZennotiaConnectionManager zennotiaCtx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Throws EntityExist before the insert when the key pair is already stored.
				CheckInsert(ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty));

				using (var cmd = zennotiaCtx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmDateCycleInsert"))
				{
					SetValues(zennotiaCtx, cmd);
                    
                    // SetValues may have changed PmDateNextDate through StoreNextDate before this
                    // runs.
                    int rows = cmd.ExecuteNonQuery();
					
					Function.CheckRowsAffected(rows, true, ExceptionResources.AssetPmDateCycleNew, this);

					// Once the insert succeeds, the current keys become the originals and the
					// checksum is taken again, now including any calculated next date.
					LoadProperty(OriginalAssetPmIDProperty, ReadProperty(AssetPmIDProperty));
					LoadProperty(OriginalDateCycleIDProperty, ReadProperty(DateCycleIDProperty));
					LoadProperty(Crc32Property, FieldManager.GetChecksum());
				}
			}
		}
		
		/// <summary>
		/// Fills parameters by name for both the insert and update procedures; all values are read
		/// with ReadProperty, so the dates go out in UTC.
		/// </summary>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
            cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
		    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty)));
		    cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));

            // The next date is passed unchanged (the field already holds UTC) only when
            // UsePmNextDateAsIs is true and a next date exists. In every other case it is
            // calculated from DateCycleID, the previous date in local time and PmLength, then
            // turned back into UTC and kept on the object.
            if (ReadProperty(UsePmNextDateAsIsProperty))
                if (ReadProperty(PmDateNextDateProperty) != null)
		            cmd.Parameters.Add(ctx.CreateParameter("@p_PmDateNextDate",         ReadProperty(PmDateNextDateProperty))); 
                else
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PmDateNextDate",         StoreNextDate(Convert.ToDateTime(Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), 
                                                                                                                                        Function.ToLocalTime(ReadProperty(PmDatePreviousDateProperty)),           
                                                                                                                                        ReadProperty(PmLengthProperty))).ToUtc()))); 
            else
                cmd.Parameters.Add(ctx.CreateParameter("@p_PmDateNextDate",         StoreNextDate(Convert.ToDateTime(Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), 
                                                                                                                                        Function.ToLocalTime(ReadProperty(PmDatePreviousDateProperty)),           
                                                                                                                                        ReadProperty(PmLengthProperty))).ToUtc()))); 

            cmd.Parameters.Add(ctx.CreateParameter("@p_PmDatePreviousDate",     ReadProperty(PmDatePreviousDateProperty)));
		    // The user's identity name goes to the procedure as context information.
		    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));            
		}
		
		// The calculated next date is kept on the object, so its checksum matches the stored row.
		private DateTime StoreNextDate(DateTime nextDate)
		{
			LoadProperty(PmDateNextDateProperty, (DateTime?)nextDate);
			return nextDate;
		}

		/// <summary>
		/// Order matters: the concurrency check must pass against the stored row before CheckUpdate
		/// and the update run, all inside one TransactionScope.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (ZennotiaConnectionManager zennotiaCtx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Uses the current key values, so the row read back is the one stored under the
				// keys the object holds now.
				CheckConcurrency(ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty));
				
				CheckUpdate(ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty));

				using (var cmd = zennotiaCtx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmDateCycleUpdate"))
				{
					SetValues(zennotiaCtx, cmd);
					
					int rows = cmd.ExecuteNonQuery();
					
					// After a successful update the originals and checksum are reset, so a second
					// save compares against what was just written.
					Function.CheckRowsAffected(rows, true, ExceptionResources.AssetPmDateCycleUpdate, this);
					
					LoadProperty(OriginalAssetPmIDProperty, ReadProperty(AssetPmIDProperty));
					LoadProperty(OriginalDateCycleIDProperty, ReadProperty(DateCycleIDProperty));
					LoadProperty(Crc32Property, FieldManager.GetChecksum());
				}
			}
		}
		
		/// <summary>
		/// Builds the criteria from this object's own keys so the shared delete path can be used.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{	
			DataPortal_Delete(new CriteriaDate(ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty)));
		}

		/// <summary>
		/// Runs CheckConcurrency first, so a row that another user changed or removed since loading
		/// throws instead of being deleted.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(CriteriaDate criteriaDate)
		{	
			using (ZennotiaConnectionManager zennotiaCtx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				CheckConcurrency(ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty));

				using (var cmd = zennotiaCtx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmDateCycleDelete"))
				{
					cmd.Parameters.Add(zennotiaCtx.CreateParameter("@p_AssetPmID", criteriaDate.AssetPmID));
					
					cmd.Parameters.Add(zennotiaCtx.CreateParameter("@p_DateCycleID", criteriaDate.DateCycleID));
                    
                    cmd.Parameters.Add(zennotiaCtx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
					
					int rows = cmd.ExecuteNonQuery();
					
					Function.CheckRowsAffected(rows, true, ExceptionResources.AssetPmDateCycleDelete, this);
				}
			}
		}
		
		/// <summary>
		/// ExecuteScalar returns null only when the procedure gives back no rows, so any returned
		/// row, even with a null first column, counts as existing. For example, a pair that is not
		/// yet stored gives null, exist stays false, and nothing is thrown.
		/// </summary>
		private void CheckInsert(int assetPmID, int dateCycleID)
		{
			bool exist = false;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmDateCycleIsExists"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));
					
					cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", dateCycleID));
					
					
					exist = (cmd.ExecuteScalar() != null);
					
				}
			}
			
			if (exist)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}

		/// <summary>
		/// Reads the stored row into a second instance through the reader constructor, whose Fetch
		/// computes that row's checksum. No row throws EntityNotExist; a checksum different from
		/// this object's Crc32 throws ConcurrencyException.
		/// </summary>
		private void CheckConcurrency(int assetPmID, int dateCycleID)
		{
			AssetPmDateCycle curVersion = null;
			using (ZennotiaConnectionManager zennotiaCtx = ZennotiaConnectionManager.GetMultiTennantManager())
			{                
				using (var cmd = zennotiaCtx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmDateCycleGet"))
				{
					cmd.Parameters.Add(zennotiaCtx.CreateParameter("@p_AssetPmID", assetPmID));
					
					cmd.Parameters.Add(zennotiaCtx.CreateParameter("@p_DateCycleID", dateCycleID));
					
					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (rdr.Read())
						{
							curVersion = new AssetPmDateCycle(rdr);
						}
					}
				}
			}

			if (Equals(curVersion, null))
			{
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetPmDateCycle"), this);
			}

			if (!ReadProperty(Crc32Property).Equals(curVersion.Crc32))
			{
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetPmDateCycle"), this);
			}
		}

		/// <summary>
		/// Only when the comparison of the original and current keys reports something other than
		/// NotChanged is the new key pair checked with CheckInsert, so an update that moves onto a
		/// pair already stored throws EntityExist.
		/// </summary>
		private void CheckUpdate(int assetPmID, int dateCycleID)
		{
			if (!Function.GetChangeState(
					ReadProperty(OriginalAssetPmIDProperty), assetPmID,
					ReadProperty(OriginalDateCycleIDProperty), dateCycleID).Equals(ChangeState.NotChanged))
			{
				CheckInsert(assetPmID, dateCycleID);
			}
		}
		
		#endregion		
	}
	
}
