/*
 * Represents one asset history detail row as a CSLA child business object: it is built from a data
 * reader by a parent list, fetched alone by its id, inserted through a stored procedure, or
 * deleted through another. Each load computes a Crc32 checksum over the loaded fields. Delete
 * re-reads the stored row and compares that row's checksum with the one this instance holds, so a
 * delete goes ahead only if the row is unchanged since it was loaded. The Can* permission methods
 * all return true, so the security checks in the factories and Save pass as written.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Core;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
	[Serializable]
	internal class AssetHistoryDetail : DeadlockRetryBusinessBase<AssetHistoryDetail>
	{
		#region Constructors and Factory Methods
        private static int _forceInit;
		
        /// <summary>
        /// Runs after deserialization and does the same single step as the private constructor,
        /// resetting the shared static field.
        /// </summary>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }

		/// <summary>
		/// Used by the data portal when it creates or fetches an instance through the factory
		/// methods.
		/// </summary>
		private AssetHistoryDetail()
		{
            _forceInit = 0; /* do not use an FieldManager initializer */
		}

		/// <summary>
		/// Marking the object old means a parent save treats it as an existing row rather than
		/// inserting it. Marking it a child means CSLA saves it through its parent list.
		/// CheckConcurrency and Child_Insert also use this constructor, only to get a checksum
		/// computed from a fresh row.
		/// </summary>
		internal AssetHistoryDetail(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
			MarkAsChild();
		}

		private static void AddObjectAuthorizationRules()
		{
			
		}

		/// <summary>
		/// Like CanGetObject, CanDeleteObject and CanEditObject, this returns true unconditionally.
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

		internal static AssetHistoryDetail NewAssetHistoryDetail()
		{
			if (!CanAddObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Asset History Detail"));
			}

			// Returns a new child instance through the child data portal.
			return DataPortal.CreateChild<AssetHistoryDetail>();
		}

		internal static AssetHistoryDetail GetAssetHistoryDetail(int historyDetailID)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Asset History Detail"));
			}

			// The int criteria routes to DataPortal_Fetch(int), which throws when no row matches
			// the id.
			return DataPortal.Fetch<AssetHistoryDetail>(historyDetailID);
		}
		
		/// <summary>
		/// The checks run in order (delete, then add, then edit), and the edit check applies to
		/// every save, including new and deleted objects.
		/// </summary>
		public AssetHistoryDetail Save()
		{
			if (IsDeleted && !CanDeleteObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Asset History Detail"));
			}

			if (IsNew && !CanAddObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Asset History Detail"));
			}

			if (!CanEditObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Asset History Detail"));
			}

			return base.Save();
		}
		#endregion

		#region Properties and Methods
		/// <summary>
		/// Read-only outside the class; it is set from the reader in Fetch or from the insert
		/// procedure's output parameter in Child_Insert.
		/// </summary>
		private static readonly PropertyInfo<int> HistoryDetailIDProperty = RegisterProperty<int>(typeof(AssetHistoryDetail), new PropertyInfo<int>("HistoryDetailID", "History Detail ID"));
		public int HistoryDetailID
		{
			get { return GetProperty(HistoryDetailIDProperty); }
		}

		private static readonly PropertyInfo<int> HistoryIDProperty = RegisterProperty<int>(typeof(AssetHistoryDetail), new PropertyInfo<int>("HistoryID", "History ID"));
		public int HistoryID
		{
			get { return GetProperty(HistoryIDProperty); }
		}

		/// <summary>
		/// AssetID, Year and Month are passed to the insert procedure by SetParameters.
		/// </summary>
		private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetHistoryDetail), new PropertyInfo<int>("AssetID", "Asset ID"));
		public int AssetID
		{
			get { return GetProperty(AssetIDProperty); }
			set { SetProperty(AssetIDProperty, value); }
		}

		private static readonly PropertyInfo<int> YearProperty = RegisterProperty<int>(typeof(AssetHistoryDetail), new PropertyInfo<int>("Year", "Year"));
		public int Year
		{
			get { return GetProperty(YearProperty); }
			set { SetProperty(YearProperty, value); }
		}

		private static readonly PropertyInfo<int> MonthProperty = RegisterProperty<int>(typeof(AssetHistoryDetail), new PropertyInfo<int>("Month", "Month"));
		public int Month
		{
			get { return GetProperty(MonthProperty); }
			set { SetProperty(MonthProperty, value); }
		}

		private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(typeof(AssetHistoryDetail), new PropertyInfo<int>("TransactionID", "Transaction ID"));
		public int TransactionID
		{
			get { return GetProperty(TransactionIDProperty); }
			set { SetProperty(TransactionIDProperty, value); }
		}

		private static readonly PropertyInfo<int> TransactionTypeIDProperty = RegisterProperty<int>(typeof(AssetHistoryDetail), new PropertyInfo<int>("TransactionTypeID", "Transaction Type ID"));
		public int TransactionTypeID
		{
			get { return GetProperty(TransactionTypeIDProperty); }
			set { SetProperty(TransactionTypeIDProperty, value); }
		}

		private static readonly PropertyInfo<string> AffectedColumnNameProperty = RegisterProperty<string>(typeof(AssetHistoryDetail), new PropertyInfo<string>("AffectedColumnName", "Affected Column Name"));
		public string AffectedColumnName
		{
			get { return GetProperty(AffectedColumnNameProperty); }
			set { SetProperty(AffectedColumnNameProperty, value); }
		}

		private static readonly PropertyInfo<decimal> CostProperty = RegisterProperty<decimal>(typeof(AssetHistoryDetail), new PropertyInfo<decimal>("Cost", "Cost"));
		public decimal Cost
		{
			get { return GetProperty(CostProperty); }
			set { SetProperty(CostProperty, value); }
		}

		/// <summary>
		/// NotUndoable keeps the checksum out of CSLA's undo snapshots, so an undo does not roll it
		/// back. It has no public setter and is only loaded by Fetch or copied in Child_Insert.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetHistoryDetail), new PropertyInfo<uint>("Crc32", "Checksum"));
		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}
		#endregion

		#region Data Access

		/// <summary>
		/// RunLocal makes this run without a trip to a remote data portal; CheckObjectRules
		/// evaluates the validation rules against the fresh object.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}

		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetHistoryDetailGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryDetailID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; an empty result raises a
                        // DataPortalException.
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetHistoryDetailGet, this);
                        }
                    }
                }
            }
		}

		/// <summary>
		/// The checksum load must stay last, because GetChecksum reads the FieldManager and so
		/// covers only the values loaded before it.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(HistoryDetailIDProperty, rdr.GetInt32("HistoryDetailID"));
			LoadProperty(HistoryIDProperty, rdr.GetInt32("HistoryID"));
			LoadProperty(TransactionIDProperty, rdr.GetInt32("TransactionID"));
			LoadProperty(TransactionTypeIDProperty, rdr.GetInt32("TransactionTypeID"));
			LoadProperty(AffectedColumnNameProperty, rdr.GetString("AffectedColumnName"));
			LoadProperty(CostProperty, rdr.GetDecimal("Cost"));
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		/// <summary>
		/// Runs inside a TransactionScope, so the insert and the follow-up read share one
		/// transaction.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
		private void Child_Insert()
		{
			using(ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
			    using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetHistoryDetailsInsert"))
                {
				    SetParameters(ctx, cmd);
				    cmd.Parameters.Add(ctx.CreateOutParameter("@p_HistoryDetailID", DbType.Int32));
                
				    // Passes the affected row count to Function.CheckRowsAffected together with
				    // the insert error resource.
				    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetHistoryDetailNew, this);

				    // The procedure writes the new id to the output parameter; the cast assumes it
				    // holds an int.
				    LoadProperty(HistoryDetailIDProperty, (int) cmd.Parameters["@p_HistoryDetailID"].Value);
				    // The checksum is taken from a read of the inserted row, so it matches what a
				    // later fetch of the same row would compute in CheckConcurrency.
				    using (CommandWrapper getCmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetHistoryDetailGet"))
				    {
					    getCmd.Parameters.Add(ctx.CreateParameter("@p_HistoryDetailID", ReadProperty(HistoryDetailIDProperty)));
					    using (NullableDataReader rdr = new NullableDataReader(getCmd.ExecuteReader()))
					    {
						    // A temporary instance built from the row computes the checksum
						    // through the same Fetch; only its Crc32 is copied back. If the read
						    // returns no row, Crc32 keeps its current value.
						    if (rdr.Read()) LoadProperty(Crc32Property, new AssetHistoryDetail(rdr).Crc32);
					    }
				    }
                }
            }
		}

        /// <summary>
        /// Used by Child_Insert; ReadProperty reads each field directly from the field manager,
        /// without a property authorization check.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Year", ReadProperty(YearProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Month", ReadProperty(MonthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionTypeID", ReadProperty(TransactionTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AffectedColumnName", ReadProperty(AffectedColumnNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Cost", ReadProperty(CostProperty)));
        }

		/// <summary>
		/// Called when a parent list saves with this item removed; it deletes the row by this
		/// instance's own id.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void Child_DeleteSelf()
        {
            Logger.Info("AssetHistoryDetail DataPortal_DeleteSelf");
            DataPortal_Delete(GetProperty(HistoryDetailIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before the delete command, so a row changed or
                // removed since loading raises an exception and nothing is deleted.
                CheckConcurrency(criteria);

                using (CommandWrapper cmd =
                    ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetHistoryDetailDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryDetailID", criteria));

                    using (BypassPropertyChecks)
                    {
                        // The delete command is run with the deadlock retry setting from the base
                        // class, and its row count is checked with the delete error resource.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.AssetHistoryDetailDelete, this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Example: an instance loaded with checksum A; another session then changes Cost, so the
        /// re-read row yields checksum B. B differs from A, so a ConcurrencyException is thrown. If
        /// the row is gone, EntityNotExist is thrown instead.
        /// </summary>
        private void CheckConcurrency(int historyDetailID)
        {
            AssetHistoryDetail current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetHistoryDetailGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryDetailID", historyDetailID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            current = new AssetHistoryDetail(rdr);
                        }
                    }
                }
            }

            if (Equals(current, null)) throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetHistoryDetail"), this);
            // The inner Equals compares the two uint checksums; Equals(false) is true only when
            // they differ.
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false)) throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetHistoryDetail"), this);
        }
		#endregion

        #region Nested Class Definitions
        /// <summary>
        /// Immutable, serializable pair of a transaction id and a transaction type id.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _transactionID;
            private readonly int _transactionTypeID;

            public int TransactionID
            {
                get { return _transactionID; }
            }

            public int TransactionTypeID
            {
                get { return _transactionTypeID; }
            }

            public Criteria(int transactionID, int transactionTypeID)
            {
                _transactionID = transactionID;
                _transactionTypeID = transactionTypeID;
            }
        }
        #endregion
    }
}
