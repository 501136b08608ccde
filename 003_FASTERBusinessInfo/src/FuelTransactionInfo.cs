/*
 * Gives a read-only view of one fuel transaction, and runs existence and validation checks against
 * the database. GetInfo sends a transaction ID through the CSLA data portal to DataPortal_Fetch,
 * which runs a stored procedure and passes the first row to Fetch; Fetch can also be reached
 * through the internal reader constructor. Fetch copies the columns into managed properties, works
 * out Cost and CostWithMarkup from the loaded values, and then loads the meter child list. The
 * static helpers wrap private CommandBase classes that each run one stored procedure and return a
 * flag or counts.
 */
#region Using Directives

using System;
using System.Data;

using FASTER.Application.Common;
using Csla;

#endregion

namespace FASTER.BusinessInfo
{
    namespace Fuel
    {
        /// <summary>Summary description for FuelTransactionInfo.</summary>
        [Serializable]
        public class FuelTransactionInfo : ReadOnlyBase<FuelTransactionInfo>
        {
            #region Properties

            /// <summary>
            /// Every property below follows the same pattern: a static PropertyInfo registered with
            /// CSLA stores the value in the object's field manager, and the public getter only
            /// calls GetProperty. Values are written only by LoadProperty inside Fetch, so an
            /// instance cannot change once it is built.
            /// </summary>
            private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(typeof(FuelTransactionInfo), new PropertyInfo<int>("TransactionID", "Transaction ID"));
            public int TransactionID
            {
                get
                {                    
                    return GetProperty(TransactionIDProperty);
                }
            }

            /// <summary>
            /// Nullable because Fetch reads it with GetNullableInt32; a database NULL becomes null
            /// here rather than zero.
            /// </summary>
            private static readonly PropertyInfo<int?> TransactionNumberProperty = RegisterProperty<int?>(typeof(FuelTransactionInfo), new PropertyInfo<int?>("TransactionNumber", "Transaction Number"));
            public int? TransactionNumber
            {
                get
                {                    
                    return GetProperty(TransactionNumberProperty);
                }
            }

            private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(FuelTransactionInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
            public int AssetID
            {
                get
                {                    
                    return GetProperty(AssetIDProperty);
                }
            }

            private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(typeof(FuelTransactionInfo), new PropertyInfo<int>("FuelID", "Fuel ID"));
            public int FuelID
            {
                get
                {                    
                    return GetProperty(FuelIDProperty);
                }
            }

            /// <summary>
            /// The getter passes the stored value through Function.ToLocalTime on every read, while
            /// code inside the class that uses ReadProperty sees the value exactly as it was loaded
            /// from the reader.
            /// </summary>
            private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(typeof(FuelTransactionInfo), new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));
            public DateTime TransactionDate
            {
                get
                {              
                    return FASTER.Application.Common.Function.ToLocalTime(GetProperty(TransactionDateProperty));
                }
            }

            private static readonly PropertyInfo<int?> DisbursementIDProperty = RegisterProperty<int?>(typeof(FuelTransactionInfo), new PropertyInfo<int?>("DisbursementID", "Disbursement ID"));
            public int? DisbursementID
            {
                get
                {                    
                    return GetProperty(DisbursementIDProperty);
                }
            }

            private static readonly PropertyInfo<string> DisbursementDetailProperty = RegisterProperty<string>(typeof(FuelTransactionInfo), new PropertyInfo<string>("DisbursementDetail", "Disbursement Detail"));
            public string DisbursementDetail
            {
                get
                {                    
                    return GetProperty(DisbursementDetailProperty);
                }
            }

            /// <summary>
            /// Qty is used twice in Fetch: it is multiplied by CalculatedUnitCost to give Cost, and
            /// by Markup in the per-gallon markup formula.
            /// </summary>
            private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(typeof(FuelTransactionInfo), new PropertyInfo<decimal>("Qty", "Qty"));
            public decimal Qty
            {
                get
                {
                    return GetProperty(QtyProperty);
                }
            }

            /// <summary>
            /// Per-unit price multiplied by Qty in Fetch to produce Cost; it is not used on its own
            /// anywhere else in this class.
            /// </summary>
            private static readonly PropertyInfo<decimal> CalculatedUnitCostProperty = RegisterProperty<decimal>(typeof(FuelTransactionInfo), new PropertyInfo<decimal>("CalculatedUnitCost", "Calculated Unit Cost"));
            public decimal CalculatedUnitCost
            {
                get
                {
                    return GetProperty(CalculatedUnitCostProperty);
                }
            }

            private static readonly PropertyInfo<decimal> TaxProperty = RegisterProperty<decimal>(typeof(FuelTransactionInfo), new PropertyInfo<decimal>("Tax", "Tax"));
            public decimal Tax
            {
                get
                {
                    return GetProperty(TaxProperty);
                }
            }

