#region "CSLA GENERATED FILE"

#region "Using statements"

using System;
using System.Linq;
using System.Security;
using System.Data;
using System.Data.SqlTypes;
using Csla;
using Csla.Data;
using Csla.Validation;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using ExceptionResources = FASTER.Application.Common.ExceptionResources;
using StringResources = FASTER.Application.Common.StringResources;
#endregion // Using statements

namespace FASTER.Business.Maintenance
{
    #region "BarcodeWorkOrder Class"

    /// <summary>
    /// The parent of a WorkOrder document. This allows the barcode to be linked to a given WO.
    /// </summary>
    [Serializable()]
    public class BarcodeWorkOrder : BusinessBase<BarcodeWorkOrder>
    {
        #region "Properties"

        public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        private static readonly PropertyInfo<byte[]> BarcodeImageProperty = RegisterProperty<byte[]>(c => c.BarcodeImage);
        public byte[] BarcodeImage
        {
            get { return GetProperty(BarcodeImageProperty); }
            set { SetProperty(BarcodeImageProperty, value); }
        }
        #endregion // "Properties"

        #region "Constructor"

        /// <summary>
        /// Creates an instance of BarcodeWorkOrder.
        /// </summary>
        protected BarcodeWorkOrder()
        {
            /* Use factory methods and do not use direct creation. */
        }

        /// <summary>
        /// Builds an existing child object from the current reader row. It is marked old and as a
        /// child before the fields are loaded.
        /// </summary>
        internal BarcodeWorkOrder(SafeDataReader rdr)
        {
            this.MarkOld();
            this.MarkAsChild();
            Fetch(rdr);
        }
        #endregion // "Constructor"

        #region "Other Methods"
        #endregion

        #region "Factory Methods"

        public static BarcodeWorkOrder New()
        {
            return DataPortal.Create<BarcodeWorkOrder>();
        }

        public static BarcodeWorkOrder Get(int documentID)
        {
            return DataPortal.Fetch<BarcodeWorkOrder>(documentID);
        }
        #endregion // "Factory Methods"

        #region "DataPortal Methods"

        public new BarcodeWorkOrder Save()
        {
            return base.Save();
        }

        /// <summary>
        /// Called by the server-side DataPortal to update a business object.
        /// </summary>
        /// <remarks>
        /// DataPortal_* methods are executed on the server. Use ConnectionManager class within DataPortal_* methods.
        /// </remarks>
        private void Child_Update()
        {
            // A child save runs the same stored procedure as a root update.
            DataPortal_Update();
        }

        /// <summary>
        /// Called by the server-side DataPortal to retrieve object initial property values from the database.
        /// </summary>
        /// <remarks>
        /// DataPortal_* methods are executed on the server. Use ConnectionManager class within DataPortal_* methods.
        /// </remarks>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.BarcodeWorkOrderGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // With no row, the object is returned with default values and no error is
                        // raised.
                        if (rdr.Read())
                            Fetch(rdr);
                    }
                }
            }
        }

        /// <summary>
        /// Update an object(BO) in backend database(BE).
        /// </summary>
        protected override void DataPortal_Update()
        {
            // Update database
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.BarcodeWorkOrderUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
                    // The image is passed as a binary parameter with an explicit type so the byte
                    // array is sent as binary data.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BarcodeImage", DbType.Binary, ReadProperty(BarcodeImageProperty)));
                    // Exactly one row must be affected, otherwise an exception is raised with the
                    // work order update message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), 1, ExceptionResources.WorkOrderUpdate, this);
                }
            }
        }

        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            // A null image column leaves BarcodeImage unset instead of failing on the cast to a
            // byte array.
            if (rdr["BarcodeImage"] != DBNull.Value)
                LoadProperty(BarcodeImageProperty, (byte[])rdr["BarcodeImage"]);
        }

        #endregion
    }
    
    #endregion // "BarcodeWorkOrder Class"
}

#endregion // "CSLA GENERATED FILE"
