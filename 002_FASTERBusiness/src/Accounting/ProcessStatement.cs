/*
 * Runs the statement-processing stored procedure for a statement type and date range, and records
 * the returned statement ID as a CSLA business object. A caller can build an object with
 * NewProcessStatement, fill StatementType and both dates, and call Process or Save. A caller can
 * also use AutoExecuteStatementProcess, which runs a command through the data portal that works
 * out the range from the latest billing statement and saves the object. Save checks the delete,
 * add and edit permissions before base.Save, and for a new object the data portal then runs
 * DataPortal_Insert. DataPortal_Insert sends the dates as UTC and loads the returned StatementID
 * and a checksum of the field values.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.Security;
using FASTER.BusinessInfo;
using FASTER.BusinessInfo.Accounting;

namespace FASTER.Business.Accounting
{
	[Serializable]
	public class ProcessStatement : BusinessBase<ProcessStatement>
	{
		#region business methods

		#region Attributes

		/// <summary>
		/// The private setter uses LoadProperty, so StatementID is set only in DataPortal_Insert;
		/// GetIdValue returns it as the object's identity.
		/// </summary>
		public static readonly PropertyInfo<int> StatementIDProperty = RegisterProperty<int>(c => c.StatementID);
		public int StatementID
		{
		  get { return GetProperty(StatementIDProperty); }
		  private set { LoadProperty(StatementIDProperty, value); }
		}

		public static readonly PropertyInfo<string> StatementTypeProperty = RegisterProperty<string>(c => c.StatementType);
		public string StatementType
		{
			get { return GetProperty(StatementTypeProperty); }
			set { SetProperty(StatementTypeProperty, value); }
		}

		public static readonly PropertyInfo<DateTime> ProcessStartDateProperty = RegisterProperty<DateTime>(c => c.ProcessStartDate);
		public DateTime ProcessStartDate
		{
			get { return GetProperty(ProcessStartDateProperty);}
			set { SetProperty(ProcessStartDateProperty, value); }
		}

		public static readonly PropertyInfo<DateTime> ProcessEndDateProperty = RegisterProperty<DateTime>(c => c.ProcessEndDate);
		public DateTime ProcessEndDate
		{
			get { return GetProperty(ProcessEndDateProperty); }
			set { SetProperty(ProcessEndDateProperty, value); }
		}
		[NotUndoable]
		public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
		/// <summary>
		/// Filled only in DataPortal_Insert by Function.GetChecksum over the field manager, after
		/// StatementID is loaded, so the checksum covers the new ID.
		/// </summary>
		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
			private set { LoadProperty(Crc32Property, value); }
		}
		#endregion

		#region Add Validation Rules
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			BusinessRules.AddRule(new Required(StatementTypeProperty));
			// These rules run at create time only when no rule set is given, and again in
			// Save(ruleSet).
			BusinessRules.AddRule(new CompareDateTime(ProcessEndDateProperty, ProcessStartDateProperty));
		}
		#endregion // Add Validation Rules

		#region Factory Methods
		/// <summary>
		/// Constructed on the calling side, so NewProcessStatement and its add-permission check run
		/// before DataPortal.Execute; the command carries the object into DataPortal_Execute and
		/// back out with the saved result.
		/// </summary>
		[Serializable]
		private class AutoExecuteStatementProcessCommand : CommandBase<AutoExecuteStatementProcessCommand>
		{
			public ProcessStatement BusinessObject { get; private set; }

			public AutoExecuteStatementProcessCommand()
			{
				BusinessObject = NewProcessStatement();
			}

			protected override void DataPortal_Execute()
			{
				// Defaults: the start is the current date and time and the end is today's date at
				// midnight; only startDate is replaced below.
				var startDate = DateTime.Now;
				var endDate = DateTime.Now.Date;
				var statementInfoList = StatementInfoList.GetInfoList(StringResources.Billing);
				if (statementInfoList.Count > 0)
				{
					// Picks the billing statement with the latest EndDate, and the new run starts
					// on that day with the time dropped; for example, an EndDate at 17:00 gives a
					// start at 00:00 of the same day.
					var lastProcessed = statementInfoList.First(x => x.EndDate == statementInfoList.Max(y => y.EndDate));
					if (lastProcessed != null)
					{
						startDate = lastProcessed.EndDate.Date;
					}
				}
				else
				{
					// With no billing statements yet, the start falls back to a customer setting
					// with its time part kept; if the setting is null the current time remains.
					var createdDate = CustomerDetails.GetBySetting("Go Live DB Created Date");
					if (createdDate != null)
					{
						startDate = createdDate.Value;
					}
				}
				
				BusinessObject.StatementType = StringResources.Billing;
				BusinessObject.ProcessStartDate = startDate;
				BusinessObject.ProcessEndDate = endDate;
				// Process saves the object, and the returned instance replaces BusinessObject so
				// the caller gets the saved copy with StatementID filled.
				BusinessObject = BusinessObject.Process();
			}
		}

		#region Auto Execute

		public static ProcessStatement AutoExecuteStatementProcess()
		{
			return DataPortal.Execute(new AutoExecuteStatementProcessCommand()).BusinessObject;
		}
		#endregion
		#region Constructors
		private ProcessStatement()
		{ }
		#endregion

		#region Overrides
		protected override object GetIdValue()
		{
			return ReadProperty(StatementIDProperty);
		}
		#endregion

		#region Permissions
		/// <summary>
		/// Adding needs the same accounting permission as editing, while getting and deleting are
		/// always allowed.
		/// </summary>
		public static bool CanAddObject()
		{
			return CanEditObject();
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
			return AccountingPermission.Check(AccountingPerm.AccountRevisionAdd);
		}
		#endregion

		#region Create
		/// <summary>
		/// Creates an instance of a new ProcessStatement
		/// </summary>
		/// <returns>A new instance of ProcessStatement</returns>
		public static ProcessStatement NewProcessStatement(string ruleSet = null)
		{
			if (!CanAddObject())
			{
				throw new SecurityException("User is not authorized to add a ProcessStatement");
			}
			// The rule set is passed to DataPortal_Create(string), which checks rules only when it
			// is null or empty.
			var item = DataPortal.Create<ProcessStatement>(ruleSet);

			return item;
		}
		#endregion
		#endregion
		#endregion

		#region Data Access Portal

		#region Save ProcessStatement
		/// <summary>
		/// Saves the current instance of ProcessStatement to the database.
		/// </summary>
		public ProcessStatement Process()
		{
			return Save();
		}

		#endregion

		#region Save ProcessStatement

		/// <summary>
		/// Merges data from the entity into the database.
		/// </summary>
		/// <returns>The ProcessStatement that was saved to the database.</returns>
		public ProcessStatement Save()
		{
			// Checks run in the order delete, add, edit; the edit check applies to every save, so
			// adding or deleting also needs the edit permission.
			if (IsDeleted && !CanDeleteObject())
			{
				throw new SecurityException("User not authorized to delete a ProcessStatement");
			}
			if (IsNew && !CanAddObject())
			{
				throw new SecurityException("User not authorized to add a ProcessStatement");
			}
			if (!CanEditObject())
			{
				throw new SecurityException("User not authorized to edit a ProcessStatement");
			}
			return base.Save();
		}

		/// <summary>
		/// Merges data from the entity into the database using the provided ruleset.
		/// </summary>
		/// <param name="ruleSet">The ruleset to be used when saving the ProcessStatement.</param>
		/// <returns>The ProcessStatement that was saved to the database.</returns>
		public ProcessStatement Save(string ruleSet)
		{
			// Sets the rule set and re-runs all rules before the permission checks in Save().
			BusinessRules.RuleSet = ruleSet;
			BusinessRules.CheckRules();
			return Save();
		}
		#endregion // SAVE

		#region Create

		[RunLocal]
		protected void DataPortal_Create(string ruleSet)
		{

			// With a named rule set, no rules are run at create time.
			if (string.IsNullOrEmpty(ruleSet))
			{
				BusinessRules.CheckRules();
			}
		}
		#endregion // CREATE

		#region Insert

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// BypassPropertyChecks lets the property reads below skip authorization checks.
				using (BypassPropertyChecks)
				{
					using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "accounting.StatementProcess"))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@StatementType", StatementType));
						// Dates go to the procedure as UTC through Function.ToUtc, and the
						// creating user comes from Function.GetCurrentUserID rather than from a
						// property.
						cmd.Parameters.Add(ctx.CreateParameter("@StartDate", Function.ToUtc(ProcessStartDate)));
						cmd.Parameters.Add(ctx.CreateParameter("@EndDate", Function.ToUtc(ProcessEndDate)));
						cmd.Parameters.Add(ctx.CreateParameter("@CreatedUserID", Function.GetCurrentUserID()));
						cmd.Parameters.Add(ctx.CreateOutParameter("@StatementID", DbType.Int32));
						// A timeout of 0 lets the procedure run with no command time limit.
						cmd.CommandTimeout = 0;
						cmd.ExecuteNonQuery(true);
						StatementID = (int) cmd.Parameters["@StatementID"].Value;
						Crc32 = Function.GetChecksum(FieldManager);
					}
				}
			}
		}
		#endregion // INSERT 
		#endregion
	}
}
