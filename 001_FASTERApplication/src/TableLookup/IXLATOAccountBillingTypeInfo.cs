/*
 * Loads one account billing type, keyed by its BillingType string, into a read-only CSLA object
 * holding the code and its description. GetInfo passes the string to the data portal, which calls
 * DataPortal_Fetch(string) to run faster.IXLATOAccountBillingTypeGet and copy the first row
 * through Fetch. IXLATOAccountBillingTypeInfoList builds its entries through the internal reader
 * constructor, which calls the same Fetch.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOAccountBillingTypeInfo : ReadOnlyBase<IXLATOAccountBillingTypeInfo>
    {
        #region Properities

        /// <summary>
        /// Here RegisterProperty takes the property name from the lambda rather than from an
        /// explicit name and label, so renaming BillingType also renames the registered property.
        /// </summary>
        private static readonly PropertyInfo<string> BillingTypeProperty = RegisterProperty<string>(c => c.BillingType);
        public string BillingType
        {
            get { return GetProperty(BillingTypeProperty); }
        }
        private static readonly PropertyInfo<string> BillingTypeDescProperty = RegisterProperty<string>(c => c.BillingTypeDesc);
        public string BillingTypeDesc
        {
            get { return GetProperty(BillingTypeDescProperty); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The string code itself is the object's identity, so two instances with the same
        /// BillingType share an id value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(BillingTypeProperty);
        }


        #endregion

        #region Constructors

        private IXLATOAccountBillingTypeInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// This fills the object from the reader's current row, so the caller must have called Read
        /// and received true first.
        /// </summary>
        internal IXLATOAccountBillingTypeInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Authorization Rules

        #endregion

        #region Factory Methods
        /// <summary>
        /// Determines whether the current user can get an object.
        /// </summary>
        public static Boolean CanGetObject()
        {
            return true;

        }

        /// <summary>
        /// Gets a AccountBillingType by BillingType 
        /// </summary>
        /// <param Name="BillingType">BillingType</param>
        /// <returns>IXLATOAccountBillingTypeInfo</returns>
        public static IXLATOAccountBillingTypeInfo GetInfo(string billingType)
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountBillingTypeInfo"));

            // A string argument makes the data portal pick DataPortal_Fetch(string) below.
            return DataPortal.Fetch<IXLATOAccountBillingTypeInfo>(billingType);
        }
        #endregion

        #region Server-side Code


        /// <summary>
        /// Load by BillingType.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAccountBillingTypeGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_BillingType", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. An empty result throws a DataPortalException
                        // with the IXLATOAccountBillingTypeInfoGet message.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOAccountBillingTypeInfoGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Load a IXLATOAccountBillingTypeInfo object from the datastore.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // These column names must match the procedure's result set. The list relies on the
            // same mapping through the reader constructor.
            LoadProperty<string>(BillingTypeProperty, dr.GetString("BillingType"));
            LoadProperty<string>(BillingTypeDescProperty, dr.GetString("BillingTypeDesc"));
        }

        #endregion
    }
}
