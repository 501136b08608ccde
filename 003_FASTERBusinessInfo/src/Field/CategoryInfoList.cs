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
    /// <see cref="CategoryInfo"/> in the system.
    /// </summary>
    [Serializable]
    public class CategoryInfoList : ReadOnlyListBase<CategoryInfoList, CategoryInfo>
    {
        #region Constructors

        private CategoryInfoList()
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
        public static CategoryInfoList GetInfoList()
        {
            // The message names "FieldInfoList", not this type.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldInfoList"));

            return DataPortal.Fetch<CategoryInfoList>();
        }

        #endregion
        /// <summary>
        /// Loads a <see cref="CategoryInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are off and the list is unlocked while loading, so rows can be added to a
            // read-only list without an event for each row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
                        
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {            
                // Called with no category ID parameter, so the procedure must allow the ID to be
                // omitted to return all categories.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldCategoryGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            var info = new CategoryInfo(dr);
                            Add(info);
                        }
                    }
                }
            }

            // Locked again after loading; an exception skips this and leaves the list unlocked.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
