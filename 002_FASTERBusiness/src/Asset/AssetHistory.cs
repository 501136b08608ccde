/*
 * Keeps monthly cost totals per asset in the Asset.History table, and records which columns each
 * transaction changed so that the change can be undone later. AssetHistory is a CSLA business
 * object that reads one row by asset, year and month through the AssetHistoryGet stored procedure.
 * The static Create and Delete methods run WorkOrderHistoryCommand or FuelHistoryCommand through
 * the data portal. For an edited or deleted transaction, each command first reverses the earlier
 * amounts using the AssetHistoryDetail rows saved for it. Unless it is deleting, it then adds the
 * new amount to the month's row, inserting that row when it is absent. The query builders both
 * produce the SQL and fill the command's list of affected columns, which the execute step turns
 * into new detail rows, so the query must be built before those rows are written.
 */
using System;
using System.Data;
using System.Security;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FASTER.Application.TableLookup;
using FASTER.Application.Common;
using FASTER.Application.TableLookup.M;

using Csla;
using Csla.Security;

namespace FASTER.Business.Asset
{
	/// <summary>
	/// CSLA editable object for one Asset.History row, identified by asset, year and month. It also
	/// hosts the static entry points and the private commands that add cost amounts to those rows
	/// or reverse them.
	/// </summary>
	[Serializable]
	public class AssetHistory : BusinessBase<AssetHistory>
	{
		#region Attributes

		/// <summary>
		/// Registered CSLA property metadata. The public HistoryID property has only a getter, so
		/// this value is filled solely through LoadProperty when a row is read.
		/// </summary>
		private static readonly PropertyInfo<int> HistoryIDProperty = RegisterProperty<int>(c => c.HistoryID);
		private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
		private static readonly PropertyInfo<int> YearProperty = RegisterProperty<int>(c => c.Year);
		private static readonly PropertyInfo<int> MonthProperty = RegisterProperty<int>(c => c.Month);
		/// <summary>
		/// Crc32 is exposed read-only and is not loaded by Fetch. CheckConcurrency compares its
		/// value with the one on a freshly read row.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

		#endregion

		#region Constructors

		/// <summary>
		/// The data portal can still construct the object through this private constructor when
		/// Create or Fetch runs.
		/// </summary>
		private AssetHistory()
		{ 
			/* Require use of factory methods */ 
		}

		/// <summary>
		/// Builds an instance directly from a reader already positioned on a row, as
		/// CheckConcurrency does, without a data portal call.
		/// </summary>
		internal AssetHistory(NullableDataReader dr)
		{
			// MarkOld clears the new flag first, so the object counts as an existing record and a
			// later save is treated as an update, not an insert.
			MarkOld();
			Fetch(dr);
		}

		#endregion

		#region Authorization Rules 

		private static void AddObjectAuthorizationRules()
		{
			
		}

		/// <summary>
		/// All four Can methods return true unconditionally, so as written the SecurityException
		/// branches in the factory methods and in Save are never taken.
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

		/// <summary>
		/// Checks add permission, then obtains a new, unsaved instance from the data portal.
		/// </summary>
		public static AssetHistory NewAssetHistory()
		{
			if (!CanAddObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "AssetHistory"));

			return DataPortal.Create<AssetHistory>();
		}

		/// <summary>
		/// Month comes before year in the arguments, matching the Criteria constructor. The fetch
		/// throws DataPortalException when no row exists for that asset and period.
		/// </summary>
		public static AssetHistory Get(int assetID, int month, int year)
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetHistory"));