            /// <summary>
            /// Fetch requires this to have a value before it applies any markup; if it is null,
            /// CostWithMarkup simply equals Cost.
            /// </summary>
            private static readonly PropertyInfo<int?> FuelMarkupIDProperty = RegisterProperty<int?>(typeof(FuelTransactionInfo), new PropertyInfo<int?>("FuelMarkupID", "Fuel Markup ID"));
            public int? FuelMarkupID
            {
                get
                {                    
                    return GetProperty(FuelMarkupIDProperty);
                }
            }

            /// <summary>
            /// In the percentage formula this is treated as a fraction of Cost, so 0.05 adds five
            /// percent; in the per-gallon formula it is an amount added for each unit of Qty.
            /// </summary>
            private static readonly PropertyInfo<decimal?> MarkupProperty = RegisterProperty<decimal?>(typeof(FuelTransactionInfo), new PropertyInfo<decimal?>("Markup", "Markup"));
            public decimal? Markup
            {
                get
                {                    
                    return GetProperty(MarkupProperty);
                }
            }

            private static readonly PropertyInfo<int> VendorFuelSitePumpIDProperty = RegisterProperty<int>(typeof(FuelTransactionInfo), new PropertyInfo<int>("VendorFuelSitePumpID", "Vendor FuelSite Pump ID"));
            public int VendorFuelSitePumpID
            {
                get
                {                    
                    return GetProperty(VendorFuelSitePumpIDProperty);
                }
            }

            /// <summary>
            /// The outermost gate for markup: when false, Fetch sets CostWithMarkup to Cost
            /// whatever the markup columns contain.
            /// </summary>
            private static readonly PropertyInfo<bool> ApplyMarkupProperty = RegisterProperty<bool>(typeof(FuelTransactionInfo), new PropertyInfo<bool>("ApplyMarkup", "Apply Markup"));
            public bool ApplyMarkup
            {
                get
                {                    
                    return GetProperty(ApplyMarkupProperty);
                }
            }

            private static readonly PropertyInfo<int> TransactionTypeIDProperty = RegisterProperty<int>(typeof(FuelTransactionInfo), new PropertyInfo<int>("TransactionTypeID", "Transaction Type ID"));
            public int TransactionTypeID
            {
                get
                {                    
                    return GetProperty(TransactionTypeIDProperty);
                }
            }

            private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(FuelTransactionInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
            public int VendorID
            {
                get
                {                    
                    return GetProperty(VendorIDProperty);
                }
            }

            private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(typeof(FuelTransactionInfo), new PropertyInfo<int>("DepartmentID", "Department ID"));
            public int DepartmentID
            {
                get
                {                    
                    return GetProperty(DepartmentIDProperty);
                }
            }

            /// <summary>
            /// Converted with Function.ToLocalTime on each get, in the same way as TransactionDate.
            /// </summary>
            private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(FuelTransactionInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
            public DateTime CreatedDate
            {
                get
                {                    
                    return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty));
                }
            }

            /// <summary>
            /// Also converted on each get; the raw loaded value is kept unchanged in the field
            /// manager.
            /// </summary>
            private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(FuelTransactionInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
            public DateTime ModifiedDate
            {
                get
                {                    
                    return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty));
                }
            }

