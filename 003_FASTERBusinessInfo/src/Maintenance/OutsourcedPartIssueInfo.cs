/*
 * Holds one read-only outsourced part issue record: its issue and invoice IDs, an optional line
 * item, the vendor part number and the invoice number. GetInfo sends the part issue ID through the
 * data portal to DataPortal_Fetch, which runs Maint.OutsourcedPartIssueGet and copies the first
 * row in through Fetch. The internal reader constructor reuses Fetch for a row a caller already
 * has open. The properties have no setters and their PropertyInfo fields are private, so values
 * are written only by LoadProperty inside Fetch.
 */
using System;
using Csla;
using System.Security;
using System.Data.SqlClient;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable()]
    public class OutsourcedPartIssueInfo : ReadOnlyBase<OutsourcedPartIssueInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> PartIssueIDProperty = RegisterProperty<int>(c => c.PartIssueID);
        public int PartIssueID
        {
            get { return GetProperty(PartIssueIDProperty); }
        }
        

        private static readonly PropertyInfo<int> InvoiceIDProperty = RegisterProperty<int>(c => c.InvoiceID);
        public int InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
        }

        /// <summary>
        /// Nullable because Fetch reads LineItem with GetNullableInt32.
        /// </summary>
        private static readonly PropertyInfo<int?> LineItemProperty = RegisterProperty<int?>(c => c.LineItem);
        public int? LineItem
        {
            get { return GetProperty(LineItemProperty); }
        }

        private static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(c => c.VendorPartNumber);
        public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
        }

        private static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(c => c.InvoiceNumber);
        public string InvoiceNumber
        {
            get { return GetProperty(InvoiceNumberProperty); }
        }
        #endregion

        #region Constructor

        private OutsourcedPartIssueInfo() { } // Prevent direct creation

        #endregion

        #region Factory Methods

        internal OutsourcedPartIssueInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Reports PartIssueID to the CSLA base as this object's identity value, reading it with
        /// ReadProperty rather than through the public getter.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(PartIssueIDProperty);
        }
        
        public static bool CanGetObject()
        {
            return true;
        }


        public static OutsourcedPartIssueInfo GetInfo(int partIssueID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkInProgressInfo"));

            return DataPortal.Fetch<OutsourcedPartIssueInfo>(partIssueID);
        }
        /// <summary>
        /// Unlike OtherCostInfo, nothing is thrown when the procedure returns no row. The object
        /// comes back with PartIssueID and InvoiceID at 0 and the other properties at their
        /// defaults, and only the first row is used when there are several.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {

            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = conn.CreateCommand(CommandType.StoredProcedure, "Maint.OutsourcedPartIssueGet"))
                {
                    cmd.Parameters.Add(conn.CreateParameter("@p_PartIssueID", criteria));

                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                    }
                }
            }

        }
        #endregion

        #region Fetch

        /// <summary>
        /// LineItem, VendorPartNumber and InvoiceNumber are read with nullable accessors; the two
        /// IDs are not.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            this.LoadProperty(PartIssueIDProperty, rdr.GetInt32("PartIssueID"));
            this.LoadProperty(InvoiceIDProperty, rdr.GetInt32("InvoiceID"));
            this.LoadProperty(LineItemProperty, rdr.GetNullableInt32("LineItem"));
            this.LoadProperty(VendorPartNumberProperty, rdr.GetNullableString("VendorPartNumber"));
            this.LoadProperty(InvoiceNumberProperty, rdr.GetNullableString("InvoiceNumber"));
        }

        #endregion


    }
}
