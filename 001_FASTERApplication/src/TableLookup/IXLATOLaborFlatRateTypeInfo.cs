/*
 * Represents one labor flat rate type row as a read-only CSLA object with an integer ID and a rate
 * type string. GetInfo fetches a single row by ID through the data portal, and DataPortal_Fetch
 * runs the stored procedure and hands the row to Fetch. The list class builds items from its own
 * reader through the internal constructor. Both paths fill the two properties the same way.
 */
using System;
using System.Text;
using Csla;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;
using Csla.Validation;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla.Serialization;


namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOLaborFlatRateTypeInfo: ReadOnlyBase<IXLATOLaborFlatRateTypeInfo>
    {
        #region Business Properties/Methods

        /// <summary>
        /// The lambda overload takes the property name from LaborFlatRateTypeID itself, so a rename
        /// keeps the registration in step.
        /// </summary>
        private static PropertyInfo<int> LaborFlatRateTypeIDProperty = RegisterProperty<int>(c => c.LaborFlatRateTypeID);
        public int LaborFlatRateTypeID
        {
            get { return GetProperty(LaborFlatRateTypeIDProperty); }
        }

        /// <summary>
        /// Registered the same way; Fetch loads it from the RateType column.
        /// </summary>
        private static PropertyInfo<string> RateTypeProperty = RegisterProperty<string>(c => c.RateType);
        public string RateType
        {
            get { return GetProperty(RateTypeProperty); }
        }

        /// <summary>
        /// Returns the ID as the identity value CSLA uses for this object, read without an
        /// authorization check.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(LaborFlatRateTypeIDProperty);
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Private so construction goes through GetInfo, the list, or the data portal.
        /// </summary>
        private IXLATOLaborFlatRateTypeInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Builds a IXLATOLaborFlatRateTypeInfo object from a DataReader.
        /// </summary>
        internal IXLATOLaborFlatRateTypeInfo(NullableDataReader dr)
        {
            // The caller must have already positioned dr on a row.
            Fetch(dr);
        }

        public static bool CanGetObject()
        {           
            // Always true, so GetInfo never throws the SecurityException.
            return true;
        }

        public static IXLATOLaborFlatRateTypeInfo GetInfo(int laborFlatRateTypeID)
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOLaborFlatRateTypeInfo"));

            // The int criteria routes the data portal to DataPortal_Fetch(int).
            return DataPortal.Fetch<IXLATOLaborFlatRateTypeInfo>(laborFlatRateTypeID);
        }
        #endregion

        #region Data Access
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOLaborFlatRateTypeGet"))
                {
                    // The ID is the procedure's only parameter; the list calls the same procedure
                    // without it.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborFlatRateTypeID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Uses only the first returned row.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // A missing ID is reported as a DataPortalException, not as an empty
                            // object.
                            throw new DataPortalException(ExceptionResources.IXLATOLaborFlatRateTypeInfoGet, this);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Sets members from a DataReader
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // LoadProperty sets the values without CSLA authorization checks; the rate type is
            // stored as is, with no display string built from it.
            LoadProperty(LaborFlatRateTypeIDProperty, dr.GetInt32("LaborFlatRateTypeID"));
            LoadProperty(RateTypeProperty, dr.GetString("RateType"));
        }
        #endregion
    }
}