            private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(FuelTransactionInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
            public int CreatedUserID
            {
                get
                {                    
                    return GetProperty(CreatedUserIDProperty);
                }
            }

            /// <summary>
            /// Registered with a lambda, so CSLA takes the property name from the expression
            /// instead of from an explicit name string.
            /// </summary>
            private static readonly PropertyInfo<int?> StatementIDProperty = RegisterProperty<int?>(c => c.StatementID);
            public int? StatementID
            {
                get
                {                    
                    return GetProperty(StatementIDProperty);
                }
            }

            private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(FuelTransactionInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
            public int ModifiedUserID
            {
                get
                {                    
                    return GetProperty(ModifiedUserIDProperty);
                }
            }

            private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(FuelTransactionInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
            public string AssetNumber
            {
                get
                {                    
                    return GetProperty(AssetNumberProperty);
                }
            }

            private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(typeof(FuelTransactionInfo), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
            public string AssetOrganization
            {
                get
                {                    
                    return GetProperty(AssetOrganizationProperty);
                }
            }

            private static readonly PropertyInfo<int> VendorFuelSiteIDProperty = RegisterProperty<int>(typeof(FuelTransactionInfo), new PropertyInfo<int>("VendorFuelSiteID", "Vendor Fuel Site ID"));
            public int VendorFuelSiteID
            {
                get
                {                    
                    return GetProperty(VendorFuelSiteIDProperty);
                }
            }

            private static readonly PropertyInfo<int> VendorFuelPumpIDProperty = RegisterProperty<int>(typeof(FuelTransactionInfo), new PropertyInfo<int>("VendorFuelPumpID", "Vendor Fuel Pump ID"));
            public int VendorFuelPumpID
            {
                get
                {                    
                    return GetProperty(VendorFuelPumpIDProperty);
                }
            }

            private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(typeof(FuelTransactionInfo), new PropertyInfo<string>("FuelDesc", "Fuel Desc"));
            public string FuelDesc
            {
                get
                {                    
                    return GetProperty(FuelDescProperty);
                }
            }

            /// <summary>
            /// No column supplies this value; Fetch computes it as Qty times CalculatedUnitCost,
            /// rounded to three decimal places.
            /// </summary>
            private static readonly PropertyInfo<decimal> CostProperty = RegisterProperty<decimal>(typeof(FuelTransactionInfo), new PropertyInfo<decimal>("Cost", "Cost"));
            public decimal Cost
            {
                get
                {
                    return GetProperty(CostProperty);
                }
            }

            /// <summary>
            /// Computed in Fetch from Cost; it equals Cost unless every markup condition there
            /// holds.
            /// </summary>
            private static readonly PropertyInfo<decimal> CostWithMarkupProperty = RegisterProperty<decimal>(typeof(FuelTransactionInfo), new PropertyInfo<decimal>("CostWithMarkup", "Cost With Markup"));
            public decimal CostWithMarkup
            {
                get
                {
                    return GetProperty(CostWithMarkupProperty);
                }
            }

            private static readonly PropertyInfo<int?> FuelMarkupValueIDProperty = RegisterProperty<int?>(typeof(FuelTransactionInfo), new PropertyInfo<int?>("FuelMarkupValueID", "Fuel Markup Value ID"));
            public int? FuelMarkupValueID
            {
                get
                {                    
                    return GetProperty(FuelMarkupValueIDProperty);
                }
            }

            /// <summary>
            /// Fetch compares this text, trimmed and lower-cased, against two resource strings to
            /// choose between the percentage formula and the per-gallon formula.
            /// </summary>
            private static readonly PropertyInfo<string> FuelMarkupValueDescProperty = RegisterProperty<string>(typeof(FuelTransactionInfo), new PropertyInfo<string>("FuelMarkupValueDesc", "Fuel Markup Value Desc"));
            public string FuelMarkupValueDesc
            {
                get
                {                    
                    return GetProperty(FuelMarkupValueDescProperty);
                }
            }

            private static readonly PropertyInfo<int?> FuelMarkupTypeIDProperty = RegisterProperty<int?>(typeof(FuelTransactionInfo), new PropertyInfo<int?>("FuelMarkupTypeID", "Fuel Markup Type ID"));
            public int? FuelMarkupTypeID
            {
                get
                {                    
                    return GetProperty(FuelMarkupTypeIDProperty);
                }
            }

            /// <summary>
            /// Fetch checks only that this is non-empty before it applies markup; its content does
            /// not affect which formula is used.
            /// </summary>
            private static readonly PropertyInfo<string> FuelMarkupTypeDescProperty = RegisterProperty<string>(typeof(FuelTransactionInfo), new PropertyInfo<string>("FuelMarkupTypeDesc", "Fuel Markup Type Desc"));
            public string FuelMarkupTypeDesc
            {
                get
                {                    
                    return GetProperty(FuelMarkupTypeDescProperty);
                }
            }

            private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(FuelTransactionInfo), new PropertyInfo<string>("VendorCode", "Vendor Code"));
            public string VendorCode
            {
                get
                {                    
                    return GetProperty(VendorCodeProperty);
                }
            }

            private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(FuelTransactionInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));
            public string VendorName
            {
                get
                {                    
                    return GetProperty(VendorNameProperty);
                }
            }

            /// <summary>
            /// Controls whether Fetch reads the employee columns: FirstName, LastName and
            /// DisbursementDetailEmployee are loaded only when this is non-empty.
            /// </summary>
            private static readonly PropertyInfo<string> DisbursementDescProperty = RegisterProperty<string>(typeof(FuelTransactionInfo), new PropertyInfo<string>("DisbursementDesc", "Disbursement Desc"));
            public string DisbursementDesc
            {
                get
                {                    
                    return GetProperty(DisbursementDescProperty);
                }
            }

            /// <summary>
            /// Loaded only when DisbursementDesc is non-empty; otherwise it keeps its registered
            /// default.
            /// </summary>
            private static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
            public string FirstName
            {
                get
                {                    
                    return GetProperty(FirstNameProperty);
                }
            }

            /// <summary>
            /// Filled from the reader column named "DisbursementDetails", not from a column
            /// matching the property name, and only when DisbursementDesc is non-empty.
            /// </summary>
            private static readonly PropertyInfo<bool> DisbursementDetailEmployeeProperty = RegisterProperty<bool>(c => c.DisbursementDetailEmployee);
            public bool DisbursementDetailEmployee
            {
                get
                {                    
                    return GetProperty(DisbursementDetailEmployeeProperty);
                }
            }

            private static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
            public string LastName
            {
                get
                {                    
                    return GetProperty(LastNameProperty);
                }
            }

            /// <summary>
            /// A child list that Fetch loads through a separate GetInfoList call keyed by
            /// TransactionID, so building one transaction starts another fetch for its meters.
            /// </summary>
            internal static PropertyInfo<FuelMeterInfoList> FuelMeterInfoListProperty = RegisterProperty<FuelMeterInfoList>(typeof(FuelTransactionInfo), new PropertyInfo<FuelMeterInfoList>("FuelMeterInfoList", "Meter List"));
            public FuelMeterInfoList FuelMeterInfoList
            {
                get
                {
                    return GetProperty(FuelMeterInfoListProperty);
                }
            }

            #endregion

            #region Factory Methods

            /// <summary>Create a new <see cref="FuelTransactionInfo"/> object.</summary>
            private FuelTransactionInfo()
            {
                /* Require use of factory methods */
            }
            /// <summary>
            /// Lets code in this assembly build an instance straight from a reader that is already
            /// positioned on a row, for example when loading many rows from one result set; the
            /// caller must call Read first, because Fetch reads the columns without advancing.
            /// </summary>
            internal FuelTransactionInfo(NullableDataReader rdr)
            {
                Fetch(rdr);
            }
            /// <summary> Determines whether the user can retrieve a <see cref="FuelTransactionInfo"/> object.</summary>
            /// <returns>A value indicating whether the user can retrieve the object.</returns>
            public static bool CanGetObject()
            {                
                // As written this returns true unconditionally, so the SecurityException branch in
                // GetInfo is not reached unless this method changes.
                return true;
            }
            /// <summary> Returns a <see cref="FuelTransactionInfo"/> object based on the given <see cref="TransactionID"/>.</summary>
            /// <param name="transactionID">The <see cref="TransactionID"/> of the <see cref="FuelTransactionInfo"/> object to be retrieved.</param>
            /// <returns>A <see cref="FuelTransactionInfo"/> object.</returns>
            /// <exception cref="System.Security.SecurityException">The user does not have permission to retrieve the object.</exception>                        
            public static FuelTransactionInfo GetInfo(int transactionID)
            {
                // The permission check comes before any database work, so a refused caller never
                // opens a connection.
                if (!CanGetObject())
                    throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelTransactionInfo"));

                // The data portal matches the int criteria to the DataPortal_Fetch(int) overload
                // below, which fills a new instance and returns it to the caller.
                return DataPortal.Fetch<FuelTransactionInfo>(transactionID);
            }

            #endregion

            #region Data Access

            /// <summary>Loads a <see cref="FuelTransactionInfo"/> object from the database, based on given criteria.</summary>
            /// <param name="criteria">The TransactionID value of the <see cref="FuelTransactionInfo"/> to retrieve.</param>        
            private void DataPortal_Fetch(int criteria)
            {
                // The using blocks dispose the manager, the command and the reader in reverse
                // order, even when the empty-result branch throws.
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    // Calls the stored procedure by name with CommandType.StoredProcedure; the
                    // only input is the transaction ID parameter added next.
                    using (CommandWrapper wrapper = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelTransactionGet"))
                    {
                        /* Add parameters */
                        wrapper.Parameters.Add(mgr.CreateParameter("@p_TransactionID", criteria));

                        /* Execute command */
                        using (NullableDataReader rdr = new NullableDataReader(wrapper.ExecuteReader(true)))
                        {
                            // Only the first row is read; if the procedure returns no row, a
                            // DataPortalException is thrown rather than returning an empty object,
                            // so callers of GetInfo must handle that exception for unknown IDs.
                            if (rdr.Read())
                            {
                                /* Load object from data reader */
                                Fetch(rdr);
                            }
                            else
                                throw new DataPortalException(ExceptionResources.FuelTransactionInfoGet, this);
                        }
                    }
                }
            }

            #endregion

            #region Helper Methods

            /// <summary> Loads a <see cref="FuelTransactionInfo"/> object from the given <see cref="NullableDataReader"/> object.</summary>
            /// <param name="rdr">A NullableDataReader object that provides data for the new <see cref="FuelTransactionInfo"/> object.</param>
            private void Fetch(NullableDataReader rdr)
            {
                // Columns are read by name, so their order in the result set does not matter, but
                // every column named here must be present. TransactionID is loaded first because
                // the meter list at the end of this method depends on it.
                LoadProperty(TransactionIDProperty, rdr.GetInt32("TransactionID"));
                LoadProperty(TransactionNumberProperty, rdr.GetNullableInt32("TransactionNumber"));
                LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
                LoadProperty(FuelIDProperty, rdr.GetInt32("FuelID"));
                LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
                LoadProperty(DisbursementIDProperty, rdr.GetNullableInt32("DisbursementID"));
                LoadProperty(DisbursementDetailProperty, rdr.GetNullableString("DisbursementDetail"));
                LoadProperty(QtyProperty, rdr.GetDecimal("Qty"));
                LoadProperty(CalculatedUnitCostProperty, rdr.GetDecimal("CalculatedUnitCost"));
                LoadProperty(TaxProperty, rdr.GetDecimal("Tax"));
                LoadProperty(FuelMarkupIDProperty, rdr.GetNullableInt32("FuelMarkupID"));
                LoadProperty(MarkupProperty, rdr.GetNullableDecimal("Markup"));
                LoadProperty(VendorFuelSitePumpIDProperty, rdr.GetInt32("VendorFuelSitePumpID"));
                LoadProperty(ApplyMarkupProperty, rdr.GetBoolean("ApplyMarkup"));
                LoadProperty(TransactionTypeIDProperty, rdr.GetInt32("TransactionTypeID"));
                LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
                LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
                LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
                LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
                LoadProperty(StatementIDProperty, rdr.GetNullableInt32("StatementID"));
                LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
                LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
                // Read with GetString, not GetNullableString, unlike the description columns that
                // may be absent.
                LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
                LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));                
                LoadProperty(VendorFuelSiteIDProperty, rdr.GetInt32("VendorFuelSiteID"));
                LoadProperty(VendorFuelPumpIDProperty, rdr.GetInt32("VendorFuelPumpID"));                                
                LoadProperty(FuelDescProperty, rdr.GetString("FuelDesc"));
                LoadProperty(FuelMarkupValueIDProperty, rdr.GetNullableInt32("FuelMarkupValueID"));
                LoadProperty(FuelMarkupValueDescProperty, rdr.GetNullableString("FuelMarkupValueDesc"));
                LoadProperty(FuelMarkupTypeIDProperty, rdr.GetNullableInt32("FuelMarkupTypeID"));
                LoadProperty(FuelMarkupTypeDescProperty, rdr.GetNullableString("FuelMarkupTypeDesc"));
                LoadProperty(VendorCodeProperty, rdr.GetString("VendorCode"));
                LoadProperty(VendorNameProperty, rdr.GetString("VendorName"));
                // DisbursementDesc must be loaded before the check below, which reads it back with
                // ReadProperty.
                LoadProperty(DisbursementDescProperty, rdr.GetNullableString("DisbursementDesc"));
                
                // The employee name fields and the employee flag are read only for rows that carry
                // a disbursement description; for other rows they keep their defaults and their
                // columns are not read at all.
                if (!string.IsNullOrEmpty(ReadProperty(DisbursementDescProperty)))
                {
                    LoadProperty(FirstNameProperty, rdr.GetNullableString("FirstName"));
                    LoadProperty(LastNameProperty, rdr.GetNullableString("LastName"));
                    LoadProperty(DisbursementDetailEmployeeProperty, rdr.GetBoolean("DisbursementDetails"));
                }
                
                // Cost uses the raw loaded values through ReadProperty, so Qty and
                // CalculatedUnitCost must already be loaded. Example: Qty 10.5 times unit cost
                // 3.1234 is 32.7957, which rounds to 32.796. Math.Round on decimal rounds exact
                // midpoints to even by default, so 1.2345 becomes 1.234.
                LoadProperty<decimal>(CostProperty, Math.Round(ReadProperty(QtyProperty) * ReadProperty(CalculatedUnitCostProperty), 3));

                // Markup is applied only when all five conditions in this nest hold: ApplyMarkup
                // is true, FuelMarkupID has a value, the markup type description is non-empty, the
                // markup value description is non-empty, and Markup has a value. Each else branch
                // copies Cost, already at three decimals, into CostWithMarkup.
                if (ReadProperty(ApplyMarkupProperty))
                {
                    if (ReadProperty(FuelMarkupIDProperty).HasValue)
                    {
                        if (!string.IsNullOrEmpty(ReadProperty(FuelMarkupTypeDescProperty)))
                        {
                            if (!string.IsNullOrEmpty(ReadProperty(FuelMarkupValueDescProperty)))
                            {
                                if (ReadProperty(MarkupProperty).HasValue)
                                {
                                    // The comparison trims and lower-cases both sides, so
                                    // differences in case or surrounding spaces between the stored
                                    // description and the resource string still match.
                                    if (ReadProperty(FuelMarkupValueDescProperty).ToLower().Trim().Equals(StringResources.FuelMarkupValueDescPercentage.ToLower().Trim()))
                                    {
                                        // Percentage markup scales Cost. Example: Cost 32.796 with
                                        // Markup 0.05 gives 32.796 + 1.6398 = 34.4358, which
                                        // rounds to 34.436.
                                        LoadProperty(CostWithMarkupProperty, Math.Round(ReadProperty(CostProperty) + (ReadProperty(CostProperty) * Convert.ToDecimal(ReadProperty(MarkupProperty))), 3));
                                    }
                                    else if (ReadProperty(FuelMarkupValueDescProperty).ToLower().Trim().Equals(StringResources.FuelMarkupValueDescCostperGallon.ToLower().Trim()))
                                    {
                                        // Per-gallon markup adds a fixed amount for each unit of
                                        // Qty. Example: Qty 10.5 with Markup 0.10 adds 1.05 to
                                        // Cost 32.796, giving 33.846.
                                        LoadProperty(CostWithMarkupProperty, Math.Round(ReadProperty(CostProperty) + (ReadProperty(QtyProperty) * Convert.ToDecimal(ReadProperty(MarkupProperty))), 3));
                                    }
                                }
                                else
                                    LoadProperty<decimal>(CostWithMarkupProperty, Math.Round(ReadProperty(CostProperty), 3));    
                            }
                            else
                                LoadProperty<decimal>(CostWithMarkupProperty, Math.Round(ReadProperty(CostProperty), 3));    
                        }
                        else
                            LoadProperty<decimal>(CostWithMarkupProperty, Math.Round(ReadProperty(CostProperty), 3));
                        
                    }
                    else
                        LoadProperty<decimal>(CostWithMarkupProperty, Math.Round(ReadProperty(CostProperty), 3));
                }
                else
                    LoadProperty<decimal>(CostWithMarkupProperty, Math.Round(ReadProperty(CostProperty), 3));                                  
                
                // Runs last so that it uses the TransactionID loaded above; this is a separate
                // data call made for each transaction that is fetched.
                LoadProperty(FuelMeterInfoListProperty, FuelMeterInfoList.GetInfoList(ReadProperty(TransactionIDProperty)));                
            }

           
            /// <summary>Check if the same asset and fuel combination already exists for the vendor - to prevent duplicate fuel transactions</summary>
            /// <param name="assetID">Asset ID</param>
            /// <param name="fuelID">Fuel ID</param>
            public static bool FuelTransactionIsExists(int assetID, int fuelID)
            {
                // Checks by asset and fuel only; the transaction date and pump parameters are left
                // out of the procedure call because this constructor leaves them null.
                return DataPortal.Execute(new FuelTransactionIsExistsCommand(assetID, fuelID)).IsExists;
            }
            /// <summary>Check if a given transaction already exists based on given parameters</summary>
            /// <param name="assetID">Asset ID</param>
            /// <param name="transactionDate">Transaction Date</param>
            /// <param name="fuelID">Fuel ID</param>
            /// <param name="vendorFuelSitePumpID">Vendor FuelSite Pump ID</param>            
            public static bool FuelTransactionIsExists(int assetID, DateTime transactionDate, int vendorFuelSitePumpID, int fuelID)
            {
                // The DateTime and int arguments convert implicitly to the command's nullable
                // parameters, so on this path both optional parameters are always sent.
                return DataPortal.Execute(new FuelTransactionIsExistsCommand(assetID, transactionDate, vendorFuelSitePumpID, fuelID)).IsExists;
            }

