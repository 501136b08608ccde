/*
 * Loads one read-only record of a part costing method change: the old and new method text, who
 * made the change and when. GetInfo sends an ID through the CSLA data portal to DataPortal_Fetch,
 * which runs a stored procedure and hands the first row to Fetch. PartCostingMethodInfoList reuses
 * Fetch through the internal reader constructor to build one item per row. Fetch stores the row's
 * values, then derives the creator's display name from the creator ID it has just loaded, so that
 * ID must be loaded first.
 */
using System;
using System.Text;
using Csla;
using Csla.Data;
using Csla.Security;
using System.Security;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.BusinessInfo.Inventory
{
    [Serializable()]
    public class PartCostingMethodInfo : ReadOnlyBase<PartCostingMethodInfo>
    {
        #region private fields

        /// <summary>
        /// Registered property metadata. Values are set only through LoadProperty in Fetch, and the
        /// public getters read them back with GetProperty.
        /// </summary>
        private static PropertyInfo<int> CostingMethodIDProperty = RegisterProperty<int>(c => c.CostingMethodID);
        private static PropertyInfo<string> OldCostingMethodProperty = RegisterProperty<string>(c => c.OldCostingMethod);
        private static PropertyInfo<string> NewCostingMethodProperty = RegisterProperty<string>(c => c.NewCostingMethod);
        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static PropertyInfo<string> CreatedUserNameProperty = RegisterProperty<string>(c => c.CreatedUserName);

        #endregion

        #region "Public Properties"
        public int CostingMethodID
        {
            get
            {
                return GetProperty(CostingMethodIDProperty);
            }
        }

        public string OldCostingMethod
        {
            get
            {
                return GetProperty(OldCostingMethodProperty);
            }
        }

        public string NewCostingMethod
        {
            get
            {
                return GetProperty(NewCostingMethodProperty);
            }
        }

        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }
        public DateTime CreatedDate
        {
            // The conversion runs on every read, so the stored value stays exactly as loaded from
            // the reader and each caller gets Function.ToLocalTime of it.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
        public string CreatedUserName
        {
            get
            {
                return GetProperty(CreatedUserNameProperty);
            }
        }
        #endregion

        #region "Constructor"
        private PartCostingMethodInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Used by the list loader, which owns the reader and has already advanced it to the row
        /// this object should load.
        /// </summary>
        internal PartCostingMethodInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region ~Methods~

        /// <summary>
        /// Identifies the object by its costing method ID. ReadProperty skips the authorization
        /// check that GetProperty performs.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(CostingMethodIDProperty);
        }

        #endregion

        #region "Factory Methods"

        public static bool CanGetObject()
        {
            return true;
        }

        public static PartCostingMethodInfo GetInfo(int costingMethodID)
        {
            // The throw is reached only when CanGetObject returns false, which its shown body
            // never does.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartCostingMethodInfo"));
            return DataPortal.Fetch<PartCostingMethodInfo>(costingMethodID);
        }

        #endregion

        #region "Data Access"
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                string command = "Inventory.PartCostingMethodGet";
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, command))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_CostingMethodID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. For GetInfo(5) the procedure receives
                        // @p_CostingMethodID = 5; if it returns no row, the fetch fails with a
                        // DataPortalException rather than returning an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.CostingMethodInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(CostingMethodIDProperty, dr.GetInt32("CostingMethodID"));
            LoadProperty(OldCostingMethodProperty, dr.GetString("OldCostingMethod"));
            LoadProperty(NewCostingMethodProperty, dr.GetString("NewCostingMethod"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            // Must stay after the CreatedUserID load, because ReadProperty reads the value just
            // stored. The name comes from a cached person lookup, not from the result set.
            LoadProperty(CreatedUserNameProperty, FASTER.Application.TableLookup.PersonInfo.GetInfoByUserIDFromCache(ReadProperty(CreatedUserIDProperty)).FullName);
        }
        #endregion

    }
}
