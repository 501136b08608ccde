/*
 * Builds read-only lists of planned indirect labor through three entry points. CSLA's data portal
 * routes each one to the DataPortal_Fetch overload whose parameter type matches: a
 * shop-and-date-range criteria, a technician/shop/date criteria, or no criteria for the shop floor
 * manager view. The first two run the same stored procedure with different parameter sets, and the
 * third runs a separate procedure with none. Every fetch wraps the results in a SafeDataReader,
 * turns each row into a PlannedIndirectLaborInfo and locks the list read-only.
 */
using System;
using System.Security;
using Csla;
using System.Data;
using FASTER.Application.Common;
using Csla.Data;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// PlannedIndirectLaborInfoList (read only list).
    /// </summary>
    [Serializable]
    public class PlannedIndirectLaborInfoList : ReadOnlyListBase<PlannedIndirectLaborInfoList, PlannedIndirectLaborInfo>
    {
        /// <summary>
        /// Private, so instances come only from the static GetInfoList methods and the data portal.
        /// </summary>
        private PlannedIndirectLaborInfoList() { }

        #region Authorization Rules

        /// <summary>
        /// Allow this instance to be retrieved.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // Always returns true, so the SecurityException branches in the factory methods cannot
            // be reached as written.
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Criteria for the shop-and-date overload, holding its values in CSLA managed properties
        /// through LoadProperty and ReadProperty. Here the shop ID is a string and both dates are
        /// non-nullable, unlike in Criteria below.
        /// </summary>
        [Serializable()]
        private class MaintShopIDStartDateAndEndDateCriteria : CriteriaBase<MaintShopIDStartDateAndEndDateCriteria>
        {
            public static readonly PropertyInfo<string> MaintShopIDProperty = RegisterProperty<string>(c => c.MaintShopID);
            public string MaintShopID
            {
                get { return (ReadProperty(MaintShopIDProperty)); }
                set { LoadProperty(MaintShopIDProperty, value); }
            }
            public static readonly PropertyInfo<DateTime> BeginDateProperty = RegisterProperty<DateTime>(c => c.BeginDate);
            public DateTime BeginDate
            {
                get { return (ReadProperty(BeginDateProperty)); }
                set { LoadProperty(BeginDateProperty, value); }
            }
            public static readonly PropertyInfo<DateTime> EndDateProperty = RegisterProperty<DateTime>(c => c.EndDate);
            public DateTime EndDate
            {
                get { return (ReadProperty(EndDateProperty)); }
                set { LoadProperty(EndDateProperty, value); }
            }

            public static readonly PropertyInfo<bool> IncludeObsoleteTechnicianProperty = RegisterProperty<bool>(c => c.IncludeObsoleteTechnician);
            public bool IncludeObsoleteTechnician
            {
                get { return (ReadProperty(IncludeObsoleteTechnicianProperty)); }
                set { LoadProperty(IncludeObsoleteTechnicianProperty, value); }
            }
        }

        /// <summary>
        /// includeObsoleteTechnician defaults to true when the caller leaves it out. Calls that
        /// pass a string shop ID bind to this overload rather than to the one taking nullable ints.
        /// </summary>
        public static PlannedIndirectLaborInfoList GetInfoList(string maintShopID, DateTime beginDate, DateTime endDate, bool includeObsoleteTechnician = true)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PlannedIndirectLaborInfoList"));
            // The data portal dispatches this criteria type to
            // DataPortal_Fetch(MaintShopIDStartDateAndEndDateCriteria).
            return DataPortal.Fetch<PlannedIndirectLaborInfoList>(new MaintShopIDStartDateAndEndDateCriteria { MaintShopID = maintShopID, BeginDate = beginDate, EndDate = endDate, IncludeObsoleteTechnician = includeObsoleteTechnician });
        }


        /// <summary>
        /// Criteria for the fuller overload: technician, shop and both dates are nullable, while
        /// IsObsolete is a plain bool.
        /// </summary>
        [Serializable]
        private class Criteria : CriteriaBase<Criteria>
        {
            public static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
            public int? TechnicianID
            {
                get { return (ReadProperty(TechnicianIDProperty)); }
                set { LoadProperty(TechnicianIDProperty, value); }
            }

            public static readonly PropertyInfo<int?> MaintShopIDProperty = RegisterProperty<int?>(c => c.MaintShopID);
            public int? MaintShopID
            {
                get { return (ReadProperty(MaintShopIDProperty)); }
                set { LoadProperty(MaintShopIDProperty, value); }
            }

            public static readonly PropertyInfo<DateTime?> BeginDateProperty = RegisterProperty<DateTime?>(c => c.BeginDate);
            public DateTime? BeginDate
            {
                get { return (ReadProperty(BeginDateProperty)); }
                set { LoadProperty(BeginDateProperty, value); }
            }

            public static readonly PropertyInfo<DateTime?> EndDateProperty = RegisterProperty<DateTime?>(c => c.EndDate);
            public DateTime? EndDate
            {
                get { return (ReadProperty(EndDateProperty)); }
                set { LoadProperty(EndDateProperty, value); }
            }

            public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
            public bool IsObsolete
            {
                get { return (ReadProperty(IsObsoleteProperty)); }
                set { LoadProperty(IsObsoleteProperty, value); }
            }
        }

        /// <summary>
        /// Fetched PlannedIndirectLaborInfoList Based on criteria.
        /// </summary>
        /// <param name="technicianID"></param>
        /// <param name="maintShopID"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="isObsolete"></param>
        /// <returns></returns>
        public static PlannedIndirectLaborInfoList GetInfoList(int? technicianID, int? maintShopID, DateTime? beginDate, DateTime? endDate, bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PlannedIndirectLaborGridInfoList"));
            // Handled by DataPortal_Fetch(Criteria). The dates stay as given here and are
            // converted to UTC only inside the fetch.
            return DataPortal.Fetch<PlannedIndirectLaborInfoList>(new Criteria {TechnicianID = technicianID, MaintShopID = maintShopID, BeginDate = beginDate,EndDate = endDate, IsObsolete = isObsolete });
        }

        public static PlannedIndirectLaborInfoList GetInfoListForShopFloorManager()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PlannedIndirectLaborInfoList"));
            // Fetches with no criteria, which the data portal sends to the parameterless
            // DataPortal_Fetch.
            return DataPortal.Fetch<PlannedIndirectLaborInfoList>();   
        }
        #endregion //Factory Methods
        #region Data Access


        /// <summary>
        /// Called by the server-side DataPortal to fetch.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Events and the read-only flag are turned off while Add fills the list and turned
            // back on at the end; all three fetches follow the same pattern.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "Maint.PlannedIndirectLaborGet"))
                {
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
                    // This overload sends the current user's ID along with the filters.
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    // Both dates go through Function.ToUtc here, at fetch time, rather than when
                    // the criteria is built.
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_StartDate", Function.ToUtc(criteria.BeginDate)));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_EndDate", Function.ToUtc(criteria.EndDate)));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_TechnicianIsObsolete", criteria.IsObsolete));

                    // SafeDataReader from Csla.Data returns default values in place of DBNull for
                    // null columns.
                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Rows are added in the order the procedure returns them; an empty result
                        // gives an empty, read-only list.
                        while (dr.Read())
                        {
                            Add(new PlannedIndirectLaborInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Sends the same procedure only the shop, the two dates and the obsolete flag; no
        /// technician or user ID parameters are added on this path.
        /// </summary>
        private void DataPortal_Fetch(MaintShopIDStartDateAndEndDateCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "Maint.PlannedIndirectLaborGet"))
                {
                   
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_StartDate", Function.ToUtc(criteria.BeginDate)));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_EndDate", Function.ToUtc(criteria.EndDate)));
                    // IncludeObsoleteTechnician fills the same @p_TechnicianIsObsolete parameter
                    // that IsObsolete fills in the other overload.
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_TechnicianIsObsolete", criteria.IncludeObsoleteTechnician));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PlannedIndirectLaborInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        /// <summary>
        /// Used by GetInfoListForShopFloorManager. It runs a separate procedure with no parameters,
        /// so the rows returned depend only on that procedure.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "[Maint].[SFMPlannedLaborIndirectGet]"))
                {
                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PlannedIndirectLaborInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion //Data Access
    }
}