            /// <summary>
            /// Each command runs its procedure in DataPortal_Execute and exposes the results as
            /// read-only properties. DataPortal.Execute returns the instance that actually ran,
            /// which can be a serialized copy, so callers read results from the returned object and
            /// not from the one they constructed.
            /// </summary>
            [Serializable()]
            private class FuelTransactionIsExistsCommand : CommandBase<FuelTransactionIsExistsCommand>
            {
                private bool _isExists;
                private int _assetID = 0;
                private int _fuelID = 0;
                /// <summary>
                /// Null means the matching procedure parameter is not added at all, rather than
                /// being sent as a database NULL.
                /// </summary>
                private DateTime? _transactionDate = null;
                private int? _vendorFuelSitePumpID = null;


                public bool IsExists { get { return _isExists; } }


                public FuelTransactionIsExistsCommand(int assetID, int fuelID)
                {
                    _assetID = assetID;
                    _fuelID = fuelID;
                }

                public FuelTransactionIsExistsCommand(int assetID, DateTime? transactionDate, int? vendorFuelSitePumpID, int fuelID)
                {
                    _assetID = assetID;
                    _fuelID = fuelID;
                    _transactionDate = transactionDate;
                    _vendorFuelSitePumpID = vendorFuelSitePumpID;
                }


