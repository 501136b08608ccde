/*
 * Loads a read-only list of downtime status rows for one document id. GetInfoList checks
 * CanGetObject, then hands the id to the CSLA data portal, which calls DataPortal_Fetch(int). That
 * method runs a stored procedure with the id as its only parameter and turns each reader row into
 * a DowntimeStatusInfo through its internal constructor. While rows are added the list is writable
 * and change events are off; both are restored once the reader is done.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using FASTER.Application.Common;
using Csla;
namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Read-only item built only from a data reader row; the private parameterless constructor is
    /// there for CSLA.
    /// </summary>
    [Serializable()]
    public class DowntimeStatusInfo : ReadOnlyBase<DowntimeStatusInfo>
    {
        #region Attribute Declaration
        /// <summary>
        /// Values live in registered CSLA properties; each getter reads through GetProperty and
        /// none has a setter, so values come in only through LoadProperty in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        /// <summary>
        /// Gets the DocumentID.
        /// </summary>
        /// <value>The DocumentID.</value>
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }
        private static readonly PropertyInfo<int> WorkOrderStatusIDProperty = RegisterProperty<int>(c => c.WorkOrderStatusID);
        /// <summary>
        /// Gets the WorkOrderStatusID.
        /// </summary>
        /// <value>The WorkOrderStatusID.</value>
        public int WorkOrderStatusID
        {
            get { return GetProperty(WorkOrderStatusIDProperty); }
        }
        private static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        /// <summary>
        /// Gets the Status.
        /// </summary>
        /// <value>The Status.</value>
        public string Status
        {
            get { return GetProperty(StatusProperty); }
        }
        #endregion
        #region Authorization Rules
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion
        #region Constructors
        /// <summary>
        /// This is the default constructor used by CSLA.Net.
        /// </summary>
        private DowntimeStatusInfo()
        { }
        /// <summary>
        /// Initializes a new instance of the DowntimeStatusInfo class.
        /// </summary>
        /// <param name="rdr">Data</param>
        internal DowntimeStatusInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion
        #region Data Access
        /// <summary>
        /// Load a DowntimeStatusInfo object from the database.
        /// </summary>
        /// <param name="rdr">Data</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Columns are read by name from the current reader row, so the procedure's result set
            // must supply WorkOrderStatusID and Status.
            LoadProperty(WorkOrderStatusIDProperty, (rdr.GetInt32("WorkOrderStatusID")));
            LoadProperty(StatusProperty, (rdr.GetString("Status")));
        }
        #endregion
    }
    /// <summary>
    /// Holds DowntimeStatusInfo items for one document and is created only through GetInfoList,
    /// because its constructor is private.
    /// </summary>
    [Serializable()]
    public class DowntimeStatusInfoList :
      ReadOnlyListBase<DowntimeStatusInfoList, DowntimeStatusInfo>
    {
        #region Authorization
        /// <summary>
        /// Returns true unconditionally, so the SecurityException in GetInfoList is never raised by
        /// the code here.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Factory Methods

        private DowntimeStatusInfoList()
        { }
        /// <summary>
        /// Get the list of downtime statuses for a document
        /// </summary>
        public static DowntimeStatusInfoList GetInfoList(int documentID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed,
                    "DowntimeStatusInfoList"));

            // An int criteria makes the data portal pick DataPortal_Fetch(int), which receives
            // documentID as its argument.
            return DataPortal.Fetch<DowntimeStatusInfoList>(documentID);

        }
        /// <summary>
        /// Loads a DowntimeStatusInfoList collection.
        /// </summary>
        /// <param name="criteria">DocumentID</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Events are switched off and the read-only lock is lifted so Add can run for each row
            // without notifying bound listeners; the last two lines put both back.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connectionManager =
                    ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connectionManager.CreateCommand(
                    CommandType.StoredProcedure, "Maint.DowntimeStatusGet"))
                {
                    // The document id is the procedure's only input; an id with no matching rows
                    // gives an empty list.
                    command.Parameters.Add(connectionManager
                        .CreateParameter("@p_DocumentID", criteria));
                    using (NullableDataReader data = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (data.Read())
                            this.Add(new DowntimeStatusInfo(data));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
