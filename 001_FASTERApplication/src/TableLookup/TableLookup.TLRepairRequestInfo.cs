/*
 * Loads a read-only view of one repair request row, filtered by optional ID,
 * group-component-action and obsolete values. It adds a RepairDesc built from the group, component
 * and action descriptions in the same row. The internal reader constructor lets the list class
 * build items from its own query. TransactionExist reports whether Maint.RequestServiceGet returns
 * any row for a given request ID.
 */
using System;
using System.Data;
using System.Security;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;

using Csla;

namespace FASTER.Application.TableLookup {
	[Serializable()]
	public class TLRepairRequestInfo : ReadOnlyBase<TLRepairRequestInfo> {
		#region Business Methods

		private static readonly PropertyInfo<int> RepairRequestIDProperty = RegisterProperty<int>(new PropertyInfo<int>("RepairRequestID", "Repair Request ID"));
		private static readonly PropertyInfo<string> PortalServiceItemDescProperty = RegisterProperty<string>(new PropertyInfo<string>("PortalServiceItemDesc", "Portal Service Item Description"));
		private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(new PropertyInfo<int>("RepairReasonID", "Repair Reason ID"));
		private static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(new PropertyInfo<int>("RepairScheduleID", "Repair Schedule ID"));
		private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(new PropertyInfo<int>("RepairGroupComponentActionID", "Repair Group Component Action ID"));
		private static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillable", "Is Billable"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		/// <summary>
		/// Has no column of its own; Fetch composes it from three description columns.
		/// </summary>
		private static readonly PropertyInfo<string> RepairDescProperty = RegisterProperty<string>(new PropertyInfo<string>("RepairDesc", "Repair Description"));

		private TLRepairRequestInfo() {
			/* require use of factory methods */
		}

		/// <summary>
		/// TLRepairRequestInfoList calls this to build one item per row of its own reader, without
		/// a fetch per item.
		/// </summary>
		internal TLRepairRequestInfo(Common.NullableDataReader rdr) {
			/* require use of factory methods */
			Fetch(rdr);
		}

		#region Factory Methods

		public static bool CanGetObject() {
			return true;
		}

		/// <summary>
		/// Null arguments go to the procedure as they are; only the first row returned is used, and
		/// no row raises TLRepairRequestInfoGet.
		/// </summary>
		public static TLRepairRequestInfo GetInfo(int? repairRequestID, int? repairGroupComponentActionID, bool? isObsolete) {
			if (!CanGetObject()) {
				throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, nameof(TLRepairRequestInfo)));
			}

			return DataPortal.Fetch<TLRepairRequestInfo>(new Criteria(repairRequestID, repairGroupComponentActionID, isObsolete));
		}

		/// <summary>
		/// Serializable because the data portal carries it to DataPortal_Fetch; each value maps to
		/// one procedure parameter.
		/// </summary>
		[Serializable()]
		private class Criteria {
			private readonly int? _repairRequestID;
			public int? RepairRequestID {
				get { return _repairRequestID; }
			}

			private readonly int? _repairGroupComponentActionID;
			public int? RepairGroupComponentActionID {
				get { return _repairGroupComponentActionID; }
			}

			private readonly bool? _isObsolete;
			public bool? IsObsolete {
				get { return _isObsolete; }
			}

			public Criteria(int? repairRequestID, int? repairGroupComponentActionID, bool? isObsolete) {
				_repairRequestID = repairRequestID;
				_isObsolete = isObsolete;
				_repairGroupComponentActionID = repairGroupComponentActionID;
			}
		}

		private void DataPortal_Fetch(Criteria criteria) {
			using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager()) {
				using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.TLRepairRequestGet")) {
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRequestID", criteria.RepairRequestID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", criteria.RepairGroupComponentActionID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.IsObsolete));

					using (Common.NullableDataReader rdr = new Common.NullableDataReader(cmd.ExecuteReader())) {
						if (rdr.Read()) {
							Fetch(rdr);
						}
						else {
							throw new DataPortalException(Common.ExceptionResources.TLRepairRequestInfoGet, this);
						}
					}
				}
			}
		}

		private void Fetch(Common.NullableDataReader rdr) {
			LoadProperty(RepairRequestIDProperty, rdr.GetInt32("RepairRequestID"));
			LoadProperty(PortalServiceItemDescProperty, rdr.GetString("PortalServiceItemDesc"));
			LoadProperty(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
			LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
			LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
			LoadProperty(IsBillableProperty, rdr.GetBoolean("IsBillable"));
			LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			// Joins the three description columns with slashes; for example "Engine", "Pump" and
			// "Replace" give "Engine/Pump/Replace".
			LoadProperty(RepairDescProperty, $"{rdr.GetString("GroupDesc")}/{rdr.GetString("ComponentDesc")}/{rdr.GetString("ActionDesc")}");
		}

		/// <summary>
		/// Runs the command through the data portal and reads Exist from the command object that
		/// comes back; true when at least one row exists for this ID.
		/// </summary>
		public static bool TransactionExist(int repairRequestID) {
			return DataPortal.Execute<TransactionExistCommand>(new TransactionExistCommand(repairRequestID)).Exist;
		}

		[Serializable()]
		private class TransactionExistCommand : CommandBase<TransactionExistCommand> {
			private readonly int _repairRequestID;

			/// <summary>
			/// Starts false and is set only when a row is read, so an empty result leaves it false.
			/// </summary>
			private bool _exist;
			public bool Exist {
				get { return _exist; }
			}

			public TransactionExistCommand(int repairRequestID) {
				_exist = false;
				_repairRequestID = repairRequestID;
			}

			protected override void DataPortal_Execute() {
				using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager()) {
					using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestServiceGet")) {
						cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRequestID", _repairRequestID));

						using (Common.NullableDataReader rdr = new Common.NullableDataReader(cmd.ExecuteReader())) {
							if (rdr.Read()) {
								_exist = true;
							}
						}
					}
				}
			}
		}

		#endregion

		#region Properties

		public int RepairRequestID {
			get { return GetProperty(RepairRequestIDProperty); }
		}

		public string PortalServiceItemDesc {
			get { return GetProperty(PortalServiceItemDescProperty); }
		}

		public int RepairReasonID {
			get { return GetProperty(RepairReasonIDProperty); }
		}

		public int RepairScheduleID {
			get { return GetProperty(RepairScheduleIDProperty); }
		}

		public int RepairGroupComponentActionID {
			get { return GetProperty(RepairGroupComponentActionIDProperty); }
		}

		public bool IsBillable {
			get { return GetProperty(IsBillableProperty); }
		}

		public bool IsObsolete {
			get { return GetProperty(IsObsoleteProperty); }
		}

		public string RepairDesc {
			get { return GetProperty(RepairDescProperty); }
		}

		#endregion

		#endregion
	}
}
