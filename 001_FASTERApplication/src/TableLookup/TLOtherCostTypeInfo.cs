using System;
using System.Security;
using Csla;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Represents TLOtherCostType (read-only) business object.
	/// </summary>
	[Serializable()]
	public class TLOtherCostTypeInfo : ReadOnlyBase<TLOtherCostTypeInfo>
	{
		#region Business Methods
		/// <summary>
		/// Maintains metadata about <see cref="OtherCostTypeID">OtherCostTypeID</see> property.
		/// </summary>
		public static readonly PropertyInfo<int> OtherCostTypeIDProperty = RegisterProperty(new PropertyInfo<int>("OtherCostTypeID", "Other Cost ID"));

		/// <summary>
		/// Gets the Other Cost Type ID for this TLOtherCostType.
		/// </summary>
		/// <value>The Other Cost Type ID.</value>
		public int OtherCostTypeID
		{
			// The property getters apply read authorization. Loading goes through private setters
			// that use LoadProperty, so this read-only object takes no changes from callers.
			get { return GetProperty(OtherCostTypeIDProperty); }
            private set { LoadProperty(OtherCostTypeIDProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="OtherCost">OtherCost</see> property.
		/// </summary>
		public static readonly PropertyInfo<string> OtherCostProperty = RegisterProperty(new PropertyInfo<string>("OtherCost", "Other Cost"));
		/// <summary>
		/// Gets the Other Cost for this TLOtherCostType.
		/// </summary>
		/// <value>The Other Cost.</value>
		public string OtherCost
		{
			get { return GetProperty(OtherCostProperty); }
            private set { LoadProperty(OtherCostProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="OtherCostCategoryID">OtherCostCategoryID</see> property.
		/// </summary>
		public static readonly PropertyInfo<int> OtherCostCategoryIDProperty = RegisterProperty(new PropertyInfo<int>("OtherCostCategoryID", "Other Cost Category ID"));
		/// <summary>
		/// Gets the Other Cost Category ID for this TLOtherCostType.
		/// </summary>
		/// <value>The Other Cost Category ID.</value>
		public int OtherCostCategoryID
		{
			get { return GetProperty(OtherCostCategoryIDProperty); }
            private set { LoadProperty(OtherCostCategoryIDProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="CostAmount">CostAmount</see> property.
		/// </summary>
		public static readonly PropertyInfo<string> CostAmountProperty = RegisterProperty(new PropertyInfo<string>("CostAmount", "Cost Amount"));
		/// <summary>
		/// Gets the Cost Amount for this TLOtherCostType.
		/// </summary>
		/// <value>The Cost Amount.</value>
		public string CostAmount
		{
			get { return GetProperty(CostAmountProperty); }
            private set { LoadProperty(CostAmountProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="IsChargeAutomatically">IsChargeAutomatically</see> property.
		/// </summary>
		public static readonly PropertyInfo<bool> IsChargeAutomaticallyProperty = RegisterProperty(new PropertyInfo<bool>("IsChargeAutomatically", "Is Charge Automatically"));
		/// <summary>
		/// Gets the Charge Automatically flag for this TLOtherCostType.
		/// </summary>
		/// <value><c>true</c> if Charge Automatically; otherwise, <c>false</c>.</value>
		public bool IsChargeAutomatically
		{
			get { return GetProperty(IsChargeAutomaticallyProperty); }
            private set { LoadProperty(IsChargeAutomaticallyProperty, value); }
		}

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete">IsObsolete</see> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Obsolete flag for this TLOtherCostType.
        /// </summary>
        /// <value><c>true</c> if Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            private set { LoadProperty(IsObsoleteProperty, value); }
        }

		/// <summary>
		/// Returns the primary key of the business object.
		/// </summary>
		/// <returns>The primary key.</returns>
		protected override object GetIdValue()
		{
			// The id is the object's identity for equality and lookups, so two instances with the
			// same id count as the same record.
			return OtherCostTypeID;
		}

 
        /// <summary>
        /// Maintains metadata about <see cref="CostType">CostType</see> property.
        /// </summary>
        public static readonly PropertyInfo<short> CostTypeProperty = RegisterProperty(new PropertyInfo<short>("CostType", "Cost Type"));
        /// <summary>
        /// Gets the Cost Type for this TLOtherCostType.
        /// </summary>
        /// <value>The Cost Type.</value>
        public short CostType
        {
            get { return GetProperty(CostTypeProperty); }
            private set { LoadProperty(CostTypeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MinCharge">MinCharge</see> property.
        /// </summary>
        public static readonly PropertyInfo<decimal?> MinChargeProperty = RegisterProperty(new PropertyInfo<decimal?>("MinCharge", "Min Charge"));
        /// <summary>
        /// Gets the MinCharge for this TLOtherCostType.
        /// </summary>
        /// <value>The MinCharge.</value>
        public decimal? MinCharge
        {
            get { return GetProperty(MinChargeProperty); }
            private set { LoadProperty(MinChargeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MaxCharge">MaxCharge</see> property.
        /// </summary>
        public static readonly PropertyInfo<decimal?> MaxChargeProperty = RegisterProperty(new PropertyInfo<decimal?>("MaxCharge", "Max Charge"));
        /// <summary>
        /// Gets the MaxCharge for this TLOtherCostType.
        /// </summary>
        /// <value>The MaxCharge.</value>
        public decimal? MaxCharge
        {
            get { return GetProperty(MaxChargeProperty); }
            private set { LoadProperty(MaxChargeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsIncludePart">IsIncludePart</see> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsIncludePartProperty = RegisterProperty(new PropertyInfo<bool>("IsIncludePart", "Is Include Part"));
        /// <summary>
        /// Gets the IncludePart flag for this TLOtherCostType.
        /// </summary>
        /// <value><c>true</c> if IncludePart; otherwise, <c>false</c>.</value>
        public bool IsIncludePart
        {
            get { return GetProperty(IsIncludePartProperty); }
            private set { LoadProperty(IsIncludePartProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsIncludeLabor">IsIncludeLabor</see> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsIncludeLaborProperty = RegisterProperty(new PropertyInfo<bool>("IsIncludeLabor", "Is Include Labor"));
        /// <summary>
        /// Gets the IsIncludeLabor flag for this TLOtherCostType.
        /// </summary>
        /// <value><c>true</c> if IsIncludeLabor; otherwise, <c>false</c>.</value>
        public bool IsIncludeLabor
        {
            get { return GetProperty(IsIncludeLaborProperty); }
            private set { LoadProperty(IsIncludeLaborProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsIncludeSublet">IsIncludeSublet</see> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsIncludeSubletProperty = RegisterProperty(new PropertyInfo<bool>("IsIncludeSublet", "Is Include Sublet"));
        /// <summary>
        /// Gets the IsIncludeSublet flag for this TLOtherCostType.
        /// </summary>
        /// <value><c>true</c> if IsIncludeSublet; otherwise, <c>false</c>.</value>
        public bool IsIncludeSublet
        {
            get { return GetProperty(IsIncludeSubletProperty); }
            private set { LoadProperty(IsIncludeSubletProperty, value); }
        }

		#endregion

		#region Factory Methods

		/// <summary>
		/// Determines whether the current user can get the object.
		/// </summary>
		/// <returns><c>true</c> if this instance can get the object; otherwise, <c>false</c>.</returns>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLOtherCostTypeInfo" /> object, based on given parameters.
		/// </summary>
		/// <param name="otherCostTypeID">The Other Cost Type ID.</param>
		/// <returns>A reference to the fetched <see cref="TLOtherCostTypeInfo"/> object.</returns>
		public static TLOtherCostTypeInfo GetInfo(int otherCostTypeID)
		{
            // The permission check runs before the data portal call, so a refused user never
            // reaches the database.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOtherCostTypeInfo"));

			return DataPortal.Fetch<TLOtherCostTypeInfo>(otherCostTypeID);
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLOtherCostTypeInfo" /> object, based on given parameters.
		/// </summary>
		/// <param name="otherCostType">The OtherCostType parameter of the TLOtherCostType to fetch.</param>
		/// <returns>A reference to the fetched <see cref="TLOtherCostTypeInfo"/> object.</returns>
		public static TLOtherCostTypeInfo GetInfo(string otherCostType)
		{
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOtherCostTypeInfo"));

			// The string overload routes to the fetch by name. Unlike the id overload, it does not
			// throw when no record matches.
			return DataPortal.Fetch<TLOtherCostTypeInfo>(otherCostType);
		}
		#endregion
		#region Constructor

		/// <summary>
		/// The private constructor forces callers through GetInfo, or through the reader
		/// constructor inside this assembly.
		/// </summary>
		private TLOtherCostTypeInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TLOtherCostTypeInfo"/> class.
		/// </summary>
		/// <param name="dr">The <see cref="NullableDataReader"/>.</param>
		internal TLOtherCostTypeInfo(NullableDataReader dr)
		{
			// Unlike the editable object, no MarkOld or checksum is needed here, because a
			// read-only object is never saved.
			Fetch(dr);
		}
		#endregion

		#region Data Access

		/// <summary>
		/// Called when loading a <see cref="TLOtherCostTypeInfo" /> object from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria">The Other Cost Type ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherCostTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostTypeID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A missing id throws, so GetInfo(int) never returns an empty object.
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLOtherCostTypeInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when loading a <see cref="TLOtherCostTypeInfo" /> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The OtherCostType parameter of the TLOtherCostType to fetch.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherCostTypeGet"))
                {
                    // Only the name parameter is sent. The stored procedure is expected to find
                    // the row by name, the same lookup CheckInsert uses.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCost", criteria));

                    // This path reads with SafeDataReader, so the SafeDataReader overload of Fetch
                    // is used below.
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // When no row matches, Fetch is skipped. The object is returned with
                        // default values: id 0, a null name and false flags.
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                        }
                    }
                }
            }
        }


        /// <summary>
		/// Loads a <see cref="TLOtherCostTypeInfo"/> object from the database.
		/// </summary>
        /// <param name="rdr">The <see cref="NullableDataReader"/>.</param>
        private void Fetch(NullableDataReader rdr)
		{
            // Column names must match the names the stored procedure returns. A renamed column
            // fails here at run time, not at compile time.
            this.OtherCostTypeID = rdr.GetInt32("OtherCostTypeID");
            this.OtherCost = rdr.GetString("OtherCost");
            this.OtherCostCategoryID = rdr.GetInt32("OtherCostCategoryID");
            this.CostAmount = rdr.GetString("CostAmount");
            this.IsChargeAutomatically = rdr.GetBoolean("IsChargeAutomatically");
            this.IsObsolete = rdr.GetBoolean("IsObsolete");
            this.CostType = rdr.GetInt16("CostType");
            // GetNullableDecimal keeps a database null as null, so a missing limit stays distinct
            // from a zero limit.
            this.MinCharge = rdr.GetNullableDecimal("MinCharge");
            this.MaxCharge = rdr.GetNullableDecimal("MaxCharge");
            this.IsIncludePart = rdr.GetBoolean("IsIncludePart");
            this.IsIncludeLabor = rdr.GetBoolean("IsIncludeLabor");
            this.IsIncludeSublet = rdr.GetBoolean("IsIncludeSublet");
		}

        /// <summary>
        /// Loads a <see cref="TLOtherCostTypeInfo"/> object from the database.
        /// </summary>
        /// <param name="rdr">The <see cref="SafeDataReader"/>.</param>
        private void Fetch(SafeDataReader rdr)
        {
            // This overload mirrors the NullableDataReader one field for field. A new column has
            // to be added to both.
            this.OtherCostTypeID = rdr.GetInt32("OtherCostTypeID");
            this.OtherCost = rdr.GetString("OtherCost");
            this.OtherCostCategoryID = rdr.GetInt32("OtherCostCategoryID");
            this.CostAmount = rdr.GetString("CostAmount");
            this.IsChargeAutomatically = rdr.GetBoolean("IsChargeAutomatically");
            this.IsObsolete = rdr.GetBoolean("IsObsolete");
            this.CostType = rdr.GetInt16("CostType");
            // SafeDataReader returns 0 for a null column, so a null limit is checked first and
            // loaded as null rather than 0.
            this.MinCharge = rdr.IsDBNull(rdr.GetOrdinal("MinCharge")) ? (decimal?)null : rdr.GetDecimal("MinCharge");
            this.MaxCharge = rdr.IsDBNull(rdr.GetOrdinal("MaxCharge")) ? (decimal?)null : rdr.GetDecimal("MaxCharge");
            this.IsIncludePart = rdr.GetBoolean("IsIncludePart");
            this.IsIncludeLabor = rdr.GetBoolean("IsIncludeLabor");
            this.IsIncludeSublet = rdr.GetBoolean("IsIncludeSublet");
        }
		#endregion
	}
}
