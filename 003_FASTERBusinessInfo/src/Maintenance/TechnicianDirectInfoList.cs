/*
 * Loads a read-only CSLA list of TechnicianDirectInfo items through the data portal. Each
 * factory's argument type selects one of three DataPortal_Fetch overloads: all shop-floor records,
 * one shop's records, or technicians who arrived for given shops and shifts. Each overload unlocks
 * the list, adds one item per row through the internal constructors, then locks it again.
 */
using System;
using Csla;
using System.Security;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// TechnicianDirectInfoList.
    /// </summary>
    [Serializable]
    public class TechnicianDirectInfoList : ReadOnlyListBase<TechnicianDirectInfoList, TechnicianDirectInfo>
    {
        #region | Constructors |

        /// <summary>
        /// Forces creation through the data portal factories.
        /// </summary>
        private TechnicianDirectInfoList()
        {
            // prevent direct creation
        }

        #endregion

        #region | Methods |

        public static bool CanGetObject()
        {
            // Always true, so the factories' SecurityException branch is never taken.
            return true;
        }

        public static TechnicianDirectInfoList GetInfoListForShopFloorManager()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianDirectInfoList"));
            return DataPortal.Fetch<TechnicianDirectInfoList>();
        }

        public static TechnicianDirectInfoList GetInfoListForShopFloorManager(int maintShopID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianDirectInfoList"));
            return DataPortal.Fetch<TechnicianDirectInfoList>(maintShopID);
        }

        public static TechnicianDirectInfoList GetArrivedTechnicianInfo(EmployeeArrivedCriteria employeeArrivedCriteria)
        {
            // Goes straight to the data portal without calling CanGetObject.
            return DataPortal.Fetch<TechnicianDirectInfoList>(employeeArrivedCriteria);
        }
        #endregion

        #region | Data Access |
        #region Server-side code

        /// <summary>
        /// Turns off change notifications and lifts read-only so Add is allowed while loading, then
        /// restores both flags afterwards. No rows gives an empty list.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connMgr.CreateCommand(CommandType.StoredProcedure, "Maint.SFMTechnicianDirectGet"))
                {
                    using (var rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Every row uses the shop-floor mapping, which gives each item a
                            // WorkOrderNumber and descriptive text.
                            Add(new TechnicianDirectInfo(rdr, true));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connMgr.CreateCommand(CommandType.StoredProcedure, "Maint.SFMTechnicianDirectGet"))
                {
                    // Same procedure as the unfiltered overload, but narrowed by @p_MaintShopID.
                    command.Parameters.Add(connMgr.CreateParameter("@p_MaintShopID", criteria));
                    using (var rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new TechnicianDirectInfo(rdr, true));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(EmployeeArrivedCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connMgr.CreateCommand(CommandType.StoredProcedure, "Maint.SFMTechnicianGet"))
                {
                    // Both lists are passed to the procedure exactly as EmployeeArrivedCriteria
                    // holds them.
                    command.Parameters.Add(connMgr.CreateParameter("@p_MaintShopIDList", criteria.MaintShopIDList));
                    command.Parameters.Add(connMgr.CreateParameter("@p_LaborShiftIDList", criteria.LaborShiftIDList));
                    using (var rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // The single-argument constructor uses the employee-arrived mapping,
                            // so every item keeps DirectID 0.
                            Add(new TechnicianDirectInfo(rdr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
            IsReadOnly = true;
        }
    
        #endregion
        #endregion
    }
}
