/*
 * Read-only view of one budget status row with its ID, code, description and obsolete flag,
 * without the snapshots, checksum or write paths of TLBudgetStatus. An instance is filled either
 * by GetInfo, which goes through the data portal to DataPortal_Fetch and the
 * faster.TLBudgetStatusGet procedure with one ID, or by the internal reader constructor that
 * TLBudgetStatusInfoList calls for each row. Both routes share Fetch, so every result set they
 * read must carry the columns Fetch asks for.
 */
using System;
using System.Security;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Serializable for the data portal; the private constructor leaves GetInfo and the reader
    /// constructor as the only ways to build one.
    /// </summary>
    [Serializable()]
    public class TLBudgetStatusInfo : ReadOnlyBase<TLBudgetStatusInfo>
    {
        private TLBudgetStatusInfo()
        {
            // prevent direct creation
        }

        /// <summary>
        /// Reads the row the reader is on without advancing it; the caller owns the reader and its
        /// Read loop.
        /// </summary>
        internal TLBudgetStatusInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #region Business Properties and Methods

        /// <summary>
        /// Every property has only a getter; values arrive only through LoadProperty in Fetch.
        /// </summary>
        private static PropertyInfo<int> BudgetStatusIDProperty = RegisterProperty<int>(typeof(TLBudgetStatusInfo), new PropertyInfo<int>("BudgetStatusID", "Budget Status ID"));
        public int BudgetStatusID
        {
            get
            {
                return GetProperty(BudgetStatusIDProperty);
            }
        }

        private static PropertyInfo<string> BudgetStatusProperty = RegisterProperty<string>(typeof(TLBudgetStatusInfo), new PropertyInfo<string>("BudgetStatus", "Budget Status"));
        public string BudgetStatus
        {
            get
            {
                return GetProperty(BudgetStatusProperty);
            }
        }

        private static PropertyInfo<string> BudgetStatusDescProperty = RegisterProperty<string>(typeof(TLBudgetStatusInfo), new PropertyInfo<string>("BudgetStatusDesc", "Budget Status Description"));
        public string BudgetStatusDesc
        {
            get
            {
                return GetProperty(BudgetStatusDescProperty);
            }
        }

        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLBudgetStatusInfo), new PropertyInfo<bool>("IsAbsolute", "Is Absolute"));
        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
        }

        /// <summary>
        /// Returns the value of the IdProperty
        /// </summary>
        /// <returns>The Id value of the object.</returns>
        protected override object GetIdValue()
        {
            return BudgetStatusID;
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Always returns true, so the check in GetInfo cannot throw while this stays unchanged.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        public static TLBudgetStatusInfo GetInfo(int budgetStatusID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBudgetStatusInfo"));
            return DataPortal.Fetch<TLBudgetStatusInfo>(budgetStatusID);
        }

        #endregion

        #region Data Access Methods

        /// <summary>
        /// Reads only the first row; no row throws DataPortalException with the BudgetStatusGet
        /// message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetStatusGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatusID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.BudgetStatusGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Expects BudgetStatusID, BudgetStatus, BudgetStatusDesc and IsObsolete columns on the
        /// current row.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(BudgetStatusIDProperty, dr.GetInt32("BudgetStatusID"));
            LoadProperty(BudgetStatusProperty, dr.GetString("BudgetStatus"));
            LoadProperty(BudgetStatusDescProperty, dr.GetString("BudgetStatusDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }

        #endregion
    }
}
