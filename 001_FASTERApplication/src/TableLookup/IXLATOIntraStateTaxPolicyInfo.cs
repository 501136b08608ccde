/*
 * Represents one intra-state tax policy row as a read-only CSLA object: an integer ID, the policy
 * text, and a display string joining the two. GetInfo loads one row by ID through the data portal,
 * which calls DataPortal_Fetch to run the stored procedure and pass the row to Fetch. The list
 * class builds items from its own reader through the internal constructor. Both routes fill
 * properties the same way.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using Csla.Validation;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOIntraStateTaxPolicyInfo : ReadOnlyBase<IXLATOIntraStateTaxPolicyInfo>
    {
        #region Business Properties/Methods

        /// <summary>
        /// Registered statically for CSLA's field manager; the getter reads through GetProperty,
        /// which applies read authorization.
        /// </summary>
        private static PropertyInfo<int> IntraStateTaxPolicyIDProperty = RegisterProperty<int>(typeof(IXLATOIntraStateTaxPolicyInfo), new PropertyInfo<int>("IntraStateTaxPolicyID", "Intra State Tax Policy ID"));
        public int IntraStateTaxPolicyID
        {
            get { return GetProperty(IntraStateTaxPolicyIDProperty); }
        }

        /// <summary>
        /// Holds the policy text from the IntraStateTaxPolicy column.
        /// </summary>
        private static PropertyInfo<string> IntraStateTaxPolicyProperty = RegisterProperty<string>(typeof(IXLATOIntraStateTaxPolicyInfo), new PropertyInfo<string>("IntraStateTaxPolicy", "Intra State Tax Policy"));
        public string IntraStateTaxPolicy
        {
            get { return GetProperty(IntraStateTaxPolicyProperty); }
        }

        /// <summary>
        /// Not a column; Fetch builds it from the ID and policy text.
        /// </summary>
        private static PropertyInfo<string> IntraStateTaxPolicyExProperty = RegisterProperty<string>(typeof(IXLATOIntraStateTaxPolicyInfo), new PropertyInfo<string>("IntraStateTaxPolicyEx", "Intra State Tax Policy Extended"));
        public string IntraStateTaxPolicyEx
        {
            get { return GetProperty(IntraStateTaxPolicyExProperty); }
        }



        /// <summary>
        /// Returns the ID as the identity value CSLA uses for this object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(IntraStateTaxPolicyIDProperty);
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Private so construction goes through the factory, the list, or the data portal.
        /// </summary>
        private IXLATOIntraStateTaxPolicyInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Builds a IXLATOIntraStateTaxPolicyInfo object from a DataReader.
        /// </summary>
        internal IXLATOIntraStateTaxPolicyInfo(NullableDataReader dr)
        {
            // Expects dr to be positioned on a row already.
            Fetch(dr);
        }

        public static bool CanGetObject()
        {
            // Always grants access, so GetInfo never throws the SecurityException.
            return (true);
        }

        /// <summary>
        /// Fetches exactly one policy by its ID, or fails.
        /// </summary>
        public static IXLATOIntraStateTaxPolicyInfo GetInfo(int intraStateTaxPolicyID)
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOIntraStateTaxPOlicyInfo"));

            return DataPortal.Fetch<IXLATOIntraStateTaxPolicyInfo>(intraStateTaxPolicyID);
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Receives the int criteria from GetInfo through the data portal.
        /// </summary>
        private void DataPortal_Fetch(int intraStateTaxPolicyID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOIntraStateTaxPolicyGet"))
                {
                    // The ID goes in as the procedure's only parameter; the list calls the same
                    // procedure without it.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntraStateTaxPolicyID", intraStateTaxPolicyID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first returned row is used.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // A missing row becomes a DataPortalException rather than an empty
                            // object.
                            throw new DataPortalException(ExceptionResources.IXLATOIntraStateTaxPolicyInfoGet, this);
                        }

                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            // Loaded before the display string below, which reads this value back.
            LoadProperty(IntraStateTaxPolicyIDProperty, dr.GetInt32("IntraStateTaxPolicyID"));
            LoadProperty(IntraStateTaxPolicyProperty, dr.GetString("IntraStateTaxPolicy"));
            // Combines the already-loaded ID and text. For example, ID 4 with text ABC gives "4
            // [ABC]"; null text formats as empty, giving "4 []".
            LoadProperty(IntraStateTaxPolicyExProperty, String.Format("{0} [{1}]", ReadProperty(IntraStateTaxPolicyIDProperty), ReadProperty(IntraStateTaxPolicyProperty)));


        }

        #endregion
    }
}