                protected override void DataPortal_Execute()
                {
                    using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                    {
                        using (CommandWrapper wrapper = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelTransactionIsExist"))
                        {
                           
                            wrapper.Parameters.Add(mgr.CreateParameter("@p_AssetID", _assetID));
                            wrapper.Parameters.Add(mgr.CreateParameter("@p_FuelID", _fuelID));
                            
                            // The date goes through Function.ToUtc before it is sent, the reverse
                            // of the ToLocalTime conversion that the date getters apply.
                            if(_transactionDate != null)
                                wrapper.Parameters.Add(mgr.CreateParameter("@p_TransactionDate", FASTER.Application.Common.Function.ToUtc(_transactionDate)));
                            
                            if (_vendorFuelSitePumpID != null)
                                wrapper.Parameters.Add(mgr.CreateParameter("@p_VendorFuelSitePumpID", _vendorFuelSitePumpID));

                            // ExecuteScalar gives the first column of the first row, or null when
                            // the procedure returns no rows.
                            object scalar = wrapper.ExecuteScalar();

                            // Any non-null scalar counts as a match; only an empty result makes
                            // IsExists false.
                            _isExists = !object.Equals(scalar, null);
                        }
                    }
                }
            }


            /// <summary>Get a count of any invalid external employee ids used for fueling.</summary>
            /// <param name="vendorID">Vendor ID</param>                
            public static void GetInvalidEmployeeTransactions(int vendorID, ref int totalPersons, ref int personsWithoutEmployeeNumberCount, ref int fuelTransInvalidEmployeeCount)
            {
                // The returned command holds the counts; the values passed in through the ref
                // parameters are never read, only overwritten.
                GetInvalidEmployeeTransactionsCommand cmd = DataPortal.Execute(new GetInvalidEmployeeTransactionsCommand(vendorID));

                totalPersons = cmd.TotalPersons;
                personsWithoutEmployeeNumberCount = cmd.PersonsWithoutEmployeeNumberCount;
                fuelTransInvalidEmployeeCount = cmd.FuelTransInvalidEmployeeCount;                
            }

