using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Permissions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOCustomerAppointmentStatusInfo (read only object).<br />
    /// This is a generated base class of <see cref="IXLATOCustomerAppointmentStatusInfo"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is an item of <see cref="IXLATOCustomerAppointmentStatusInfoList"/> collection.
    /// </remarks>
    [Serializable]
    public class IXLATOCustomerAppointmentStatusInfo : ReadOnlyBase<IXLATOCustomerAppointmentStatusInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="CustomerAppointmentStatus"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> CustomerAppointmentStatusProperty = RegisterProperty<string>(a => a.CustomerAppointmentStatus);
        /// <summary>
        /// Gets the Customer Appointment Status value.
        /// </summary>
        /// <value>The Customer Appointment Status.</value>
        public string CustomerAppointmentStatus
        {
            get { return GetProperty(CustomerAppointmentStatusProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CustomerAppointmentStatusDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> CustomerAppointmentStatusDescProperty = RegisterProperty<string>(a => a.CustomerAppointmentStatusDesc);
        /// <summary>
        /// Gets the Customer Appointment Status Desc value.
        /// </summary>
        /// <value>The Customer Appointment Status Desc.</value>
        public string CustomerAppointmentStatusDesc
        {
            get { return GetProperty(CustomerAppointmentStatusDescProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CustomerAppointmentStatusID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> CustomerAppointmentStatusIDProperty = RegisterProperty<int>(a => a.CustomerAppointmentStatusID);
        /// <summary>
        /// Gets the Customer Appointment Status ID value.
        /// </summary>
        /// <value>The Customer Appointment Status ID.</value>
        public int CustomerAppointmentStatusID
        {
            get { return GetProperty(CustomerAppointmentStatusIDProperty); }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOCustomerAppointmentStatusInfo"/> object from the given SafeDataReader.
        /// </summary>
        /// <param name="dr">The SafeDataReader to use.</param>
        private IXLATOCustomerAppointmentStatusInfo()
        { /* Require use of factory methods */ }
        internal IXLATOCustomerAppointmentStatusInfo(Csla.Data.SafeDataReader dr)
        {
          // This is the only way the properties get values, because they have no setters. Items
          // can only come from a list fetch, since this class has no single-item GetInfo.
          Fetch(dr);
        }

        #endregion

        #region Data Access

        private void Fetch(SafeDataReader dr)
        {
            // Column names must match the stored procedure output exactly. SafeDataReader turns
            // null text into an empty string and a null int into 0.
            LoadProperty(CustomerAppointmentStatusProperty, dr.GetString("CustomerAppointmentStatus"));
            LoadProperty(CustomerAppointmentStatusDescProperty, dr.GetString("CustomerAppointmentStatusDesc"));
            LoadProperty(CustomerAppointmentStatusIDProperty, dr.GetInt32("CustomerAppointmentStatusID"));
        }

        #endregion
    }
}
