using System;
using Csla;
using FASTER.Application.Common;
using System.Data;
using System.Security;
using System.Data.SqlClient;

namespace FASTER.BusinessInfo.Field
{
    /// <summary>
    /// Read only object that represents the information about all
    /// <see cref="FieldDisplayFormatInfo"/> in the system.
    /// </summary>
    [Serializable]
    public class FieldDisplayFormatInfoList : ReadOnlyListBase<FieldDisplayFormatInfoList, FieldDisplayFormatInfo>
    {
        #region Constructors

        private FieldDisplayFormatInfoList()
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
        public static FieldDisplayFormatInfoList GetInfoList()
        {
            // The message names "FieldInfoList", not this type.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldInfoList"));

            return DataPortal.Fetch<FieldDisplayFormatInfoList>();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="FieldDisplayFormatInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are off and the list is unlocked while loading, so rows can be added to a
            // read-only list without an event for each row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldDisplayFormatGet"))
                {
                    // Called with no parameters; every row returned becomes one item, and zero
                    // rows gives an empty list.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            var info = new FieldDisplayFormatInfo(dr);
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
