using System;
using Csla;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Field
{
    /// <summary>
    /// Read only object that represents the information about all
    /// <see cref="FieldControlInfo"/> for a label.
    /// </summary>
    [Serializable]
    public class FieldControlInfoList : ReadOnlyListBase<FieldControlInfoList, FieldControlInfo>
    {
        #region Constructors

        private FieldControlInfoList()
        { /* Require use of factory methods */ }

        #endregion

        #region Authorization Methods

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <returns></returns>
        internal static FieldControlInfoList GetInfoList(int labelID)
        {
            // Fetched as a child, so it is meant to be loaded inside a parent's fetch and no
            // authorization check runs here.
            return DataPortal.FetchChild<FieldControlInfoList>(labelID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="FieldControlInfoList"/> collection from the database.
        /// </summary>
        private void Child_Fetch(int criteria)
        {
            // Events are off and the list is unlocked while loading, so rows can be added to a
            // read-only list without an event for each row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldControlGet"))
                {
                    // Runs the same procedure as the single FieldControlInfo fetch but keeps every
                    // row returned for the label.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LabelID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            var info = new FieldControlInfo(dr);
                            Add(info);
                        }
                    }
                }
            }

            // Locked again after loading; an exception skips this and leaves the list unlocked.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
