/*
 * Loads one transaction error log row from the WebService.TransactionErrorLogGet stored procedure
 * into a read-only CSLA object. GetInfo hands the ID to the CSLA data portal, which calls the
 * matching DataPortal_Fetch(Int32). That method opens a connection, runs the procedure and passes
 * the first row to Fetch. TransactionErrorLogInfoList builds its items through the internal reader
 * constructor, which uses the same Fetch, so both paths depend on the same column names. Values
 * are set once with LoadProperty and are exposed only through getters.
 */
using System;
using System.Security;
using System.Security.Principal;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Services
{
    [Serializable()]
    public class TransactionErrorLogInfo : ReadOnlyBase<TransactionErrorLogInfo>
    {
        #region Attribute(s)
        /// <summary>
        /// Registered property metadata. Only Fetch writes each PropertyInfo, through LoadProperty,
        /// and the getters below read it, so the object has no setters.
        /// </summary>
        private static readonly PropertyInfo<int> TransactionErrorLogIDProperty = RegisterProperty<int>(c => c.TransactionErrorLogID);
        private static readonly PropertyInfo<int> WebServiceIDProperty = RegisterProperty<int>(c => c.WebServiceID);
        private static readonly PropertyInfo<string> WebServiceDescProperty = RegisterProperty<string>(c => c.WebServiceDesc);
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        private static readonly PropertyInfo<int> ErrorCodeProperty = RegisterProperty<int>(c => c.ErrorCode);
        private static readonly PropertyInfo<string> ErrorMessageProperty = RegisterProperty<string>(c => c.ErrorMessage);
        private static readonly PropertyInfo<int> CreatedByUserIDProperty = RegisterProperty<int>(c => c.CreatedByUserID);
        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);
        #endregion

        #region Property(s)
        public int TransactionErrorLogID
        {
            get { return GetProperty(TransactionErrorLogIDProperty); }
        }
        public int WebServiceID
        {
            get { return GetProperty(WebServiceIDProperty); }
        }
        public string WebServiceDesc
        {
            get { return GetProperty(WebServiceDescProperty); }
        }
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }
        public int ErrorCode
        {
            get { return GetProperty(ErrorCodeProperty); }
        }
        public string ErrorMessage
        {
            get { return GetProperty(ErrorMessageProperty); }
        }
        public int CreatedByUserID
        {
            get { return GetProperty(CreatedByUserIDProperty); }
        }
        public DateTime TransactionDate
        {
            // Each read passes the stored value through Function.ToLocalTime, so callers see a
            // converted time while the field keeps the value as loaded from the TransactionDate
            // column.
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
        }
        #endregion

        #region Constructor
        private TransactionErrorLogInfo()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// The list fetch uses this to build one item from the reader's current row, so the caller
        /// must already have advanced the reader with Read.
        /// </summary>
        internal TransactionErrorLogInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Factory Methods
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so GetInfo always goes on to the data portal.
            return true;
        }
        public static TransactionErrorLogInfo GetInfo(int transactionErrorLogID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "transactionErrorLogID"));

            // The data portal matches the int argument to the DataPortal_Fetch(Int32) overload
            // below.
            return DataPortal.Fetch<TransactionErrorLogInfo>(transactionErrorLogID);
        }
        #endregion

        #region Data Access Methods
        #region GetInfo
        private void DataPortal_Fetch(Int32 criteria)
        {
            // rows is sent as the starting value of the @p_NumberOfRecord input/output parameter;
            // this method never reads the value that comes back.
            int rows = 0;
            using (var cmg = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper command = cmg.CreateCommand(CommandType.StoredProcedure, "WebService.TransactionErrorLogGet"))
            {
                command.Parameters.Add(cmg.CreateParameter("@p_TransactionErrorLogID", criteria));
                command.Parameters.Add(cmg.CreateParameter("@p_NumberOfRecord", DbType.Int32, ParameterDirection.InputOutput, 4, rows));

                using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                {
                    // Only the first row is loaded. If no row comes back, a DataPortalException is
                    // thrown with the TransactionErrorLogInfoGet resource text.
                    if (reader.Read())
                        Fetch(reader);
                    else
                        throw new DataPortalException(FASTER.Application.Common.ExceptionResources.TransactionErrorLogInfoGet, this);
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(TransactionErrorLogIDProperty, dr.GetInt32("TransactionErrorLogID"));
            LoadProperty(WebServiceIDProperty, dr.GetInt32("WebServiceID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(ErrorCodeProperty, dr.GetInt32("ErrorCode"));
            LoadProperty(CreatedByUserIDProperty, dr.GetInt32("CreatedByUserID"));
            LoadProperty(TransactionDateProperty, dr.GetDateTime("TransactionDate"));
            LoadProperty(WebServiceDescProperty, dr.GetString("WebServiceDesc"));
            LoadProperty(VendorNameProperty, dr.GetString("VendorName"));
            // ErrorMessage is read with GetNullableString while WebServiceDesc and VendorName use
            // GetString, so it is the one text column this loader treats as optional.
            LoadProperty(ErrorMessageProperty, dr.GetNullableString("ErrorMessage"));
        }
        #endregion
        #endregion
    }
}