            [Serializable()]
            private class GetInvalidEmployeeTransactionsCommand : CommandBase<GetInvalidEmployeeTransactionsCommand>
            {
                /// <summary>
                /// readonly, since it is set once in the constructor and only sent as the
                /// procedure's input.
                /// </summary>
                private readonly int _vendorID;

                private int _totalPersons;
                public int TotalPersons
                {
                    get { return _totalPersons; }
                }

                private int _personsWithoutEmployeeNumberCount;
                public int PersonsWithoutEmployeeNumberCount
                {
                    get { return _personsWithoutEmployeeNumberCount; }
                }

                private int _fuelTransInvalidEmployeeCount;
                public int FuelTransInvalidEmployeeCount
                {
                    get { return _fuelTransInvalidEmployeeCount; }
                }
               
                public GetInvalidEmployeeTransactionsCommand(int vendorID)
                {
                    // The counts start at zero and are replaced when DataPortal_Execute reads the
                    // output parameters.
                    _totalPersons = 0;
                    _personsWithoutEmployeeNumberCount = 0;
                    _fuelTransInvalidEmployeeCount = 0;
                    _vendorID = vendorID;
                }


                protected override void DataPortal_Execute()
                {
                    using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                    {
                        using (CommandWrapper wrapper = mgr.CreateCommand(CommandType.StoredProcedure, "faster.FuelTransactionInvalidEmployeeCountGet"))
                        {
                            wrapper.Parameters.Add(mgr.CreateParameter("@p_VendorID", _vendorID));
                            // The three counts come back as output parameters, so the procedure
                            // returns no result set that would need reading.
                            wrapper.Parameters.Add(mgr.CreateOutParameter("@p_TotalPersonsCount", DbType.Int32));                                                        
                            wrapper.Parameters.Add(mgr.CreateOutParameter("@p_PersonsWithoutEmployeeCount", DbType.Int32));                                                        
                            wrapper.Parameters.Add(mgr.CreateOutParameter("@p_FuelTransInvalidEmployeeCount", DbType.Int32));                                    
                            
                            // The output parameter values can only be read after the command has
                            // run, so this call must come before the assignments below.
                            wrapper.ExecuteNonQuery(true);

                            // The casts require the procedure to set each output to an integer; a
                            // DBNull value here would throw InvalidCastException.
                            _totalPersons = (int)wrapper.Parameters["@p_TotalPersonsCount"].Value;
                            _personsWithoutEmployeeNumberCount = (int)wrapper.Parameters["@p_PersonsWithoutEmployeeCount"].Value;
                            _fuelTransInvalidEmployeeCount = (int)wrapper.Parameters["@p_FuelTransInvalidEmployeeCount"].Value;                            
                        }
                    }
                }
            }
            

