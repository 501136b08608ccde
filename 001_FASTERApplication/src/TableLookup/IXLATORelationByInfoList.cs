/*
 * Loads the whole relation-by lookup table into a read-only list of IXLATORelationByInfo items,
 * one per row, each built through the item's internal constructor.
 */
using System;
using Csla;
using Csla.Validation;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Provides the IXLATORelationByInfoList business class
    /// information.
    /// </summary>
    [Serializable]
    public class IXLATORelationByInfoList : ReadOnlyListBase<IXLATORelationByInfoList, IXLATORelationByInfo>
    {
        #region Constructors

        private IXLATORelationByInfoList()
        { /* require use of factory methods */ }

        #endregion //Constructors

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        public static IXLATORelationByInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATORelationInfoList"));

            // Goes through DataPortalCache.DataPortalFetch rather than DataPortal.Fetch directly,
            // with no criteria, which leads to the parameterless DataPortal_Fetch below.
            return DataPortalCache.DataPortalFetch<IXLATORelationByInfoList>();
        }

        #endregion //Factory Methods
        #region Data Access

        /// <summary>
        /// Calls IXLATORelationByGet with no parameters to get every row, relying on the procedure
        /// treating absent filters as "all".
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are muted and the read-only lock is lifted so rows can be added without one
            // notification per row; both are restored after the reader loop.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORelationByGet"))
                {

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Rows are added in the order the procedure returns them. No rows leaves
                        // the list empty.
                        while (dr.Read())
                        {
                            this.Add(new IXLATORelationByInfo(dr));
                        }
                    }
                }
            }
            // Locking again after loading means callers cannot add or remove items.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion //Data Access
    }
}
