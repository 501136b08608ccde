/*
 * Represents one invoice type row as a read-only CSLA object, keyed by a string code with a
 * description. GetInfo asks the data portal for one row by that code, and DataPortal_Fetch runs
 * the stored procedure and passes the row to Fetch. The list class builds items from its own
 * reader through the internal constructor.
 */
using System;
using Csla;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Get information about a Invoice type's data
    /// </summary>
    [Serializable()]
    public class IXLATOInvoiceTypeInfo : ReadOnlyBase<IXLATOInvoiceTypeInfo>
    {
        #region Business Properties/Methods

        /// <summary>
        /// A string, not an int, and it also serves as the object's identity.
        /// </summary>
        private static PropertyInfo<string> InvoiceTypeProperty = RegisterProperty<string>(typeof(IXLATOInvoiceTypeInfo), new PropertyInfo<string>("InvoiceType", "Invoice Type"));
        public string InvoiceType
        {
            get { return GetProperty(InvoiceTypeProperty); }
        }

        private static PropertyInfo<string> InvoiceTypeDescProperty = RegisterProperty<string>(typeof(IXLATOInvoiceTypeInfo), new PropertyInfo<string>("InvoiceTypeDesc", "Invoice Type Description"));
        public string InvoiceTypeDesc
        {
            get { return GetProperty(InvoiceTypeDescProperty); }
        }


        /// <summary>
        /// Returns the string code as the identity value CSLA uses for this object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(InvoiceTypeProperty);
        }
        #endregion

        #region Factory Methods
        private IXLATOInvoiceTypeInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// dr must already be on a row; this constructor reads the current row only.
        /// </summary>
        internal IXLATOInvoiceTypeInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        public static bool CanGetObject()
        {
            // Always true, so GetInfo never throws the SecurityException.
            return true;
        }

        public static IXLATOInvoiceTypeInfo GetInfo(string invoiceType)
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOInvoiceTypeInfo"));

            // The string criteria sends the data portal to the DataPortal_Fetch(string) overload.
            return DataPortal.Fetch<IXLATOInvoiceTypeInfo>(invoiceType);
        }
        #endregion

        #region Data Access
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOInvoiceTypeGet"))
                {
                    // The code is passed as the only parameter; the list calls the same procedure
                    // without it.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceType", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Reads a single row; any further rows are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // An unknown code raises a DataPortalException instead of returning an
                            // empty object.
                            throw new DataPortalException(ExceptionResources.IXLATOInvoiceTypeInfoGet, this);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Loads only the two columns; unlike the other lookup info classes here, it builds no
        /// combined display string.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(InvoiceTypeProperty, dr.GetString("InvoiceType"));
            LoadProperty(InvoiceTypeDescProperty, dr.GetString("InvoiceTypeDesc"));



        }

        #endregion
    }
}
