/*
 * Read-only CSLA object that describes one account funding a purchase order, with its budget,
 * money totals, audit fields and status text, plus static helpers that return totals for one
 * vendor. The three static factories call CanGetObject, then hand a criteria value to
 * DataPortal.Fetch, which picks the DataPortal_Fetch overload by the criteria's type. Each
 * overload runs the Vendor.PurchaseOrderAccountGet stored procedure with different parameters and
 * loads only from the first row. Fetch loads the full set of fields and builds the derived values,
 * while FetchWebService loads three fields only. Each totals helper executes a nested CommandBase
 * object that runs a scalar stored procedure for one vendor.
 */
using System;
using System.Text;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Vendor
{
	[Serializable]
	public class PurchaseOrderAccountInfo : ReadOnlyBase<PurchaseOrderAccountInfo>
	{
		#region Properties

		/// <summary>
		/// Each property is registered with an explicit name and a display label; its getter
		/// returns what LoadProperty stored during a fetch, and nothing in this class sets it
		/// afterwards.
		/// </summary>
		private static readonly PropertyInfo<int> PurchaseOrderAccountIDProperty = RegisterProperty<int>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<int>("PurchaseOrderAccountID", "Purchase Order Account ID"));
		public int PurchaseOrderAccountID
		{
			get { return GetProperty(PurchaseOrderAccountIDProperty); }
		}

		private static readonly PropertyInfo<int> PurchaseOrderIDProperty = RegisterProperty<int>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<int>("PurchaseOrderID", "Purchase Order ID"));
		public int PurchaseOrderID
		{
			get { return GetProperty(PurchaseOrderIDProperty); }
		}

		private static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<bool>("IsDefault", "Is Default"));
		public bool IsDefault
		{
			get { return GetProperty(IsDefaultProperty); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); } 
		}

		private static readonly PropertyInfo<decimal> FundedAmountProperty = RegisterProperty<decimal>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<decimal>("FundedAmount", "Funded Amount"));
		public decimal FundedAmount
		{
			get { return GetProperty(FundedAmountProperty); }
		}

		private static readonly PropertyInfo<decimal> EncumberedProperty = RegisterProperty<decimal>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<decimal>("Encumbered ", "Encumbered"));
		public decimal Encumbered
		{
			get { return GetProperty(EncumberedProperty); }
		}

		private static readonly PropertyInfo<decimal> ExpendedProperty = RegisterProperty<decimal>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<decimal>("Expended", "Expended"));
		public decimal Expended
		{
			get { return GetProperty(ExpendedProperty); }
		}

		private static readonly PropertyInfo<int> BudgetIDProperty = RegisterProperty<int>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<int>("BudgetID", "Budget ID"));
		public int BudgetID
		{
			get { return GetProperty(BudgetIDProperty); }
		}

		/// <summary>
		/// Registered through a lambda, so the property name is taken from the BudgetStatus member
		/// rather than from a string.
		/// </summary>
		private static readonly PropertyInfo<string> BudgetStatusProperty = RegisterProperty<string>(c => c.BudgetStatus);
		public string BudgetStatus
		{
			get { return GetProperty(BudgetStatusProperty); }
		}

		private static readonly PropertyInfo<short> BudgetYearProperty = RegisterProperty<short>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<short>("BudgetYear", "Budget Year"));
		public short BudgetYear
		{
			get { return GetProperty(BudgetYearProperty); }
		}

		/// <summary>
		/// Not read from a column: Fetch computes it from the funded, encumbered and expended
		/// amounts.
		/// </summary>
		private static readonly PropertyInfo<decimal> AvailableAmountProperty = RegisterProperty<decimal>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<decimal>("AvailableAmount", "Available Amount"));
		public decimal AvailableAmount
		{
			get { return GetProperty(AvailableAmountProperty); }
		}

		private static readonly PropertyInfo<string> AccountNumberProperty = RegisterProperty<string>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<string>("AccountNumber", "Account Number"));
		public string AccountNumber
		{
			get { return GetProperty(AccountNumberProperty); }
		}

		private static readonly PropertyInfo<string> AccountNameProperty = RegisterProperty<string>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<string>("AccountName", "Account Name"));
		public string AccountName
		{
			get { return GetProperty(AccountNameProperty); }
		}

		private static readonly PropertyInfo<decimal> MaxPurchaseLimitProperty = RegisterProperty<decimal>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<decimal>("MaxPurchaseLimit ", "Maximum Purchase Limit"));
		public decimal MaxPurchaseLimit
		{
			get { return GetProperty(MaxPurchaseLimitProperty); } 
		}

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		public int CreatedUserID
		{
			get { return GetProperty(CreatedUserIDProperty); } 
		}

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
		public int ModifiedUserID
		{
			get { return GetProperty(ModifiedUserIDProperty); } 
		}

		/// <summary>
		/// Holds the value exactly as read from the reader; the getter below passes it through
		/// Function.ToLocalTime on every read, so the loaded value itself is never altered.
		/// </summary>
		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		public DateTime CreatedDate
		{
			get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); } 
		}

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(PurchaseOrderAccountInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		public DateTime ModifiedDate
		{
			get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); } 
		}

		/// <summary>
		/// Built in Fetch from AccountNumber and AccountName rather than read from a column.
		/// </summary>
		private static readonly PropertyInfo<string> AccountNumberWithNameProperty = RegisterProperty<string>(c => c.AccountNumberWithName);
		public string AccountNumberWithName
		{
			get { return GetProperty(AccountNumberWithNameProperty);}
		}

		private static readonly PropertyInfo<string> AccountStatusProperty = RegisterProperty<string>(c => c.AccountStatus);
		public string AccountStatus
		{
			get { return GetProperty(AccountStatusProperty);}
		}

		#endregion

		#region Constructors & Factory Methods

		/// <summary>
		/// Private, so instances come only from DataPortal.Fetch through the factories or from the
		/// internal reader constructor.
		/// </summary>
		private PurchaseOrderAccountInfo()
		{ }

		/// <summary>
		/// Lets other code load an instance from a reader it has already advanced to a row; the
		/// caller owns the reader and its position.
		/// </summary>
		internal PurchaseOrderAccountInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		/// <summary>
		/// Returns true for every caller; each factory calls it first and throws SecurityException
		/// with the ObjectViewNotAllowed message when it returns false.
		/// </summary>
		public static bool CanGetObject()
		{
            return true;
		}

		/// <summary>
		/// An int criteria routes to the DataPortal_Fetch(int) overload, which throws when no row
		/// matches.
		/// </summary>
		public static PurchaseOrderAccountInfo GetInfo(int purchaseOrderAccountID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PurchaseOrderAccountInfo"));

			return DataPortal.Fetch<PurchaseOrderAccountInfo>(purchaseOrderAccountID);
		}

		public static PurchaseOrderAccountInfo GetInfoByPurchaseOrderID(int purchaseOrderID, int? budgetID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PurchaseOrderAccountInfo"));

			return DataPortal.Fetch<PurchaseOrderAccountInfo>(new PurchaseOrderCriteria { PurchaseOrderID = purchaseOrderID, BudgetID = budgetID });
		}

		/// <summary>
		/// This path reads through FetchWebService, so the returned object has only
		/// PurchaseOrderAccountID, IsObsolete and BudgetID loaded; the other properties stay
		/// unloaded.
		/// </summary>
		public static PurchaseOrderAccountInfo GetInfoForWebService(int purchaseOrderID, int? budgetID, bool? isDefault)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PurchaseOrderAccountInfo"));

			return DataPortal.Fetch<PurchaseOrderAccountInfo>(new WebServiceCriteria(purchaseOrderID, budgetID, isDefault));
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Looks up one account by its own ID. Only the first row is read, and an empty result
		/// becomes a DataPortalException.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
			using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Vendor.PurchaseOrderAccountGet"))
			{
				command.Parameters.Add(connectionManager.CreateParameter("@p_PurchaseOrderAccountID", criteria));
				using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
				{
					if (dr.Read())
						Fetch(dr);
					else
						throw new DataPortalException(ExceptionResources.PurchaseOrderAccountInfoGet, this);
				}
			}
		}


		/// <summary>
		/// Its type alone makes DataPortal.Fetch dispatch to the matching overload; BudgetID is
		/// nullable so a lookup can go without a budget.
		/// </summary>
		[Serializable]
		private class PurchaseOrderCriteria : CriteriaBase<PurchaseOrderCriteria>
		{
			public static readonly PropertyInfo<int> PurchaseOrderIDProperty = RegisterProperty<int>(c => c.PurchaseOrderID);
			public int PurchaseOrderID
			{
				get { return ReadProperty(PurchaseOrderIDProperty); }
				set { LoadProperty(PurchaseOrderIDProperty, value); }
			}

			public static readonly PropertyInfo<int?> BudgetIDProperty = RegisterProperty<int?>(c => c.BudgetID);
			public int? BudgetID
			{
				get { return ReadProperty(BudgetIDProperty); }
				set { LoadProperty(BudgetIDProperty, value); }
			}
		}

		/// <summary>
		/// Same procedure as the ID lookup, keyed by purchase order and budget instead. An empty
		/// result returns the object with nothing loaded instead of throwing, and any rows after
		/// the first are ignored.
		/// </summary>
		private void DataPortal_Fetch(PurchaseOrderCriteria criteria)
		{
			using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
			using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Vendor.PurchaseOrderAccountGet"))
			{
				command.Parameters.Add(connectionManager.CreateParameter("@p_PurchaseOrderID", criteria.PurchaseOrderID));
				command.Parameters.Add(connectionManager.CreateParameter("@p_BudgetID", criteria.BudgetID));
				using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
				{
					if (dr.Read())
						Fetch(dr);
				}
			}
		}

		/// <summary>
		/// A plain serializable class rather than a CriteriaBase; its type is what selects the
		/// DataPortal_Fetch(WebServiceCriteria) overload.
		/// </summary>
		[Serializable]
		private class WebServiceCriteria
		{
			public int PurchaseOrderID { get; set; }
			public int? BudgetID { get; set; }
			/// <summary>
			/// The false initializer holds only for the parameterless constructor; the other
			/// constructor overwrites it with the caller's value, which may be null.
			/// </summary>
			public bool? IsDefault { get; set; } = false;

			public WebServiceCriteria() { }
			public WebServiceCriteria(int purchaseOrderID, int? budgetID, bool? isDefault)
			{ 
				this.PurchaseOrderID = purchaseOrderID;
				this.BudgetID = budgetID;
				this.IsDefault = isDefault;
			}
		}

		/// <summary>
		/// Sends all three criteria values, IsDefault included, and throws DataPortalException when
		/// no row comes back.
		/// </summary>
		private void DataPortal_Fetch(WebServiceCriteria criteria)
		{
			using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
			using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Vendor.PurchaseOrderAccountGet"))
			{
				command.Parameters.Add(connectionManager.CreateParameter("@p_PurchaseOrderID", criteria.PurchaseOrderID));
				command.Parameters.Add(connectionManager.CreateParameter("@p_BudgetID", criteria.BudgetID));
				command.Parameters.Add(connectionManager.CreateParameter("@p_IsDefault", criteria.IsDefault));
				using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
				{
					if (dr.Read())
						FetchWebService(dr);
					else
						throw new DataPortalException(ExceptionResources.PurchaseOrderAccountInfoGet, this);
				}
			}
		}

		/// <summary>
		/// Loads the three fields shared by both read paths; Fetch calls this first, so these
		/// columns are read in one place.
		/// </summary>
		private void FetchWebService(NullableDataReader dr)
		{
			LoadProperty(PurchaseOrderAccountIDProperty, dr.GetInt32("PurchaseOrderAccountID"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(BudgetIDProperty, dr.GetInt32("BudgetID"));
		}

		/// <summary>
		/// Every column named here must exist in the result set. Order matters for the derived
		/// values: AvailableAmount and AccountNumberWithName read properties loaded earlier in this
		/// method, so they must stay after those loads.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
			FetchWebService(dr);
			LoadProperty(BudgetYearProperty, dr.GetInt16("BudgetYear"));
			LoadProperty(AccountNumberProperty, dr.GetString("Number"));
			LoadProperty(AccountNameProperty, dr.GetString("Name"));
			LoadProperty(PurchaseOrderIDProperty, dr.GetInt32("PurchaseOrderID"));
			LoadProperty(FundedAmountProperty, dr.GetDecimal("FundedAmount"));
			LoadProperty(EncumberedProperty, dr.GetDecimal("Encumbered"));
			LoadProperty(ExpendedProperty, dr.GetDecimal("Expended"));
            // AvailableAmount = Funded - (Encumbered + Expended); with 1000, 300 and 200 it is
            // 1000 - 500 = 500, and it goes negative when encumbered plus expended exceeds the
            // funding.
            LoadProperty(AvailableAmountProperty, ReadProperty(FundedAmountProperty) - (ReadProperty(EncumberedProperty) + ReadProperty(ExpendedProperty)));
			LoadProperty(MaxPurchaseLimitProperty, dr.GetDecimal("MaxPurchaseLimit"));
			LoadProperty(IsDefaultProperty, dr.GetBoolean("IsDefault"));
			LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
			LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
			LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
			LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
			LoadProperty(BudgetStatusProperty, dr.GetString("BudgetStatus"));
			// Fills the DisplayNameCodeFormat resource with the account number as the first
			// argument and the account name as the second.
			LoadProperty(AccountNumberWithNameProperty, string.Format(StringResources.DisplayNameCodeFormat, ReadProperty(AccountNumberProperty), ReadProperty(AccountNameProperty)));
			LoadProperty(AccountStatusProperty, dr.GetString("AccountStatus"));
		}

		#endregion

		#region Public Methods
		
		/// <summary>
		/// Runs the command through the data portal and reads the total from the instance
		/// DataPortal.Execute returns, not from the one passed in.
		/// </summary>
		public static decimal GetTotalEncumbered(int vendorID)
		{
			GetTotalEncumberedCommand cmd = DataPortal.Execute(new GetTotalEncumberedCommand(vendorID));
			return cmd.Encumbered;
		}

		[Serializable]
		private class GetTotalEncumberedCommand : CommandBase<GetTotalEncumberedCommand>
		{
			#region Properties
			private readonly int _vendorID;

			private decimal _encumbered = 0;
			public decimal Encumbered
			{
				get { return _encumbered; }
			}
			#endregion

			#region Constructors
			public GetTotalEncumberedCommand(int vendorID)
			{
				_vendorID = vendorID;
			}
			#endregion

			#region DataPortal methods
			protected override void DataPortal_Execute()
			{
				using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
				using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderTotalEncumberedGet"))
				{
					command.Parameters.Add(connectionManager.CreateParameter("@p_VendorID", _vendorID));
					// ExecuteScalar yields the first column of the first row of the procedure's
					// result.
					object result = command.ExecuteScalar();
					
					// A null result, as when no row comes back, keeps the total at 0; any other
					// value must be a boxed decimal for the cast to succeed.
					if(result != null)
						_encumbered = (decimal)result;
				}
			}
			#endregion
		}

		/// <summary>
		/// Same pattern as GetTotalEncumbered, using the expended-total procedure and its command.
		/// </summary>
		public static decimal GetTotalExpended(int vendorID)
		{
			var cmd = DataPortal.Execute(new GetTotalExpendedCommand(vendorID));
			return cmd.Expended;
		}

		[Serializable]
		private class GetTotalExpendedCommand : CommandBase<GetTotalExpendedCommand>
		{
			#region Properties
			private readonly int _vendorID;

			private decimal _expended = 0;
			public decimal Expended
			{
				get { return _expended; }
			}
			#endregion

			#region Constructors
			public GetTotalExpendedCommand(int vendorID)
			{
				_vendorID = vendorID;
			}
			#endregion

			#region DataPortal methods
			protected override void DataPortal_Execute()
			{
				using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
				using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderTotalExpendedGet"))
				{
					command.Parameters.Add(connectionManager.CreateParameter("@p_VendorID", _vendorID));
					object result = command.ExecuteScalar();
					
					// As in the encumbered command, a null result leaves the total at 0.
					if(result != null)
						_expended = (decimal)result;
				}
			}
			#endregion
		}

		public static decimal GetTotalAvailable(int vendorID, bool isExpirationDateClose)
		{
			var cmd = DataPortal.Execute(new GetTotalAvailableCommand(vendorID, isExpirationDateClose));
			return cmd.Available;
		}

		/// <summary>
		/// This overload sends the purchase order ID and leaves the expiration flag at false.
		/// </summary>
		public static decimal GetTotalAvailable(int vendorID, int purchaseOrderID)
		{
			var cmd = DataPortal.Execute(new GetTotalAvailableCommand(vendorID, purchaseOrderID));
			return cmd.Available;
		}

		[Serializable]
		private class GetTotalAvailableCommand : CommandBase<GetTotalAvailableCommand>
		{
			#region Properties
			private readonly int _vendorID;
			/// <summary>
			/// Nullable so that the bool-based constructor can leave it unset.
			/// </summary>
			private readonly int? _purchaseOrderID;

			private decimal _available = 0;
			public decimal Available
			{
				get { return _available; }
			}

			private readonly bool _isExpirationDateClose;
			#endregion

			#region Constructors
			public GetTotalAvailableCommand(int vendorID, bool isExpirationDateClose)
			{
				_vendorID = vendorID;	
				_isExpirationDateClose = isExpirationDateClose;
			}

			public GetTotalAvailableCommand(int vendorID, int purchaseOrderID)
			{
				_vendorID = vendorID;
				_purchaseOrderID = purchaseOrderID;	
			}
			#endregion

			#region DataPortal methods
			protected override void DataPortal_Execute()
			{
				using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
				using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderTotalAvailableGet"))
				{
					// All three parameters are always added; the one the chosen constructor did
					// not set carries its default, a null purchase order or a false flag.
					command.Parameters.Add(connectionManager.CreateParameter("@p_VendorID", _vendorID));
					command.Parameters.Add(connectionManager.CreateParameter("@p_PurchaseOrderID", _purchaseOrderID));
					command.Parameters.Add(connectionManager.CreateParameter("@p_IsExpirationDateClose", _isExpirationDateClose));
					object result = command.ExecuteScalar();
					
					// A null result leaves Available at 0.
					if(result != null)
						_available = (decimal)result;
				}
			}
			#endregion
		}
		#endregion
	}
}
