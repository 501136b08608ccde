using System;
using System.Security;
using System.Text;
using Csla;
using System.Data;
using System.Data.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Xml.Serialization;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Business object class of TLWorkOrderStatusInfo
    /// </summary>
    /// <remarks>
    /// 1) Latest version of CSLA preffered
    /// 2) Coding Standard Version 1.5
    /// 3) Class name and file name must be the same.
    /// 4) Read-Only Root Object.
    /// </remarks>
    [Serializable]
    public class TLWorkOrderStatusInfo : ReadOnlyBase<TLWorkOrderStatusInfo>
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>
        /// No other constructor should be created to prevent CSLA / ClickOnce issues / initialization problems.
        /// </remarks>
        private TLWorkOrderStatusInfo()
        { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dr">A NullableDataReader open for reading.</param>
        /// <remarks>
        /// No other constructor should be created to prevent CSLA / ClickOnce issues / initialization problems.
        /// </remarks>
        internal TLWorkOrderStatusInfo(NullableDataReader dr)
        {
            // Read-only object filled directly from a reader row, for use by lists that already
            // hold an open reader.
            Fetch(dr);
        }

        #endregion Constructors    

        #region Property Declarations

        /// <summary>
        /// Work Order Status ID of the current object.
        /// </summary>
        private static readonly PropertyInfo<Int32> WorkOrderStatusIDProperty = RegisterProperty<Int32>(c => c.WorkOrderStatusID);
        public Int32 WorkOrderStatusID
        {
            get { return GetProperty(WorkOrderStatusIDProperty); }
        }
        /// <summary>
        /// Status of the current object.
        /// </summary>
        public static readonly PropertyInfo<String> StatusProperty = RegisterProperty<String>(c => c.Status);
        public String Status
        {
            get { return GetProperty(StatusProperty); }
        }
        /// <summary>
        /// Status Description of the current object.
        /// </summary>
        public static readonly PropertyInfo<String> StatusDescProperty = RegisterProperty<String>(c => c.StatusDesc);
        public String StatusDesc
        {
            get { return GetProperty(StatusDescProperty); }
        }
        /// <summary>
        /// Is Obsolete
        /// </summary>
        public static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<Boolean>(c => c.IsObsolete);
        public Boolean IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }
        /// <summary>
        /// Is Downtime
        /// </summary>
        public static readonly PropertyInfo<Boolean> IsDowntimeProperty = RegisterProperty<Boolean>(c => c.IsDowntime);
        public Boolean IsDowntime
        {
            get { return GetProperty(IsDowntimeProperty); }
        }
        /// <summary>
        /// Is Email Status
        /// </summary>
        public static readonly PropertyInfo<Boolean> IsEmailStatusProperty = RegisterProperty<Boolean>(c => c.IsEmailStatus);
        public Boolean IsEmailStatus
        {
            get { return GetProperty(IsEmailStatusProperty); }
        }
        /// <summary>
        /// Is DateOut Status
        /// </summary>
        public static readonly PropertyInfo<Boolean> IsClearDateOutProperty = RegisterProperty<Boolean>(c => c.IsClearDateOut);
        public Boolean IsClearDateOut
        {
            get { return GetProperty(IsClearDateOutProperty); }
        }

        /// <summary>
        /// Computed at load time, not stored in the database; it holds the description followed by
        /// the code in brackets.
        /// </summary>
        public static readonly PropertyInfo<String> StatusDescExProperty = RegisterProperty<String>(c => c.StatusDescEx);
        public String StatusDescEx
        {
            get { return GetProperty(StatusDescExProperty); }
        }
        #endregion Property Declarations

        #region Factory Methods
        /// <summary>
        /// Checks if the current object instance can be obtained.     
        /// </summary>
        /// <returns>True if yes else False.</returns>
        public static Boolean CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Factory method. Loads a <see cref="TLWorkOrderStatusInfo"/> object based on given parameters.
        /// </summary>
        /// <param name="status">The Status.</param>
        /// <returns>A reference to the fetched <see cref="TLWorkOrderStatusInfo"/> object.</returns>
        public static TLWorkOrderStatusInfo GetInfo(string status)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,"TLWorkOrderStatusInfo"));
            return DataPortal.Fetch<TLWorkOrderStatusInfo>(status);
        }
        #endregion Factory Methods

        #region Data Access

        /// <summary>
        /// Factory method. Loads a <see cref="TLWorkOrderStatusInfo"/> with the provided criteria.
        /// </summary>
        /// <param name="criteria">The Status criteria.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLWorkOrderStatusGet"))
                {
                    // Looked up by Status code; a code with no row throws rather than returning an
                    // empty object.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Status", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLWorkOrderStatusInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the properties of a <see cref="TLWorkOrderStatusInfo"/>.
        /// </summary>
        /// <param name="rdr">A NullableDataReader.</param>  
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(WorkOrderStatusIDProperty, rdr.GetInt32("WorkOrderStatusID"));
            LoadProperty(StatusProperty, rdr.GetString("Status"));
            LoadProperty(StatusDescProperty, rdr.GetString("StatusDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsDowntimeProperty, rdr.GetBoolean("IsDowntime"));
            LoadProperty(IsEmailStatusProperty, rdr.GetBoolean("IsEmailStatus"));
            LoadProperty(IsClearDateOutProperty, rdr.GetBoolean("IsClearDateOut"));

            // Built after the description and code are loaded, since it reads them back; for
            // example "Open" with code "O" gives "Open [O]".
            LoadProperty(StatusDescExProperty, string.Format("{0} [{1}]",StatusDesc,Status));
        }
        #endregion Data Access
        /// <summary>
        /// Identity is the Status code, matching the editable object.
        /// </summary>
        protected override object GetIdValue()
        {
            return Status;
        }
    }
}