			return DataPortal.Fetch<AssetHistory>(new Criteria(assetID, month, year));
		}

		/// <summary>
		/// Permission checks run in the order delete, add, then edit. The edit check applies to
		/// every save, new and deleted objects included, before the CSLA base Save does the actual
		/// persistence.
		/// </summary>
		public AssetHistory Save()
		{
			if (IsDeleted && !CanDeleteObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetHistory"));
			if (IsNew && !CanAddObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "AssetHistory"));
			if (!CanEditObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetHistory"));

			return base.Save();
		}

		#endregion

		#region Criteria
		/// <summary>
		/// Serializable so it can travel through the data portal. It carries the lookup key into
		/// DataPortal_Fetch.
		/// </summary>
		[Serializable]
		private class Criteria
		{
			private readonly int _assetID;
			private readonly int _month;
			private readonly int _year;

			public int AssetID
			{
				get { return _assetID; }
			}
			public int Year
			{
				get { return _year; }
			}
			public int Month
			{
				get { return _month; }
			}

			public Criteria(int assetID, int month, int year)
			{
				_assetID = assetID;
				_month = month;
				_year = year;
			}
		}
		#endregion

		#region Data Access 

        /// <summary>
        /// CSLA calls this for Get with the criteria. It runs the AssetHistoryGet stored procedure
        /// for the asset, year and month and loads only the first row returned.
        /// </summary>
        void DataPortal_Fetch(Criteria criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetHistoryGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_Year", criteria.Year));
					cmd.Parameters.Add(ctx.CreateParameter("@p_Month", criteria.Month));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// When no row comes back, the method throws instead of leaving an empty
						// object, so Get never yields an instance for a missing period.
						if (dr.Read())
						{
							Fetch(dr);
							return;
						}
						throw new DataPortalException(ExceptionResources.AssetHistoryInfoGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Copies the four key columns from the current reader row into the properties.
		/// LoadProperty bypasses business rules and does not mark the object dirty.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(HistoryIDProperty, dr.GetInt32("HistoryID"));
			LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
			LoadProperty(YearProperty, dr.GetInt32("Year"));
			LoadProperty(MonthProperty, dr.GetInt32("Month"));
		}
		#endregion

		#region Command
        /// <summary>
        /// Records a work-order cost whose target columns depend on which lookup lists contain
        /// repairReasonID. When isEdit is true, the command first reverses the amounts recorded
        /// earlier for transactonID and costType, then applies the new ones. A false
        /// ExecutionStatus means the last statement touched no rows and becomes a
        /// DataPortalException.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, ConflictResolution = TransactionIsolationLevel.Unspecified, Timeout = GlobalConstants.TRANSACTION_TIMEOUT)]
        public static void CreateWorkOrderHistory(int assetID, DateTime transactionDate, int repaireReasonID, decimal cost, AssetHistoryCostType costType, int transactonID, bool isEdit, decimal markupCost, bool enableDeadlockRetry = true)
        {
            try
            {
                if (!DataPortal.Execute(new WorkOrderHistoryCommand(assetID, transactionDate, repaireReasonID, cost, costType, transactonID, isEdit, markupCost, enableDeadlockRetry)).ExecutionStatus)
                {
                    if (isEdit)
                        throw new DataPortalException(ExceptionResources.AssetHistoryUpdateException, new Exception(ExceptionResources.AssetHistoryUpdateException));
                    else
                        throw new DataPortalException(ExceptionResources.AssetHistoryException, new Exception(ExceptionResources.AssetHistoryException));
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the one thrown just above, is rewrapped here. Callers
                // therefore receive a DataPortalException, chosen by isEdit, whose inner exception
                // holds the original cause.
                if (isEdit)
                    throw new DataPortalException(ExceptionResources.AssetHistoryUpdateException, ex, null);
                else
                    throw new DataPortalException(ExceptionResources.AssetHistoryException, ex, null);
            }
        }

        /// <summary>
        /// Variant for costType Other. otherCostType picks Part, Labor, Sublet or Other, and the
        /// amount goes to RepairCost plus that category's cost and markup columns, with no
        /// repair-reason lookup. Error handling mirrors the overload above.
        /// </summary>
        public static void CreateWorkOrderHistory(int assetID, DateTime transactionDate, decimal cost, AssetHistoryCostType costType, AssetHistoryCostType otherCostType, int transactonID, bool isEdit, decimal markupCost, bool enableDeadlockRetry = true)
        {
            try
            {
                if (!DataPortal.Execute(new WorkOrderHistoryCommand(assetID, transactionDate, cost, costType, otherCostType, transactonID, isEdit, markupCost, enableDeadlockRetry)).ExecutionStatus)
                {
                    if (isEdit)
                        throw new DataPortalException(ExceptionResources.AssetHistoryUpdateException, new Exception(ExceptionResources.AssetHistoryUpdateException));
                    else
                        throw new DataPortalException(ExceptionResources.AssetHistoryException, new Exception(ExceptionResources.AssetHistoryException));
                }
            }
            catch (Exception ex)
            {
                if (isEdit)
                    throw new DataPortalException(ExceptionResources.AssetHistoryUpdateException, ex, null);
                else
                    throw new DataPortalException(ExceptionResources.AssetHistoryException, ex, null);
            }
        }

        /// <summary>
        /// Reverses every amount recorded for transactonID under costType and discards those detail
        /// records, adding nothing. If no detail rows exist, no update runs, ExecutionStatus stays
        /// false and this method throws.
        /// </summary>
        public static void DeleteWorkOrderHistory(AssetHistoryCostType costType, int transactonID, bool enableDeadlockRetry = true)
        {
            try
            {
                if (!DataPortal.Execute(new WorkOrderHistoryCommand(costType, transactonID, enableDeadlockRetry)).ExecutionStatus)
                {
                    throw new DataPortalException(ExceptionResources.AssetHistoryUpdateException, new Exception(ExceptionResources.AssetHistoryUpdateException));
                }
            }
            catch (Exception ex)
            {
                    throw new DataPortalException(ExceptionResources.AssetHistoryUpdateException, ex, null);
            }
        }

		/// <summary>
		/// Command that changes Asset.History for one work-order transaction. Its fields are fixed
		/// at construction. DataPortal_Execute reverses earlier amounts when editing or deleting,
		/// and otherwise inserts or updates the month's row, using the query builders below to
		/// write the SQL and record the touched columns.
		/// </summary>
		[Serializable]
        private class WorkOrderHistoryCommand : CommandBase<WorkOrderHistoryCommand>
		{
			private readonly int _assetID;
			private readonly int _year;
			private readonly int _month;
			private readonly int _repairResonID;
			private readonly decimal _cost;
			private readonly AssetHistoryCostType _costType;
			private readonly AssetHistoryCostType _otherCostType;
			private readonly int _transactionID;
			private readonly bool _isEdit;
			private readonly bool _isDelete;
			/// <summary>
			/// Holds the row count from the most recent ExecuteNonQuery, so after an edit it
			/// reflects the insert or update, not the reversals.
			/// </summary>
			private int _executionStatus;
			/// <summary>
			/// Filled by the query builders as a side effect. Each name later becomes one
			/// AssetHistoryDetail row.
			/// </summary>
			private readonly List<string> _affectedColumnNames = new List<string>();
			/// <summary>
			/// Repair reason IDs taken from the four lookup lists. A reason can belong to several
			/// lists, and each list it belongs to adds its own columns.
			/// </summary>
			private readonly List<int> _accidentReasonIDList;
			private readonly List<int> _maintenanceReasonIDList;
			private readonly List<int> _capitalizationReasonIDList;
			private readonly List<int> _warrantyReasonIDList;
            private readonly bool _enableDeadlockRetry;
			private readonly decimal _markupCost;

			/// <summary>
			/// True only when the last statement affected at least one row.
			/// </summary>
			public bool ExecutionStatus
			{
				get
				{
					if (_executionStatus > 0)
						return true;
					return false;
				}
			}

            /// <summary>
            /// Used for reason-based costs. The transaction date contributes only its year and
            /// month. The four reason ID lists are loaded here from the lookup lists on the calling
            /// side, before the command is sent through the data portal.
            /// </summary>
            public WorkOrderHistoryCommand(int assetID, DateTime transactionDate, int repaireReasonID, decimal cost, AssetHistoryCostType costType, int transactionID, bool isEdit, decimal markupCost, bool enableDeadlockRetry)
			
			{
				_assetID = assetID;
				_year = transactionDate.Year;
				_month = transactionDate.Month;
				_repairResonID = repaireReasonID;
				_cost = cost;
				_costType = costType;
				_transactionID = transactionID;
				_isEdit = isEdit;
				_isDelete = false;
                _enableDeadlockRetry = enableDeadlockRetry;
                _accidentReasonIDList = TLAccidentHistoryInfoList.GetInfoList().Select(accidentHistoryInfo => accidentHistoryInfo.RepairReasonID).ToList();
                _maintenanceReasonIDList = TLMaintenanceHistoryInfoList.GetInfoList().Select(maintenanceHistoryInfo => maintenanceHistoryInfo.RepairReasonID).ToList();
                _capitalizationReasonIDList = TLCapitalizationHistoryInfoList.GetInfoList().Select(capitalizationHistoryInfo => capitalizationHistoryInfo.RepairReasonID).ToList();
                _warrantyReasonIDList = TLWarrantyHistoryInfoList.GetInfoList().Select(warrantyHistoryInfo => warrantyHistoryInfo.RepairReasonID).ToList();
				_markupCost = markupCost;
			}
			
			
            /// <summary>
            /// Used for costType Other, so this constructor must be given that cost type. The
            /// reason lists and _repairResonID keep their defaults, and only the Other branch of
            /// both query builders avoids reading them, because it switches on _otherCostType
            /// instead.
            /// </summary>
            public WorkOrderHistoryCommand(int assetID, DateTime transactionDate, decimal cost, AssetHistoryCostType costType, AssetHistoryCostType otherCostType, int transactionID, bool isEdit, decimal markupCost, bool enableDeadlockRetry)
			{
				_assetID = assetID;
				_year = transactionDate.Year;
				_month = transactionDate.Month;
				_cost = cost;
				_costType = costType;
				_otherCostType = otherCostType;
				_transactionID = transactionID;
				_isEdit = isEdit;
				_isDelete = false;
                _enableDeadlockRetry = enableDeadlockRetry;
				_markupCost = markupCost;
			}

            /// <summary>
            /// Delete form. Only cost type and transaction are set, so asset, year and month are
            /// zero and DataPortal_Execute runs just the reversal block.
            /// </summary>
            public WorkOrderHistoryCommand(AssetHistoryCostType costType, int transactionID, bool enableDeadlockRetry)
			{
				_costType = costType;
				_transactionID = transactionID;
				_isEdit = false;
				_isDelete = true;
                _enableDeadlockRetry = enableDeadlockRetry;
			}

			/// <summary>
			/// Runs a separate nested command through the data portal to learn whether the month's
			/// row already exists.
			/// </summary>
			private bool IsExists(int assetID, int year, int month)
			{
                return DataPortal.Execute(new CheckExistsCommand(assetID, year, month)).IsExists;
			}

            /// <summary>
            /// Existence probe that reuses the AssetHistoryGet procedure but reads only a scalar.
            /// </summary>
            [Serializable]
            private class CheckExistsCommand : CommandBase<CheckExistsCommand>
            {
                private readonly int _assetID;
                private readonly int _year;
                private readonly int _month;

                private bool _isExists;
                public bool IsExists
                {
                    get { return _isExists; }
                }

                public CheckExistsCommand(int assetID, int year, int month)
                {
                    _assetID = assetID;
                    _year = year;
                    _month = month;
                }

                [Transactional(TransactionalTypes.TransactionScope, ConflictResolution = TransactionIsolationLevel.Unspecified, Timeout = GlobalConstants.TRANSACTION_TIMEOUT)]
                protected override void DataPortal_Execute()
                {
                    using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                    {
                        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetHistoryGet"))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", _assetID));
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Year", _year));
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Month", _month));
                            // ExecuteScalar yields null when the procedure returns no rows. Any
                            // first-column value, even a database null, therefore counts as
                            // existing.
                            _isExists = (!object.Equals(cmd.ExecuteScalar(),null));
                        }
                    }
                }
            }

			/// <summary>
			/// Order matters here. For an edit, the reversal block runs first and the new amounts
			/// are added afterwards, so the month totals end up holding only the new figures. For a
			/// delete, only the reversal runs.
			/// </summary>
			[Transactional(TransactionalTypes.TransactionScope, ConflictResolution = TransactionIsolationLevel.Unspecified, Timeout = GlobalConstants.TRANSACTION_TIMEOUT)]
            protected override void DataPortal_Execute()
			{
				if (_isEdit || _isDelete)
				{
					try
					{
						AssetHistoryDetailList assetHistoryDetailList = null;
                        // Detail rows are matched by transaction ID and the numeric cost type. A
                        // transaction recorded under a different cost type is not reversed here.
                        assetHistoryDetailList = AssetHistoryDetailList.GetList(_transactionID, (int)_costType);
						foreach (AssetHistoryDetail assetHistoryDetail in assetHistoryDetailList)
						{
							// Wraps the stored column name in brackets and doubles any closing
							// bracket so the name is read as one identifier; PartCost becomes
							// [PartCost].
							string columnName = "[" + assetHistoryDetail.AffectedColumnName.Replace("]", "]]") + "]";
							// Subtracts the recorded amount from that column in the row identified
							// by HistoryID, not by asset and month. The original row is therefore
							// still corrected when an edit moves the transaction to another asset
							// or month.
							string query = "UPDATE Asset.History Set " + columnName + " = " + columnName + "-@p_Cost Where HistoryID= @p_HistoryID";
							using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
							{
								using (CommandWrapper cmd = ctx.CreateCommand(CommandType.Text, query))
								{
									cmd.Parameters.Add(ctx.CreateParameter("@p_Cost", assetHistoryDetail.Cost));
									cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryID", assetHistoryDetail.HistoryID));
                                    _executionStatus = cmd.ExecuteNonQuery(_enableDeadlockRetry);
								}
							}
                            assetHistoryDetail.EnableDeadlockRetry = _enableDeadlockRetry;
						}
						// Clearing the list and saving it discards the detail records just
						// reversed, so a later edit or delete does not subtract the same amounts
						// again.
						assetHistoryDetailList.Clear();
						assetHistoryDetailList.Save();
					}
					catch (SecurityException unauthorizedEx)
					{
						// Failures in the reversal are routed to ExceptionHandler instead of
						// propagating straight out of this block. The insert or update below is
						// reached only if that handler returns.
						new ExceptionHandler().HandleException(unauthorizedEx);
					}
					catch (DataPortalException dataPortalEx)
					{
						new ExceptionHandler().HandleException(dataPortalEx);
					}
					catch (Exception multiEx)
					{
						new ExceptionHandler().HandleException(multiEx, StringResources.GeneralException, "Update Asset history "
                            + " and Delete Asset history details.");
					}
				}
				// Skipped for deletes. For new and edited transactions, the amount is added to the
				// month's row.
				if (!_isDelete)
				{
					// Whether the row for this asset, year and month exists decides the statement.
					// An existing row gets an UPDATE that adds to its totals; a missing one gets
					// an INSERT that creates it with the amounts as starting values.
					var isExists = IsExists(_assetID, _year, _month);
					string query;
					if (isExists)
					{
						query = GetUpdateQuery();
					}
					else
					{
						query = GetInsertQuery();
					}

					using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
					{
						using (CommandWrapper cmd = ctx.CreateCommand(CommandType.Text, query))
						{
							cmd.Parameters.Add(ctx.CreateParameter("@p_Cost", _cost));
							// The markup parameter is the cost times the markup rate, rounded to
							// three decimals; for cost 200 and markupCost 0.15 it is 30.000. The
							// same value is stored on the markup detail rows, so a later reversal
							// subtracts exactly what was added.
							cmd.Parameters.Add(ctx.CreateParameter("@p_MarkupCost", Math.Round(_cost * _markupCost, 3)));
							cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", _assetID));
							cmd.Parameters.Add(ctx.CreateParameter("@p_Year", _year));
							cmd.Parameters.Add(ctx.CreateParameter("@p_Month", _month));
                            // The query was built before this point, so _affectedColumnNames is
                            // already complete when the detail loop below runs.
                            _executionStatus = cmd.ExecuteNonQuery(_enableDeadlockRetry);
                            AssetHistoryDetail assetHistoryDetail = null;
							var assetHistoryDetailList = AssetHistoryDetailList.NewAssetHistoryDetailList();
							// One AssetHistoryDetail is written per touched column. It records
							// asset, period, transaction, cost type and the amount added, which is
							// what the reversal block later subtracts.
							foreach (string affectedColumnName in _affectedColumnNames)
							{
								try
								{
									assetHistoryDetail = AssetHistoryDetail.NewAssetHistoryDetail();
									assetHistoryDetail.AssetID = _assetID;
									assetHistoryDetail.Month = _month;
									assetHistoryDetail.Year = _year;
									assetHistoryDetail.TransactionID = _transactionID;
									assetHistoryDetail.TransactionTypeID = (int)_costType;
									assetHistoryDetail.AffectedColumnName = affectedColumnName;
									// Markup columns received @p_MarkupCost in the SQL, so their
									// detail stores the rounded markup. Every other column,
									// RepairCost included, received @p_Cost.
									if (affectedColumnName == "PartMarkupCost" || affectedColumnName == "SubletMarkupCost" ||
										affectedColumnName == "OtherMarkupCost" || affectedColumnName == "LaborMarkupCost" ||
										affectedColumnName == "AccidentMarkupCost" || affectedColumnName == "CapitalMarkupCost" ||
										affectedColumnName == "MaintenanceMarkupCost" || affectedColumnName == "WarrantyMarkupCost")
									{
										assetHistoryDetail.Cost = Math.Round(_cost * _markupCost, 3);
									}
									else
									{
										assetHistoryDetail.Cost = _cost;
									}
                                    assetHistoryDetail.EnableDeadlockRetry = _enableDeadlockRetry;
									assetHistoryDetailList.Add(assetHistoryDetail);
								}
								catch (SecurityException unauthorizedEx)
								{
									new ExceptionHandler().HandleException(unauthorizedEx);
								}
								catch (DataPortalException dataPortalEx)
								{
									new ExceptionHandler().HandleException(dataPortalEx);
								}
								catch (Exception multiEx)
								{
									new ExceptionHandler().HandleException(multiEx, ExceptionResources.AssetHistoryDetailNew);
								}
							}
							// Saves all new detail rows in one call after the loop. A detail whose
							// construction threw was handled above and is not in the list.
							assetHistoryDetailList.Save();
						}
					}
				}
			}

			private string GetUpdateQuery()
			{
				var query = new StringBuilder("Update Asset.History Set ");

				switch (_costType)
				{
					case AssetHistoryCostType.Part:
					case AssetHistoryCostType.Oil:
						query.Append(AssetHistoryUpdateQuery("PartCost"));
						break;
					case AssetHistoryCostType.Labor:
						query.Append(AssetHistoryUpdateQuery("LaborCost"));
						break;
					case AssetHistoryCostType.Sublet:
						query.Append(AssetHistoryUpdateQuery("SubletCost"));
						break;
					case AssetHistoryCostType.Other:
						// For Other the repair reason is ignored. The chosen sub-type adds to
						// RepairCost, to its own cost column and to its markup column.
						switch (_otherCostType)
						{
							case AssetHistoryCostType.Part:
								query.Append("RepairCost=RepairCost+@p_Cost,PartCost=PartCost+@p_Cost,PartMarkupCost=PartMarkupCost+@p_MarkupCost ");
								_affectedColumnNames.Add("RepairCost");
								_affectedColumnNames.Add("PartCost");
								_affectedColumnNames.Add("PartMarkupCost");
								break;
							case AssetHistoryCostType.Labor:
								query.Append("RepairCost=RepairCost+@p_Cost,LaborCost=LaborCost+@p_Cost,LaborMarkupCost=LaborMarkupCost+@p_MarkupCost ");
								_affectedColumnNames.Add("RepairCost");
								_affectedColumnNames.Add("LaborCost");
								_affectedColumnNames.Add("LaborMarkupCost");
								break;
							case AssetHistoryCostType.Sublet:
								query.Append("RepairCost=RepairCost+@p_Cost,SubletCost=SubletCost+@p_Cost,SubletMarkupCost=SubletMarkupCost+@p_MarkupCost ");
								_affectedColumnNames.Add("RepairCost");
								_affectedColumnNames.Add("SubletCost");
								_affectedColumnNames.Add("SubletMarkupCost");
								break;
							case AssetHistoryCostType.Other:
								query.Append("RepairCost=RepairCost+@p_Cost,OtherCost=OtherCost+@p_Cost,OtherMarkupCost=OtherMarkupCost+@p_MarkupCost ");
								_affectedColumnNames.Add("RepairCost");
								_affectedColumnNames.Add("OtherCost");
								_affectedColumnNames.Add("OtherMarkupCost");
								break;
						}
						break;
				}
				// Drops the final character of the SET list, the trailing comma or space left by
				// the fragments, so the WHERE clause follows a complete assignment list.
				query.Remove(query.Length - 1, 1);
				query.Append(" WHERE Asset.History.AssetID=@p_AssetID AND Asset.History.Year=@p_Year AND Asset.History.Month=@p_Month ");
				return query.ToString();
			}

			/// <summary>
			/// Builds the INSERT column list and the matching parameter list in step, starting with
			/// the key columns. Each appended column needs a value at the same position.
			/// </summary>
			private string GetInsertQuery()
			{
				var insertFileds = new StringBuilder("AssetID,Year,Month");
				var insertValues = new StringBuilder("@p_AssetID,@p_Year,@p_Month");
				switch (_costType)
				{
					case AssetHistoryCostType.Part:
					case AssetHistoryCostType.Oil:
						AssetHistoryInsertQuery("PartCost", insertFileds, insertValues);
						break;
					case AssetHistoryCostType.Labor:
						AssetHistoryInsertQuery("LaborCost", insertFileds, insertValues);
						break;
					case AssetHistoryCostType.Sublet:
						AssetHistoryInsertQuery("SubletCost", insertFileds, insertValues);
						break;
					case AssetHistoryCostType.Other:
						switch (_otherCostType)
						{
							case AssetHistoryCostType.Part:
								insertFileds.Append(",RepairCost,PartCost,PartMarkupCost");
								insertValues.Append(",@p_Cost,@p_Cost,@p_MarkupCost");
								_affectedColumnNames.Add("RepairCost");
								_affectedColumnNames.Add("PartCost");
								_affectedColumnNames.Add("PartMarkupCost");
								break;
							case AssetHistoryCostType.Labor:
								insertFileds.Append(",RepairCost,LaborCost,LaborMarkupCost");
								insertValues.Append(",@p_Cost,@p_Cost,@p_MarkupCost");
								_affectedColumnNames.Add("RepairCost");
								_affectedColumnNames.Add("LaborCost");
								_affectedColumnNames.Add("LaborMarkupCost");
								break;
							case AssetHistoryCostType.Sublet:
								insertFileds.Append(",RepairCost,SubletCost,SubletMarkupCost");
								insertValues.Append(",@p_Cost,@p_Cost,@p_MarkupCost");
								_affectedColumnNames.Add("RepairCost");
								_affectedColumnNames.Add("SubletCost");
								_affectedColumnNames.Add("SubletMarkupCost");
								break;
							case AssetHistoryCostType.Other:
								insertFileds.Append(",RepairCost,OtherCost,OtherMarkupCost");
								insertValues.Append(",@p_Cost,@p_Cost,@p_MarkupCost");
								_affectedColumnNames.Add("RepairCost");
								_affectedColumnNames.Add("OtherCost");
								_affectedColumnNames.Add("OtherMarkupCost");
								break;
						}
						break;
				}
				// Trace for Part with a reason in no list: columns
				// AssetID,Year,Month,RepairCost,PartCost,PartMarkupCost against values
				// @p_AssetID,@p_Year,@p_Month,@p_Cost,@p_Cost,@p_MarkupCost.
				return string.Format("INSERT INTO Asset.History( {0} )VALUES( {1} )", insertFileds.ToString(), insertValues.ToString());
			}

			/// <summary>
			/// Appends the reason-driven columns for an INSERT. Every matching list adds its own
			/// pair, so a reason in both the accident and warranty lists fills AccidentCost,
			/// AccidentMarkupCost, WarrantyCost and WarrantyMarkupCost. The category cost column is
			/// added only by the maintenance or default branch, and RepairCost only by the default
			/// branch.
			/// </summary>
			private void AssetHistoryInsertQuery(string costType, StringBuilder insertFileds, StringBuilder insertValues)
			{
				var isDefaultCondition = true;
				if (_accidentReasonIDList.Contains(_repairResonID))
				{
					insertFileds.Append(",AccidentCost, AccidentMarkupCost");
					insertValues.Append(",@p_Cost, @p_MarkupCost");
					_affectedColumnNames.Add("AccidentCost");
					_affectedColumnNames.Add("AccidentMarkupCost");
					isDefaultCondition = false;
				}

				if (_capitalizationReasonIDList.Contains(_repairResonID))
				{
					insertFileds.Append(",CapitalCost,CapitalMarkupCost");
					insertValues.Append(",@p_Cost,@p_MarkupCost");
					_affectedColumnNames.Add("CapitalCost");
					_affectedColumnNames.Add("CapitalMarkupCost");
					isDefaultCondition = false;
				}

				if (_warrantyReasonIDList.Contains(_repairResonID))
				{
					insertFileds.Append(",WarrantyCost,WarrantyMarkupCost");
					insertValues.Append(",@p_Cost,@p_MarkupCost");
					_affectedColumnNames.Add("WarrantyCost");
					_affectedColumnNames.Add("WarrantyMarkupCost");
					isDefaultCondition = false;
				}

				// Maintenance also fills the category cost column, plus its markup column for
				// PartCost or SubletCost, but not RepairCost.
				if (_maintenanceReasonIDList.Contains(_repairResonID))
				{
					insertFileds.Append(",MaintenanceCost");
					insertFileds.Append(",MaintenanceMarkupCost,");
					insertFileds.Append(costType);
					insertValues.Append(",@p_Cost,@p_MarkupCost,@p_Cost");
					_affectedColumnNames.Add("MaintenanceCost");
					_affectedColumnNames.Add("MaintenanceMarkupCost");
					_affectedColumnNames.Add(costType);
					if (costType == "PartCost")
					{
						insertFileds.Append(",PartMarkupCost");
						insertValues.Append(",@p_MarkupCost");
						_affectedColumnNames.Add("PartMarkupCost");
					}
					else if (costType == "SubletCost")
					{
						insertFileds.Append(",SubletMarkupCost");
						insertValues.Append(",@p_MarkupCost");
						_affectedColumnNames.Add("SubletMarkupCost");
					}
					isDefaultCondition = false;
				}
				// The default applies only when the reason is in none of the four lists.
				// RepairCost and the category column get the cost, plus a markup column for
				// PartCost or SubletCost; LaborCost gets no markup column on this path.
				if (isDefaultCondition)
				{
					insertFileds.Append(",RepairCost,");
					insertFileds.Append(costType);
					insertValues.Append(",@p_Cost,@p_Cost");
					_affectedColumnNames.Add("RepairCost");
					_affectedColumnNames.Add(costType);
					if (costType == "PartCost")
					{
						insertFileds.Append(",PartMarkupCost");
						insertValues.Append(",@p_MarkupCost ");
						_affectedColumnNames.Add("PartMarkupCost");
					}
					else if (costType == "SubletCost")
					{
						insertFileds.Append(",SubletMarkupCost");
						insertValues.Append(",@p_MarkupCost ");
						_affectedColumnNames.Add("SubletMarkupCost");
					}
				}
			}

			/// <summary>
			/// UPDATE counterpart of AssetHistoryInsertQuery, with the same branch rules and
			/// affected columns. Fragments end with a comma, or with a space after the Part or
			/// Sublet markup in the default branch; GetUpdateQuery trims whichever comes last.
			/// </summary>
			private string AssetHistoryUpdateQuery(string costType)
			{
				var query = new StringBuilder("");
				var isDefaultCondition = true;
				if (_accidentReasonIDList.Contains(_repairResonID))
				{
					query.Append("AccidentCost=AccidentCost+@p_Cost,AccidentMarkupCost=AccidentMarkupCost+@p_MarkupCost,");
					_affectedColumnNames.Add("AccidentCost");
					_affectedColumnNames.Add("AccidentMarkupCost");
					isDefaultCondition = false;
				}
				if (_capitalizationReasonIDList.Contains(_repairResonID))
				{
					query.Append("CapitalCost=CapitalCost+@p_Cost,CapitalMarkupCost=CapitalMarkupCost+@p_MarkupCost,");
					_affectedColumnNames.Add("CapitalCost");
					_affectedColumnNames.Add("CapitalMarkupCost");
					isDefaultCondition = false;
				}
				if (_warrantyReasonIDList.Contains(_repairResonID))
				{
					query.Append("WarrantyCost=WarrantyCost+@p_Cost,WarrantyMarkupCost=WarrantyMarkupCost+@p_MarkupCost,");
					_affectedColumnNames.Add("WarrantyCost");
					_affectedColumnNames.Add("WarrantyMarkupCost");
					isDefaultCondition = false;
				}
				if (_maintenanceReasonIDList.Contains(_repairResonID))
				{
					query.Append("MaintenanceCost=MaintenanceCost+@p_Cost,");
					query.Append("MaintenanceMarkupCost=MaintenanceMarkupCost+@p_MarkupCost,");
					query.Append(costType);
					query.Append("=");
					query.Append(costType);
					query.Append("+@p_Cost,");
					_affectedColumnNames.Add("MaintenanceCost");
					_affectedColumnNames.Add("MaintenanceMarkupCost");
					_affectedColumnNames.Add(costType);
					if (costType == "PartCost")
					{
						query.Append("PartMarkupCost=PartMarkupCost+@p_MarkupCost,");
						_affectedColumnNames.Add("PartMarkupCost");
					}
					else if (costType == "SubletCost")
					{
						query.Append("SubletMarkupCost=SubletMarkupCost+@p_MarkupCost,");
						_affectedColumnNames.Add("SubletMarkupCost");
					}
					isDefaultCondition = false;
				}
				// Trace for Part with a reason in no list:
				// RepairCost=RepairCost+@p_Cost,PartCost=PartCost+@p_Cost,PartMarkupCost=PartMarkupCost+@p_MarkupCost
				// followed by a trailing space.
				if (isDefaultCondition)
				{
					query.Append("RepairCost=RepairCost+@p_Cost,");
					query.Append(costType);
					query.Append("=");
					query.Append(costType);
					query.Append("+@p_Cost,");
					_affectedColumnNames.Add("RepairCost");
					_affectedColumnNames.Add(costType);
					if (costType == "PartCost")
					{
						query.Append("PartMarkupCost");
						query.Append("=");
						query.Append("PartMarkupCost");
						query.Append("+@p_MarkupCost ");
						_affectedColumnNames.Add("PartMarkupCost");
					}
					else if (costType == "SubletCost")
					{
						query.Append("SubletMarkupCost");
						query.Append("=");
						query.Append("SubletMarkupCost");
						query.Append("+@p_MarkupCost ");
						_affectedColumnNames.Add("SubletMarkupCost");
					}
				}
				return query.ToString();
			}
		}

        #endregion

        #region Asset History Fuel

        /// <summary>
        /// Records a fuel disbursement. Unlike the work-order path, markupCost here is an amount,
        /// not a rate, and the quantity is added to a column chosen by product type and
        /// historyQtyRef. Errors are wrapped as in CreateWorkOrderHistory, with the message picked
        /// by isEdit.
        /// </summary>
        public static void CreateFuelHistory(int assetID, DateTime transactionDate, decimal cost, decimal quantity, AssetHistoryDisbursementProductType disbursementProductType, int transactionID, bool isEdit, short historyQtyRef, decimal markupCost)
        {
            try
            {
                if (!DataPortal.Execute(new FuelHistoryCommand(assetID, transactionDate, cost, quantity, disbursementProductType, transactionID, isEdit, historyQtyRef, markupCost)).ExecutionStatus)
                {
                    if (isEdit)
                        throw new DataPortalException(ExceptionResources.AssetHistoryUpdateException, new Exception(ExceptionResources.AssetHistoryUpdateException));
                    else
                        throw new DataPortalException(ExceptionResources.AssetHistoryException, new Exception(ExceptionResources.AssetHistoryException));
                }
            }
            catch (Exception ex)
            {
                if (isEdit)
                    throw new DataPortalException(ExceptionResources.AssetHistoryUpdateException, ex, null);
                else
                    throw new DataPortalException(ExceptionResources.AssetHistoryException, ex, null);
            }
        }

        /// <summary>
        /// Reverses and discards the detail records of one disbursement transaction.
        /// </summary>
        public static void DeleteFuelHistory(int transactionID)
        {
            try
            {
                // Success is judged only by the returned command being non-null, not by its
                // ExecutionStatus. A transaction with no detail rows therefore completes here
                // without an error.
                if (DataPortal.Execute(new FuelHistoryCommand(transactionID)) == null)
                {
                    throw new DataPortalException(ExceptionResources.AssetHistoryUpdateException, new Exception(ExceptionResources.AssetHistoryUpdateException));
                }
            }
            catch (Exception ex)
            {
                throw new DataPortalException(ExceptionResources.AssetHistoryUpdateException, ex, null);
            }
        }

        /// <summary>
        /// Fuel counterpart of WorkOrderHistoryCommand, with the same reverse-then-apply flow. Its
        /// detail rows use the Disbursement transaction type, and the quantity is recorded
        /// alongside the cost and markup amounts.
        /// </summary>
        [Serializable]
        private class FuelHistoryCommand : CommandBase<FuelHistoryCommand>
        {
            private readonly int _assetID;
            private readonly int _year;
            private readonly int _month;
            private readonly decimal _cost;
            private readonly decimal _quantity;
            private readonly AssetHistoryDisbursementProductType _disbursementProductType;
            private readonly int _transactionID;
            private readonly bool _isEdit;
            private readonly bool _isDelete;
            private int _executionStatus;
            private readonly List<string> _affectedColumnNames = new List<string>();
            private readonly short _historyQtyRef;
            private readonly decimal _markupCost;

            public bool ExecutionStatus
            {
                get
                {
                    if (_executionStatus > 0)
                        return true;
                    return false;
                }
            }

            public FuelHistoryCommand(int assetID, DateTime transactionDate, decimal cost, decimal quantity, AssetHistoryDisbursementProductType disbursementProductType, int transactionID, bool isEdit, short historyQtyRef, decimal markupCost)
            {
                _assetID = assetID;
                _year = transactionDate.Year;
                _month = transactionDate.Month;
                _cost = cost;
                _quantity = quantity;
                _disbursementProductType = disbursementProductType;
                _transactionID = transactionID;
                _isEdit = isEdit;
                _isDelete = false;
                _historyQtyRef = historyQtyRef;
                _markupCost = markupCost;
            }

            /// <summary>
            /// Delete form. Only the transaction ID is needed, because detail rows are looked up by
            /// that ID and the Disbursement type.
            /// </summary>
            public FuelHistoryCommand(int transactionID)
            {
                _transactionID = transactionID;
                _isEdit = false;
                _isDelete = true;
            }

            /// <summary>
            /// Existence check through its own nested command, as in the work-order command.
            /// </summary>
            private bool IsExists(int assetID, int year, int month)
            {
                return DataPortal.Execute(new CheckExistsCommand(assetID, year, month)).IsExists;
            }

            /// <summary>
            /// Same probe as the work-order version; ExecuteScalar returning null means the period
            /// has no row.
            /// </summary>
            [Serializable]
            private class CheckExistsCommand : CommandBase<CheckExistsCommand>
            {
                private readonly int _assetID;
                private readonly int _year;
                private readonly int _month;

                private bool _isExists;
                public bool IsExists
                {
                    get { return _isExists; }
                }

                public CheckExistsCommand(int assetID, int year, int month)
                {
                    _assetID = assetID;
                    _year = year;
                    _month = month;
                }

                protected override void DataPortal_Execute()
                {
                    using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                    {
                        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetHistoryGet"))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", _assetID));
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Year", _year));
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Month", _month));
                            _isExists = (!object.Equals(cmd.ExecuteScalar(), null));
                        }
                    }
                }
            }

            [Transactional(TransactionalTypes.TransactionScope, ConflictResolution = TransactionIsolationLevel.Unspecified, Timeout = GlobalConstants.TRANSACTION_TIMEOUT)]
            protected override void DataPortal_Execute()
            {
                // Edits and deletes first subtract every amount recorded for this transaction and
                // then clear those details. Edits go on to add the new amounts below.
                if (_isEdit || _isDelete)
                {
                    try
                    {
                        AssetHistoryDetailList assetHistoryDetailList = null;
                        // Looks up only details stored under the Disbursement type for this
                        // transaction ID.
                        assetHistoryDetailList = AssetHistoryDetailList.GetList(_transactionID, (int)AssetHistoryCostType.Disbursement);
                        foreach (AssetHistoryDetail assetHistoryDetail in assetHistoryDetailList)
                        {
                            string columnName = "[" + assetHistoryDetail.AffectedColumnName.Replace("]", "]]") + "]";
                            // Same bracket-quoted subtraction by HistoryID as the work-order
                            // reversal. Quantity and markup details hold their own amounts, so
                            // each column gets back exactly what was added to it.
                            string query = string.Format("UPDATE Asset.History Set {0} = {1} -(@p_Cost) Where HistoryID=@p_HistoryID", columnName, columnName);
                            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                            {
                                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.Text, query))
                                {
                                    cmd.Parameters.Add(ctx.CreateParameter("@p_Cost", assetHistoryDetail.Cost));
                                    cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryID", assetHistoryDetail.HistoryID));
                                    _executionStatus = cmd.ExecuteNonQuery(true);
                                }
                            }
                        }
                        assetHistoryDetailList.Clear();
                        assetHistoryDetailList.Save();
                    }
                    catch (SecurityException unauthorizedEx)
                    {
                        new ExceptionHandler().HandleException(unauthorizedEx);
                    }
                    catch (DataPortalException dataPortalEx)
                    {
                        new ExceptionHandler().HandleException(dataPortalEx);
                    }
                    catch (Exception multiEx)
                    {
                        new ExceptionHandler().HandleException(multiEx, StringResources.GeneralException, "Update Asset history "
                            + " and Delete Asset history details.");
                    }
                }
                if (!_isDelete)
                {
                    var isExists = IsExists(_assetID, _year, _month);
                    string query;
                    if (isExists)
                    {
                        query = GetUpdateQuery();
                    }
                    else
                    {
                        query = GetInsertQuery();
                    }

                    using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                    {
                        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.Text, query))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Cost", _cost));
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", _quantity));
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", _assetID));
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Year", _year));
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Month", _month));
							// The markup amount is only rounded to three decimals, not multiplied
							// by the cost; 12.34567 becomes 12.346. The same rounded value goes on
							// the matching detail rows.
							cmd.Parameters.Add(ctx.CreateParameter("@p_MarkupCost", Math.Round(_markupCost, 3)));
                            _executionStatus = cmd.ExecuteNonQuery(true);
                            AssetHistoryDetail assetHistoryDetail = null;
                            var assetHistoryDetailList = AssetHistoryDetailList.NewAssetHistoryDetailList();
                            foreach (string affectedColumnName in _affectedColumnNames)
                            {
                                try
                                {
                                    assetHistoryDetail = AssetHistoryDetail.NewAssetHistoryDetail();
                                    assetHistoryDetail.AssetID = _assetID;
                                    assetHistoryDetail.Month = _month;
                                    assetHistoryDetail.Year = _year;
                                    assetHistoryDetail.TransactionID = _transactionID;
                                    assetHistoryDetail.TransactionTypeID = (int)AssetHistoryCostType.Disbursement;
                                    assetHistoryDetail.AffectedColumnName = affectedColumnName;
									// Quantity columns record the quantity, markup columns record
									// the rounded markup, and every other column records the cost.
									// This matches the parameter each column received in the SQL.
									if (affectedColumnName.Contains("QtyFuel") || affectedColumnName == "QtyOil" || affectedColumnName == "QtyOtherFluid")
									{
										assetHistoryDetail.Cost = _quantity;
									}
									else if (affectedColumnName.Contains("FuelMarkupCost") || affectedColumnName.Contains("PartMarkupCost") || affectedColumnName.Contains("LaborMarkupCost"))
									{
										assetHistoryDetail.Cost = Math.Round(_markupCost, 3);
									}
									else
									{
										assetHistoryDetail.Cost = _cost;
									}
                                    assetHistoryDetailList.Add(assetHistoryDetail);
                                }
                                catch (SecurityException unauthorizedEx)
                                {
                                    new ExceptionHandler().HandleException(unauthorizedEx);
                                }
                                catch (DataPortalException dataPortalEx)
                                {
                                    new ExceptionHandler().HandleException(dataPortalEx);
                                }
                                catch (Exception multiEx)
                                {
                                    new ExceptionHandler().HandleException(multiEx, ExceptionResources.AssetHistoryDetailNew);
                                }
                            }
                            assetHistoryDetailList.Save();
                        }
                    }
                }
            }

            /// <summary>
            /// Builds the UPDATE for one product type, adding cost, quantity and markup to the
            /// current values and recording each column. Oil and OtherFluid count as parts plus
            /// their own quantity column. Fuel goes to FuelCost, one of three quantity columns and
            /// FuelMarkupCost, without touching RepairCost. Fragments carry no trailing comma, so
            /// nothing is trimmed before WHERE.
            /// </summary>
            private string GetUpdateQuery()
            {
                var query = new StringBuilder("Update Asset.History Set ");

                switch (_disbursementProductType)
                {
                    case AssetHistoryDisbursementProductType.Oil:
                        query.Append("RepairCost=RepairCost + @p_Cost,PartCost=PartCost + @p_Cost,QtyOil=QtyOil + @p_Qty,PartMarkupCost=PartMarkupCost + @p_MarkupCost");
                        _affectedColumnNames.Add("RepairCost");
                        _affectedColumnNames.Add("PartCost");
                        _affectedColumnNames.Add("QtyOil");
                        _affectedColumnNames.Add("PartMarkupCost");
                        break;
                    case AssetHistoryDisbursementProductType.Fuel:
						// historyQtyRef picks the fuel quantity column: Qty1, Qty2 or Qty3 map to
						// QtyFuel1, QtyFuel2 or QtyFuel3. Any other value adds no SET fragment and
						// no affected column.
						switch ((HistoryQtyReference)_historyQtyRef)
						{
							case HistoryQtyReference.Qty1:
								query.Append("FuelCost=FuelCost+@p_Cost,QtyFuel1=QtyFuel1+@p_Qty,FuelMarkupCost=FuelMarkupCost + @p_MarkupCost");
								_affectedColumnNames.Add("FuelCost");
								_affectedColumnNames.Add("QtyFuel1");
								_affectedColumnNames.Add("FuelMarkupCost");
								break;
							case HistoryQtyReference.Qty2:
								query.Append("FuelCost=FuelCost+@p_Cost,QtyFuel2=QtyFuel2+@p_Qty,FuelMarkupCost=FuelMarkupCost + @p_MarkupCost");
								_affectedColumnNames.Add("FuelCost");
								_affectedColumnNames.Add("QtyFuel2");
								_affectedColumnNames.Add("FuelMarkupCost");
								break;
							case HistoryQtyReference.Qty3:
								query.Append("FuelCost=FuelCost+@p_Cost,QtyFuel3=QtyFuel3+@p_Qty,FuelMarkupCost=FuelMarkupCost + @p_MarkupCost");
								_affectedColumnNames.Add("FuelCost");
								_affectedColumnNames.Add("QtyFuel3");
								_affectedColumnNames.Add("FuelMarkupCost");
								break;
						}
                        break;
                    case AssetHistoryDisbursementProductType.Part:
                        query.Append("RepairCost=RepairCost+@p_Cost,PartCost=PartCost+@p_Cost,PartMarkupCost=PartMarkupCost + @p_MarkupCost");
                        _affectedColumnNames.Add("RepairCost");
                        _affectedColumnNames.Add("PartCost");
                        _affectedColumnNames.Add("PartMarkupCost");
                        break;
                    case AssetHistoryDisbursementProductType.Labor:
                        query.Append("RepairCost=RepairCost+@p_Cost,LaborCost=LaborCost+@p_Cost,LaborMarkupCost=LaborMarkupCost+@p_MarkupCost");
                        _affectedColumnNames.Add("RepairCost");
                        _affectedColumnNames.Add("LaborCost");
                        _affectedColumnNames.Add("LaborMarkupCost");
                        break;
                    case AssetHistoryDisbursementProductType.OtherFluid:
                        query.Append("RepairCost=RepairCost+@p_Cost,PartCost=PartCost+@p_Cost,QtyOtherFluid=QtyOtherFluid+@p_Qty,PartMarkupCost=PartMarkupCost + @p_MarkupCost");
                        _affectedColumnNames.Add("RepairCost");
                        _affectedColumnNames.Add("PartCost");
                        _affectedColumnNames.Add("QtyOtherFluid");
                        _affectedColumnNames.Add("PartMarkupCost");
                        break;
                }

                query.Append(" WHERE Asset.History.AssetID=@p_AssetID AND Asset.History.Year=@p_Year AND Asset.History.Month=@p_Month ");
                return query.ToString();
            }

            private string GetInsertQuery()
            {
                var insertFileds = new StringBuilder("AssetID,Year,Month");
                var insertValues = new StringBuilder("@p_AssetID,@p_Year,@p_Month");
                switch (_disbursementProductType)
                {
                    case AssetHistoryDisbursementProductType.Oil:
                        insertFileds.Append(",RepairCost,PartCost,QtyOil,PartMarkupCost");
                        insertValues.Append(",@p_Cost,@p_Cost,@p_Qty,@p_MarkupCost");
                        _affectedColumnNames.Add("RepairCost");
                        _affectedColumnNames.Add("PartCost");
                        _affectedColumnNames.Add("QtyOil");
                        _affectedColumnNames.Add("PartMarkupCost");
                        break;
                    case AssetHistoryDisbursementProductType.Fuel:
						switch ((HistoryQtyReference)_historyQtyRef)
						{
							case HistoryQtyReference.Qty1:
								insertFileds.Append(",FuelCost,QtyFuel1,FuelMarkupCost");
								insertValues.Append(",@p_Cost,@p_Qty,@p_MarkupCost");
								_affectedColumnNames.Add("FuelCost");
								_affectedColumnNames.Add("QtyFuel1");
								_affectedColumnNames.Add("FuelMarkupCost");
								break;
							case HistoryQtyReference.Qty2:
								insertFileds.Append(",FuelCost,QtyFuel2,FuelMarkupCost");
								insertValues.Append(",@p_Cost,@p_Qty,@p_MarkupCost");
								_affectedColumnNames.Add("FuelCost");
								_affectedColumnNames.Add("QtyFuel2");
								_affectedColumnNames.Add("FuelMarkupCost");
								break;
							case HistoryQtyReference.Qty3:
								insertFileds.Append(",FuelCost,QtyFuel3,FuelMarkupCost");
								insertValues.Append(",@p_Cost,@p_Qty,@p_MarkupCost");
								_affectedColumnNames.Add("FuelCost");
								_affectedColumnNames.Add("QtyFuel3");
								_affectedColumnNames.Add("FuelMarkupCost");
								break;
						}
						
                        break;
                    case AssetHistoryDisbursementProductType.Part:
                        insertFileds.Append(",RepairCost,PartCost,PartMarkupCost");
                        insertValues.Append(",@p_Cost,@p_Cost,@p_MarkupCost");
                        _affectedColumnNames.Add("RepairCost");
                        _affectedColumnNames.Add("PartCost");
                        _affectedColumnNames.Add("PartMarkupCost");
                        break;
                    case AssetHistoryDisbursementProductType.Labor:
                        insertFileds.Append(",RepairCost,LaborCost,LaborMarkupCost");
                        insertValues.Append(",@p_Cost,@p_Cost,@p_MarkupCost");
                        _affectedColumnNames.Add("RepairCost");
                        _affectedColumnNames.Add("LaborCost");
                        _affectedColumnNames.Add("LaborMarkupCost");
                        break;
                    case AssetHistoryDisbursementProductType.OtherFluid:
                        insertFileds.Append(",RepairCost,PartCost,QtyOtherFluid,PartMarkupCost");
                        insertValues.Append(",@p_Cost,@p_Cost,@p_Qty,@p_MarkupCost");
                        _affectedColumnNames.Add("RepairCost");
                        _affectedColumnNames.Add("PartCost");
                        _affectedColumnNames.Add("QtyOtherFluid");
                        _affectedColumnNames.Add("PartMarkupCost");
                        break;
                }

                return string.Format("INSERT INTO Asset.History( {0} )VALUES( {1} )", insertFileds.ToString(), insertValues.ToString());
            }
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Reads the current row for the asset and period and compares its Crc32 with this object's
        /// value. A missing row or a different value throws DataPortalException.
        /// </summary>
        private void CheckConcurrency(int assetID, int year, int month)
		{
			AssetHistory currentAssetHistory = null;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetHistoryGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_Year", year));
					cmd.Parameters.Add(ctx.CreateParameter("@p_Month", month));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							// Built through the reader constructor, so the comparison copy is
							// marked old and loaded by Fetch.
							currentAssetHistory = new AssetHistory(dr);
						}
					}
				}
			}
			if (Equals(currentAssetHistory, null))
				throw new DataPortalException(String.Format(StringResources.EntityNotExist, "AssetHistory"), this);

			// The uint values are compared with Equals, so any difference counts as a conflict,
			// not just a newer value.
			if (ReadProperty(Crc32Property).Equals(currentAssetHistory.Crc32).Equals(false))
				throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "AssetHistory"), this);
		}
		#endregion      
        
		#region Properties

		/// <summary>
		/// Read-only, because the ID comes from the database through Fetch and callers cannot set
		/// it.
		/// </summary>
		public int HistoryID
		{
			get { return GetProperty(HistoryIDProperty); }
		}

		public int AssetID
		{
			get { return GetProperty(AssetIDProperty); }
			set { SetProperty(AssetIDProperty, value); }
		}
		public int Year
		{
			get { return GetProperty(YearProperty); }
			set { SetProperty(YearProperty, value); }
		}
		public int Month
		{
			get { return GetProperty(MonthProperty); }
			set { SetProperty(MonthProperty, value); }
		}

		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}
		#endregion
	}
}
