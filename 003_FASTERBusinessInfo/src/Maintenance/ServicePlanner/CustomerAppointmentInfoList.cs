/*
 * Loads a read-only list of customer appointments that match a criteria object. GetInfoList checks
 * the same view permission as the single-item class, then the CSLA data portal calls
 * DataPortal_Fetch. DataPortal_Fetch adds a stored-procedure parameter only for each filter that
 * is set, then builds one CustomerAppointmentInfo per returned row.
 */
using Csla;
using FASTER.Application.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FASTER.Application.Security;
using System.Security;
using FASTER.BusinessInfo.Maintenance;
using Csla.Data;

namespace FASTER.BusinessInfo.Maintenance.ServicePlanner
{
    /// <summary>
    /// represents a list of CustomerAppointmentInfo objects
    /// </summary>
    [Serializable]
    public class CustomerAppointmentInfoList : ReadOnlyListBase<CustomerAppointmentInfoList, CustomerAppointmentInfo>
    {
        #region Constructors

        /// <summary>
        /// Private, so the only way to get instances is through GetInfoList and the data portal.
        /// </summary>
        private CustomerAppointmentInfoList()  
        {
        }

        #endregion

        #region Factory Methods

       
        /// <summary>
        /// Returns true if the user is allowed to create an instance of this object.
        /// If the user does not have appropriate permissions to perform this task,
        /// a SecurityException will be thrown.
        /// </summary>
        
        public static bool CanGetObject()
        {
            // Uses the same permission as CustomerAppointmentInfo.CanGetObject, so access to the
            // list and to a single appointment cannot differ.
            return MaintenancePermission.Check(MaintenancePerm.MaintenanceCustomerAppointmentView);
        }


        /// <summary>
        /// Runs a query against the database and returns a list of CustomerAppointmentInfo objects.
        /// </summary>
        /// <param name="customerAppointmentCriteria"></param>
        public static CustomerAppointmentInfoList GetInfoList(CustomerAppointmentCriteria customerAppointmentCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CustomerAppointmentInfoList"));

            // CSLA routes the criteria object to DataPortal_Fetch(CustomerAppointmentCriteria)
            // below.
            return DataPortal.Fetch<CustomerAppointmentInfoList>(customerAppointmentCriteria);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads all CustomerAppointmentInfo objects from the database.
        /// </summary>
        /// <param name="customerAppointmentCriteria"></param>
        private void DataPortal_Fetch(CustomerAppointmentCriteria customerAppointmentCriteria)
        {
            // List-changed events are turned off while loading so that each Add does not notify
            // bound controls.
            RaiseListChangedEvents = false;
            // The list must be unlocked before Add; a read-only CSLA list refuses additions.
            IsReadOnly = false;
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "maint.CustomerAppointmentGet"))
            {
                // Zero or negative UserID values add no parameter; the IDs below are skipped only
                // when they equal 0.
                if (customerAppointmentCriteria.UserID > 0)
                    command.Parameters.Add(connectionManager.CreateParameter("@p_UserID", customerAppointmentCriteria.UserID));
                if (!customerAppointmentCriteria.AssetID.Equals(0))
                    command.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", customerAppointmentCriteria.AssetID));
                // MaintShopID is a string here, and both an empty string and the text "0" count as
                // "no filter".
                if (!string.IsNullOrEmpty(customerAppointmentCriteria.MaintShopID) && customerAppointmentCriteria.MaintShopID != "0")
                    command.Parameters.Add(connectionManager.CreateParameter("@p_MaintShopID", customerAppointmentCriteria.MaintShopID));
                if (!customerAppointmentCriteria.CustomerAppointmentStatusID.Equals(0))
                    command.Parameters.Add(connectionManager.CreateParameter("@p_CustomerAppointmentStatusID", customerAppointmentCriteria.CustomerAppointmentStatusID));
                // Only true is sent; false is treated the same as not filtering and adds no
                // parameter.
                if (customerAppointmentCriteria.ExcludeCanceledAppointment)
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ExcludeCanceledAppointment", customerAppointmentCriteria.ExcludeCanceledAppointment));
                // This flag is always sent, so the procedure always receives an explicit true or
                // false.
                command.Parameters.Add(connectionManager.CreateParameter("@p_IncludePastAppointments", customerAppointmentCriteria.IncludePastAppointments));
                // Only a null StartDateTime is skipped; DateTime.MinValue is still converted and
                // sent.
                if (customerAppointmentCriteria.StartDateTime != null)
                    command.Parameters.Add(connectionManager.CreateParameter("@p_StartDate", Function.ToUtc(customerAppointmentCriteria.StartDateTime.Value)));
                // GetValueOrDefault turns null into MinValue, so both a null EndDateTime and an
                // explicit MinValue skip the end-date filter.
                if (customerAppointmentCriteria.EndDateTime.GetValueOrDefault(DateTime.MinValue) != DateTime.MinValue)
                    command.Parameters.Add(connectionManager.CreateParameter("@p_EndDate", Function.ToUtc(customerAppointmentCriteria.EndDateTime.Value)));
                using (var dr = new SafeDataReader(command.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        // The reader is already on a row, so the internal constructor reads that
                        // row and leaves the loop to advance it.
                        Add(new CustomerAppointmentInfo(dr));
                    }
                }
            }

            // The list is locked again and events restored in the reverse order to how they were
            // changed, once all rows are added.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