            /// <summary>Check if the duplicate meter configuration is valid.</summary>            
            /// <param name="vendorID">Vendor ID</param>
            /// <param name="assetID">Asset ID</param>
            /// <param name="meterType1">meter type 1</param>
            /// <param name="meterType2">meter type 2</param>
            /// <param name="meterType3">meter type 3</param>            
            public static bool DuplicateMeterIsValid(int vendorID, int assetID, string meterType1, string meterType2, string meterType3, ref int meterType1Status, ref int meterType2Status, ref int meterType3Status)
            {
                // The three meter descriptions are passed through to the procedure unchanged; the
                // status values are returned by ref, and the overall validity is the return value.
                DuplicateMeterIsValidCommand cmd = DataPortal.Execute(new DuplicateMeterIsValidCommand(vendorID, assetID, meterType1, meterType2, meterType3));
                
                meterType1Status = cmd.MeterType1Status;
                meterType2Status = cmd.MeterType2Status;
                meterType3Status = cmd.MeterType3Status;
                
                // The result comes from the procedure's @p_IsValid output, which replaces the true
                // value set in the command's constructor.
                return cmd.IsAssetMeterValid;
            }

            [Serializable()]
            private class DuplicateMeterIsValidCommand : CommandBase<DuplicateMeterIsValidCommand>
            {
                private readonly int _vendorID;
                private readonly int _assetID;

