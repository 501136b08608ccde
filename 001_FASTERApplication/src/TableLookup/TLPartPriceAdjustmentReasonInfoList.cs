/*
 * Read-only list of part price adjustment reason items, filled through the CSLA data portal either
 * with no criteria or filtered by the obsolete flag. Each fetch runs the Get stored procedure and
 * builds one info item per returned row with the reader constructor.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using System.Data;
    using System.Security;
    using Csla;
    using Csla.Serialization;
    using Csla.Data;
    using FASTER.Application.Common;

    [Serializable()]
    public class TLPartPriceAdjustmentReasonInfoList : ReadOnlyListBase<TLPartPriceAdjustmentReasonInfoList, TLPartPriceAdjustmentReasonInfo>
    {
        private TLPartPriceAdjustmentReasonInfoList() { }

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Runs the Get procedure with no parameters, so which rows come back is decided by the
        /// procedure.
        /// </summary>
        public static TLPartPriceAdjustmentReasonInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartPriceAdjustmentReasonInfoList"));

            return DataPortal.Fetch<TLPartPriceAdjustmentReasonInfoList>();
        }

        public static TLPartPriceAdjustmentReasonInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartPriceAdjustmentReasonInfoList"));

            return DataPortal.Fetch<TLPartPriceAdjustmentReasonInfoList>(isObsolete);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// The list is read-only, so IsReadOnly is lifted while rows are added and set back
        /// afterwards. List-changed events are off during the fill, so bound controls get no event
        /// per added item, and they are turned back on at the end.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager contextManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = contextManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartPriceAdjustmentReasonGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLPartPriceAdjustmentReasonInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Same fill as the parameterless fetch, with the obsolete flag as the only procedure
        /// parameter; an empty result leaves the list empty.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager contextManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = contextManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartPriceAdjustmentReasonGet"))
                {
                    cmd.Parameters.Add(contextManager.CreateParameter("@p_IsObsolete", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLPartPriceAdjustmentReasonInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
