/*
 * Represents one bill-code lookup row as a read-only business object whose values sit in
 * registered properties and are exposed only through getters. Static factories pass either a plain
 * code string or a private Criteria object to the data portal, which calls the matching
 * DataPortal_Fetch overload. Both overloads run the same bill-code stored procedure, look only at
 * the first row returned, and copy its columns into the properties through Fetch. When no row
 * qualifies they throw a DataPortalException rather than return an empty object. The list class
 * reuses Fetch through the internal reader constructor, so both paths fill an item the same way.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data.SqlClient;
using System.Data;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public partial class TLBillCodeInfo : ReadOnlyBase<TLBillCodeInfo>
    {
        /// <summary>
        /// The first string is the property name the framework keys on and the second is the
        /// display name. Values are written only by Fetch, so every getter below returns what the
        /// last loaded row held.
        /// </summary>
        private static readonly PropertyInfo<int> BillCodeIDProperty =
RegisterProperty<int>(typeof(TLBillCodeInfo), new PropertyInfo<int>("BillCodeID", "Bill Code ID"));
        private static readonly PropertyInfo<string> BillCodeProperty =
RegisterProperty<string>(typeof(TLBillCodeInfo), new PropertyInfo<string>("BillCode", "Bill Code"));
        private static readonly PropertyInfo<string> BillCodeDescProperty =
RegisterProperty<string>(typeof(TLBillCodeInfo), new PropertyInfo<string>("BillCodeDesc", "Bill Code Description"));
        private static readonly PropertyInfo<bool> IsBillCreditsProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillCredits", "Is Bill Credits"));
        private static readonly PropertyInfo<bool> IsBillFuelMarkupProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillFuelMarkup", "Is Bill Fuel Markup"));
        private static readonly PropertyInfo<bool> IsBillIndependentPartProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillIndependentPart", "Is Bill Independent Part"));
        private static readonly PropertyInfo<bool> IsBillIndependPartMarkupProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillIndependPartMarkup", "Is Bill Independ Part Markup"));
        private static readonly PropertyInfo<bool> IsBillInsuranceProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillInsurance", "Is Bill Insurance"));
        private static readonly PropertyInfo<bool> IsBillLaborProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillLabor", "Is Bill Labor"));
        private static readonly PropertyInfo<bool> IsBillMileageProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillMileage", "Is Bill Mileage"));
        private static readonly PropertyInfo<bool> IsBillMiscellaneousProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillMiscellaneous", "Is Bill Miscellaneous"));
        private static readonly PropertyInfo<bool> IsBillOperationProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillOperation", "Is Bill Operation"));
        private static readonly PropertyInfo<bool> IsBillPartIssueProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillPartIssue", "Is Bill Part Issue"));
        private static readonly PropertyInfo<bool> IsBillPartMarkupProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillPartMarkup", "Is Bill Part Markup"));
        private static readonly PropertyInfo<bool> IsBillPeriodProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillPeriod", "Is Bill Period"));
        private static readonly PropertyInfo<bool> IsBillReplacementProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillReplacement", "Is Bill Replacement"));
        private static readonly PropertyInfo<bool> IsBillSubletProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsBillSublet", "Is Bill Sublet"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty =
RegisterProperty<bool>(typeof(TLBillCodeInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        public int BillCodeID
        {
            get { return GetProperty(BillCodeIDProperty); }
        }

        public string BillCode
        {
            get { return GetProperty(BillCodeProperty); }
        }

        public string BillCodeDesc
        {
            get { return GetProperty(BillCodeDescProperty); }
        }

        public bool IsBillCredits
        {
            get { return GetProperty(IsBillCreditsProperty); }
        }

        public bool IsBillFuelMarkup
        {
            get { return GetProperty(IsBillFuelMarkupProperty); }
        }

        public bool IsBillIndependentPart
        {
            get { return GetProperty(IsBillIndependentPartProperty); }
        }

        public bool IsBillIndependPartMarkup
        {
            get { return GetProperty(IsBillIndependPartMarkupProperty); }
        }

        public bool IsBillInsurance
        {
            get { return GetProperty(IsBillInsuranceProperty); }
        }

        public bool IsBillLabor
        {
            get { return GetProperty(IsBillLaborProperty); }
        }

        public bool IsBillMileage
        {
            get { return GetProperty(IsBillMileageProperty); }
        }

        public bool IsBillMiscellaneous
        {
            get { return GetProperty(IsBillMiscellaneousProperty); }
        }

        public bool IsBillOperation
        {
            get { return GetProperty(IsBillOperationProperty); }
        }

        public bool IsBillPartIssue
        {
            get { return GetProperty(IsBillPartIssueProperty); }
        }

        public bool IsBillPartMarkup
        {
            get { return GetProperty(IsBillPartMarkupProperty); }
        }

        public bool IsBillPeriod
        {
            get { return GetProperty(IsBillPeriodProperty); }
        }

        public bool IsBillReplacement
        {
            get { return GetProperty(IsBillReplacementProperty); }
        }

        public bool IsBillSublet
        {
            get { return GetProperty(IsBillSubletProperty); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Private so that callers go through the static factories; the data portal still creates
        /// instances through it before calling DataPortal_Fetch.
        /// </summary>
        private TLBillCodeInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// Used by the list loader. The caller must already have advanced the reader to a row with
        /// Read, and this constructor copies that row without moving the reader.
        /// </summary>
        internal TLBillCodeInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Identity is the bill code rather than BillCodeID, so two instances loaded from rows with
        /// the same code count as the same object in framework identity checks.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(BillCodeProperty);
        }

        /// <summary>
        /// Returns true for every caller, so the SecurityException branch in GetInfo is not
        /// reached.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLBillCodeInfo GetInfo(string billCode)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBillCodeInfo"));

            return DataPortal.Fetch<TLBillCodeInfo>(billCode);
        }
        
        /// <summary>
        /// A null isObsolete applies no filter. True or false requires the fetched row's IsObsolete
        /// column to match, or the fetch throws.
        /// </summary>
        public static TLBillCodeInfo GetInfo(string billCode, bool? isObsolete)
        {
            Criteria crit = new Criteria();
            crit.BillCode = billCode;
            crit.IsObsolete = isObsolete;
            return DataPortal.Fetch<TLBillCodeInfo>(crit);
        }

        /// <summary>
        /// Leaves IsObsolete null, so a row matching the description is accepted whatever its
        /// obsolete state.
        /// </summary>
        public static TLBillCodeInfo GetInfoByDesc(string billCodeDesc)
        {
            Criteria crit = new Criteria();
            crit.BillCodeDesc = billCodeDesc;
            return DataPortal.Fetch<TLBillCodeInfo>(crit);
        }

        public static TLBillCodeInfo GetInfoByDesc(string billCodeDesc, bool? isObsolete)
        {
            Criteria crit = new Criteria();
            crit.BillCodeDesc = billCodeDesc;
            crit.IsObsolete = isObsolete;
            return DataPortal.Fetch<TLBillCodeInfo>(crit);
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLBillCodeGet"))
                {                    
                    cmd.Parameters.Add(mgr.CreateParameter("@p_BillCode", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                            // Returning here skips the throw below; the using blocks still dispose
                            // the reader, command and connection manager.
                            return;
                        }
                    }
                }
            }
            // Reached only when Read found no row, so a missing code surfaces as a
            // DataPortalException, not as a null or default result.
            throw new DataPortalException(ExceptionResources.TLBillCodeInfoGet, this);
        }

        /// <summary>
        /// Chosen when a Criteria object is passed. BillCode and BillCodeDesc each become a
        /// parameter only when non-empty; with both empty the procedure runs with no parameters.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLBillCodeGet"))
                {
                    if (!string.IsNullOrEmpty(criteria.BillCode))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_BillCode", criteria.BillCode));
                    }
                    if (!string.IsNullOrEmpty(criteria.BillCodeDesc))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_BillCodeDesc", criteria.BillCodeDesc));
                    }                    
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is examined. Later rows are never read, even if they
                        // would pass the obsolete filter.
                        if (dr.Read())
                        {
                            // Example: IsObsolete null accepts any row. IsObsolete set to false,
                            // with a row whose IsObsolete column is true, skips Fetch and falls
                            // through to the throw.
                            if (!criteria.IsObsolete.HasValue || dr.GetBoolean("IsObsolete").Equals(criteria.IsObsolete.Value))
                            {
                                this.Fetch(dr);
                                return;                                
                            }                            
                        }
                    }
                }
            }
            throw new DataPortalException(ExceptionResources.TLBillCodeInfoGet, this);
        }


        /// <summary>
        /// Copies columns by name from the reader's current row, so the result set must contain
        /// every column listed. The caller must position the reader first.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            this.LoadProperty(BillCodeIDProperty, rdr.GetInt32("BillCodeID"));
            this.LoadProperty(BillCodeProperty, rdr.GetString("BillCode"));
            this.LoadProperty(BillCodeDescProperty, rdr.GetString("BillCodeDesc"));
            this.LoadProperty(IsBillCreditsProperty, rdr.GetBoolean("IsBillCredits"));
            this.LoadProperty(IsBillFuelMarkupProperty, rdr.GetBoolean("IsBillFuelMarkup"));
            this.LoadProperty(IsBillIndependentPartProperty, rdr.GetBoolean("IsBillIndependentPart"));
            this.LoadProperty(IsBillIndependPartMarkupProperty, rdr.GetBoolean("IsBillIndependPartMarkup"));
            this.LoadProperty(IsBillInsuranceProperty, rdr.GetBoolean("IsBillInsurance"));
            this.LoadProperty(IsBillLaborProperty, rdr.GetBoolean("IsBillLabor"));
            this.LoadProperty(IsBillMileageProperty, rdr.GetBoolean("IsBillMileage"));
            this.LoadProperty(IsBillMiscellaneousProperty, rdr.GetBoolean("IsBillMiscellaneous"));
            this.LoadProperty(IsBillOperationProperty, rdr.GetBoolean("IsBillOperation"));
            this.LoadProperty(IsBillPartIssueProperty, rdr.GetBoolean("IsBillPartIssue"));
            this.LoadProperty(IsBillPartMarkupProperty, rdr.GetBoolean("IsBillPartMarkup"));
            this.LoadProperty(IsBillPeriodProperty, rdr.GetBoolean("IsBillPeriod"));
            this.LoadProperty(IsBillReplacementProperty, rdr.GetBoolean("IsBillReplacement"));
            this.LoadProperty(IsBillSubletProperty, rdr.GetBoolean("IsBillSublet"));
            this.LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));

            // Display text that combines code and description. It reads the values just loaded, so
            // it must stay after the two LoadProperty calls for code and description. Example:
            // code LAB with description Labor gives "LAB [Labor]".
            this.LoadProperty(BillCodeDescExProperty, String.Format("{0} [{1}]", this.ReadProperty(BillCodeProperty), this.ReadProperty(BillCodeDescProperty)));
        }
    }
}