                private bool _isAssetMeterValid;
                public bool IsAssetMeterValid
                {
                    get { return _isAssetMeterValid; }
                }

                private int _meterType1Status;
                public int MeterType1Status
                {
                    get { return _meterType1Status; }
                }

                private int _meterType2Status;
                public int MeterType2Status
                {
                    get { return _meterType2Status; }
                }

                private int _meterType3Status;
                public int MeterType3Status
                {
                    get { return _meterType3Status; }
                }

                /// <summary>
                /// Initialized to string.Empty but then assigned from the constructor arguments, so
                /// null arguments are stored and sent as null.
                /// </summary>
                private readonly string _meterDesc1 = string.Empty;
                private readonly string _meterDesc2 = string.Empty;
                private readonly string _meterDesc3 = string.Empty;

                public DuplicateMeterIsValidCommand(int vendorID, int assetID, string meterType1, string meterType2, string meterType3)
                {
                    // Starts as true, but the stored procedure always overwrites it after a
                    // successful run.
                    _isAssetMeterValid = true;
                    _vendorID = vendorID;
                    _assetID = assetID;
                    _meterDesc1 = meterType1;
                    _meterDesc2 = meterType2;
                    _meterDesc3 = meterType3;
                }

                protected override void DataPortal_Execute()
                {
                    using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                    {
                        // The procedure receives the vendor, the asset and up to three meter
                        // descriptions, and returns all of its results through the output
                        // parameters declared below.
                        using (CommandWrapper wrapper = mgr.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportCofigurationMeterValidationGet"))
                        {
                            wrapper.Parameters.Add(mgr.CreateParameter("@p_VendorID", _vendorID));
                            wrapper.Parameters.Add(mgr.CreateParameter("@p_AssetID", _assetID));
                            wrapper.Parameters.Add(mgr.CreateParameter("@p_MeterDesc1", _meterDesc1));
                            wrapper.Parameters.Add(mgr.CreateParameter("@p_MeterDesc2", _meterDesc2));
                            wrapper.Parameters.Add(mgr.CreateParameter("@p_MeterDesc3", _meterDesc3));
                            // One Boolean output for overall validity and one Int32 status for
                            // each meter description, in the same order as the descriptions were
                            // passed.
                            wrapper.Parameters.Add(mgr.CreateOutParameter("@p_IsValid", DbType.Boolean));
                            wrapper.Parameters.Add(mgr.CreateOutParameter("@p_MeterType1Status", DbType.Int32));
                            wrapper.Parameters.Add(mgr.CreateOutParameter("@p_MeterType2Status", DbType.Int32));
                            wrapper.Parameters.Add(mgr.CreateOutParameter("@p_MeterType3Status", DbType.Int32));

                            wrapper.ExecuteNonQuery(true);

                            // As in the employee count command, these casts require the procedure
                            // to set every output; a DBNull value in any of them would throw
                            // InvalidCastException.
                            _isAssetMeterValid = (bool)wrapper.Parameters["@p_IsValid"].Value;
                            _meterType1Status = (int)wrapper.Parameters["@p_MeterType1Status"].Value;
                            _meterType2Status = (int)wrapper.Parameters["@p_MeterType2Status"].Value;
                            _meterType3Status = (int)wrapper.Parameters["@p_MeterType3Status"].Value;
                        }
                    }
                }
            }

            #endregion
        }
    }
}
