using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    /// <summary>
    /// Read-only list of FieldFormatInfo rows, filled either for every configuration or for one
    /// configuration ID.
    /// </summary>
    [Serializable]
    public class FieldFormatInfoList : ReadOnlyListBase<FieldFormatInfoList, FieldFormatInfo>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldFormatInfoList"/> class.
        /// </summary>
        private FieldFormatInfoList()
        {
            /* Require use of factory methods */
        }

        #endregion

        /// <summary>
        /// Return true is data portal can create an existing object, otherwise returns false.
        /// </summary>
        /// <returns>true if it is object</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #region GetInfoList

        /// <summary>
        /// Returns a FieldFormatInfoList list.
        /// </summary>
        /// <returns>A list of <see cref="FieldFormatInfo"/> object.</returns>
        public static FieldFormatInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldFormatInfoList"));
            return DataPortal.Fetch<FieldFormatInfoList>();
        }

        /// <summary>
        /// Returns the FieldFormatInfoList list, based on the given configuration ID.
        /// </summary>
        /// <returns>A list of <see cref="FieldFormatInfo"/> object.</returns>
        public static FieldFormatInfoList GetInfo(int configurationID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldFormatInfoList"));
            // A bare int criterion selects the DataPortal_Fetch(int) overload below; the
            // parameterless call above selects DataPortal_Fetch().
            return DataPortal.Fetch<FieldFormatInfoList>(configurationID);
        }


        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="FieldFormatInfo"/> collection.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are switched off and the read-only flag lifted only while loading, so Add is
            // allowed here and bound controls see a single change at the end rather than one per
            // row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameters are added, so the procedure runs with its own defaults for
                // configuration and description.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldFormatGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new FieldFormatInfo(dr));
                        }
                    }
                }
            }
            // These must be restored after the using blocks; an exception during reading skips
            // them, but the failed fetch never returns the list to callers.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a FieldFormatInfoList collection.
        /// </summary>
        /// <param name="criteria">The configuration ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldFormatGet"))
                {
                    // Only the configuration ID is sent; leaving out the description parameter
                    // lets the procedure return every field for that configuration.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ConfigurationID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new FieldFormatInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
