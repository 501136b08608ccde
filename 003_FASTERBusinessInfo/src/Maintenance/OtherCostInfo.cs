/*
 * Holds one read-only other-cost record loaded from the Maint.OtherCostGet stored procedure. A
 * record is built in one of two ways. GetInfo goes through the CSLA data portal, whose
 * DataPortal_Fetch runs the procedure by cost ID and maps the first row. The internal reader
 * constructor instead maps whatever row a caller's reader is already on. Both paths share Fetch,
 * which copies each column into a registered property through a private setter, so outside code
 * can only read the values. The three date getters pass the stored value through
 * Function.ToLocalTime on every read, not at load time.
 */
using System;
using Csla;
using System.Security;
using System.Data.SqlClient;
using System.Data;
using System.ComponentModel;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Read-only CSLA business object; the Serializable attribute lets the data portal carry the
    /// loaded instance back to the caller.
    /// </summary>
    [Serializable()]
    public class OtherCostInfo : ReadOnlyBase<OtherCostInfo>
    {
        #region Business Methods

        /// <summary>
        /// Each PropertyInfo pairs a property name with a display label and registers it with the
        /// CSLA base. Getters read through GetProperty and private setters write through
        /// LoadProperty, so values are assigned only inside this class, in Fetch.
        /// </summary>
        public static readonly PropertyInfo<int> OtherCostIDProperty = RegisterProperty<int>(typeof(OtherCostInfo), new PropertyInfo<int>("OtherCostID", "Other Cost ID"));
        public int OtherCostID
        {
            get { return GetProperty<int>(OtherCostIDProperty); }
            private set { LoadProperty<int>(OtherCostIDProperty, value); }
        }

        public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(typeof(OtherCostInfo), new PropertyInfo<int>("DocumentID", "Document ID"));
        public int DocumentID
        {
            get { return GetProperty<int>(DocumentIDProperty); }
            private set { LoadProperty<int>(DocumentIDProperty, value); }
        }

        public static readonly PropertyInfo<int> OtherCostTypeIDProperty = RegisterProperty<int>(typeof(OtherCostInfo), new PropertyInfo<int>("OtherCostTypeID", "Other Cost Type ID"));
        public int OtherCostTypeID
        {
            get { return GetProperty<int>(OtherCostTypeIDProperty); }
            private set { LoadProperty<int>(OtherCostTypeIDProperty, value); }
        }
        public static readonly PropertyInfo<string> DescProperty = RegisterProperty<string>(typeof(OtherCostInfo), new PropertyInfo<string>("Desc", "Description"));
        public string Desc
        {
            get { return GetProperty(DescProperty); }
            private set { LoadProperty(DescProperty, value); }
        }

        public static readonly PropertyInfo<int> OtherCostCategoryIDProperty = RegisterProperty<int>(typeof(OtherCostInfo), new PropertyInfo<int>("OtherCostCategoryID", "Other Cost Category ID"));
        public int OtherCostCategoryID
        {
            get { return GetProperty<int>(OtherCostCategoryIDProperty); }
            private set { LoadProperty<int>(OtherCostCategoryIDProperty, value); }
        }
        
        public static readonly PropertyInfo<decimal> CostProperty = RegisterProperty<decimal>(typeof(OtherCostInfo), new PropertyInfo<decimal>("Cost", "Cost Amount"));
        public decimal Cost
        {
            get { return GetProperty<decimal>(CostProperty); }
            private set { LoadProperty<decimal>(CostProperty, value); }
        }
        public static readonly PropertyInfo<decimal> MarkupProperty = RegisterProperty<decimal>(typeof(OtherCostInfo), new PropertyInfo<decimal>("Markup", "Markup"));
        public decimal Markup
        {
            get { return GetProperty<decimal>(MarkupProperty); }
            private set { LoadProperty<decimal>(MarkupProperty, value); }
        }
        /// <summary>
        /// TransactionDate, CreatedDate and ModifiedDate all follow the same pattern: the setter
        /// stores the value exactly as Fetch read it from the row.
        /// </summary>
        public static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(typeof(OtherCostInfo), new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));
        public DateTime TransactionDate
        {
            // The conversion runs each time the property is read, so the value kept in the field
            // store stays the unconverted one from the database.
            get { return Function.ToLocalTime(GetProperty<DateTime>(TransactionDateProperty)); }
            private set { LoadProperty<DateTime>(TransactionDateProperty, value); }
        }
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(OtherCostInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
            private set { LoadProperty<DateTime>(CreatedDateProperty, value); }
        }
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(OtherCostInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
            private set { LoadProperty<DateTime>(ModifiedDateProperty, value); }
        }
        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(OtherCostInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
            private set { LoadProperty<int>(CreatedUserIDProperty, value); }
        }
        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(OtherCostInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
            private set { LoadProperty<int>(ModifiedUserIDProperty, value); }
        }
        /// <summary>
        /// Registered by lambda rather than by name string; it is int? because Fetch reads
        /// StatementID with GetNullableInt32, so a row without a statement loads as null.
        /// </summary>
        public static readonly PropertyInfo<int?> StatementIDProperty = RegisterProperty<int?>(c => c.StatementID);
        public int? StatementID
        {
            get { return GetProperty<int?>(StatementIDProperty); }
            private set { LoadProperty<int?>(StatementIDProperty, value); }
        }
        
        public static readonly PropertyInfo<string> OtherCostProperty = RegisterProperty<string>(typeof(OtherCostInfo), new PropertyInfo<string>("OtherCost", "Other Cost"));
        public string OtherCost
        {
            get { return GetProperty(OtherCostProperty); }
            private set { LoadProperty(OtherCostProperty, value); }
        }

        public static readonly PropertyInfo<string> OtherCostCategoryDescProperty = RegisterProperty<string>(typeof(OtherCostInfo), new PropertyInfo<string>("OtherCostCategoryDesc", "Other Cost Category Desc"));
        public string OtherCostCategoryDesc
        {
            get { return GetProperty(OtherCostCategoryDescProperty); }
            private set { LoadProperty(OtherCostCategoryDescProperty, value); }
        }

        /// <summary>
        /// Loaded straight from its own column; it is not computed here from Cost and Markup.
        /// </summary>
        public static readonly PropertyInfo<decimal> MarkupOtherCostValueProperty = RegisterProperty<decimal>(typeof(OtherCostInfo), new PropertyInfo<decimal>("MarkupOtherCostValue", "Markup Other Cost Value"));
        public decimal MarkupOtherCostValue
        {
            get { return GetProperty<decimal>(MarkupOtherCostValueProperty); }
            private set { LoadProperty<decimal>(MarkupOtherCostValueProperty, value); }
        }

        /// <summary>
        /// Declared short to match the GetInt16 accessor Fetch uses for the CostType column.
        /// </summary>
        public static readonly PropertyInfo<short> CostTypeProperty = RegisterProperty<short>(c => c.CostType);
        public short CostType
        {
            get { return GetProperty(CostTypeProperty); }
            private set { LoadProperty(CostTypeProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> IsIncludePartProperty = RegisterProperty<Boolean>(c => c.IsIncludePart);
        public Boolean IsIncludePart
        {
            get { return GetProperty(IsIncludePartProperty); }
            private set { LoadProperty(IsIncludePartProperty, value); }
        }
        
        public static readonly PropertyInfo<Boolean> IsIncludeLaborProperty = RegisterProperty<Boolean>(c => c.IsIncludeLabor);
        public Boolean IsIncludeLabor
        {
            get { return GetProperty(IsIncludeLaborProperty); }
            private set { LoadProperty(IsIncludeLaborProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> IsIncludeSubletProperty = RegisterProperty<Boolean>(c => c.IsIncludeSublet);
        public Boolean IsIncludeSublet
        {
            get { return GetProperty(IsIncludeSubletProperty); }
            private set { LoadProperty(IsIncludeSubletProperty, value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Private so instances come only from the data portal, which creates one through this
        /// constructor before calling DataPortal_Fetch, or from the reader constructor below.
        /// </summary>
        private OtherCostInfo() { } // Prevent direct creation

        #endregion

        #region Factory Methods
        /// <summary>
        /// Used by a caller that already holds a reader positioned on a row, such as
        /// OtherCostInfoList; it maps that row without running another query and does not advance
        /// the reader.
        /// </summary>
        internal OtherCostInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Returns true unconditionally, so the SecurityException branch in GetInfo is never taken.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// The argument is an other-cost ID; it becomes the data portal criteria that reaches
        /// DataPortal_Fetch(int) below.
        /// </summary>
        public static OtherCostInfo GetInfo(int otherCost)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OtherCostInfo"));

            return DataPortal.Fetch<OtherCostInfo>(otherCost);
        }
        /// <summary>
        /// Opens a connection from GetMultiTennantManager, runs Maint.OtherCostGet and maps only
        /// the first row returned. The using blocks dispose the reader, command and connection on
        /// both the return path and the throw path.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {

            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = conn.CreateCommand(CommandType.StoredProcedure, "Maint.OtherCostGet"))
                {
                    // OtherCostInfoList calls the same procedure with @p_DocumentID instead; here
                    // only the cost ID parameter is supplied, to select a single record.
                    cmd.Parameters.Add(conn.CreateParameter("@p_OtherCostID", criteria));

                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            Fetch(reader);
                            // Returning skips the throw below; any further rows in the result are
                            // ignored.
                            return;
                        }

                        // Reached only when the procedure returns no row, for example for an
                        // unknown ID, so the caller of GetInfo gets an exception rather than a
                        // default-valued object.
                        throw new DataPortalException(ExceptionResources.OtherCostInfoGet, this);
                    }
                }
            }
        }
        #endregion

        #region Fetch

        /// <summary>
        /// Maps one row by column name, so every column named here must be present in the result
        /// set. StatementID is the only column read with a nullable accessor.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            this.OtherCostID = rdr.GetInt32("OtherCostID");
            this.DocumentID = rdr.GetInt32("DocumentID");
            this.OtherCostTypeID = rdr.GetInt32("OtherCostTypeID");
            this.Desc = rdr.GetString("Desc");
            this.OtherCost = rdr.GetString("OtherCost");
            this.OtherCostCategoryID = rdr.GetInt32("OtherCostCategoryID");
            this.OtherCostCategoryDesc = rdr.GetString("OtherCostCategoryDesc");
            this.Cost = rdr.GetDecimal("Cost");
            this.Markup = rdr.GetDecimal("Markup");
            this.MarkupOtherCostValue = rdr.GetDecimal("MarkupOtherCostValue");
            // Dates are stored as read; the conversion to local time happens in the getters.
            this.TransactionDate = rdr.GetDateTime("TransactionDate");
            this.CreatedUserID = rdr.GetInt32("CreatedUserID");
            this.ModifiedUserID = rdr.GetInt32("ModifiedUserID");
            this.CreatedDate = rdr.GetDateTime("CreatedDate");
            this.ModifiedDate = rdr.GetDateTime("ModifiedDate");
            this.StatementID = rdr.GetNullableInt32("StatementID");
            this.CostType = rdr.GetInt16("CostType");
            this.IsIncludePart = rdr.GetBoolean("IsIncludePart");
            this.IsIncludeLabor = rdr.GetBoolean("IsIncludeLabor");
            this.IsIncludeSublet = rdr.GetBoolean("IsIncludeSublet");
        }

        #endregion

    }
}
