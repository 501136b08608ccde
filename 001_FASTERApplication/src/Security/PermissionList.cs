using System;
using Csla.Data;
using FASTER.Application.Common;
using System.Data;
using Csla;

namespace FASTER.Application.Security
{
    /// <summary>
    /// PermissionList (editable root list) of <see cref="Permission"/> objects.
    /// </summary>
    [Serializable]
    public class PermissionList : BusinessListBase<PermissionList, Permission>
    {
        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="PermissionList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="PermissionList" /> collection.</returns>
        public static PermissionList GetPermissionList()
        {
            return Csla.DataPortal.Fetch<PermissionList>(new Criteria());
        }

        #endregion

        #region 5. User Code

        private PermissionList() { /* Require use of factory method */ }

        /// <summary>
        /// A set of criteria objects used to determine which set of 
        /// Permission objects to retrieve.
        /// </summary>
        [Serializable]
        protected class Criteria
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria" /> class.
            /// </summary>
            public Criteria()
            { }
        }

        /// <summary>
        /// Loads a PermissionList collection from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        protected void DataPortal_Fetch(Criteria criteria)
        {
            // Change notifications are off while rows are added in bulk. The list is not marked
            // read-only.
            RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.PermissionGet"))
            {
                // No parameters are sent, so the procedure's unfiltered result fills the list.
                using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    Fetch(dr);
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads all <see cref="PermissionList" /> collection items from the given SafeDataReader.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        protected void Fetch(SafeDataReader rdr)
        {

            while (rdr.Read())
            {
                // Items are marked as children so that they are saved through this list and not on
                // their own.
                Permission item = new Permission(rdr, true);
                Add(item);
            }
        }
        #endregion
    }
}
