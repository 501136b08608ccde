using System;
using System.Data;
using Csla;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Field
{
    /// <summary>
    /// Read only object that represents information about a field category.
    /// </summary>
    [Serializable]
    public class CategoryInfo : ReadOnlyBase<CategoryInfo>
    {
        #region Business Methods

        /// <summary>
        /// The second argument is the friendly name and is "FieldCategory" here, the same as the
        /// next property, so both show the same label in UI or broken-rule text.
        /// </summary>
        private static readonly PropertyInfo<int> FieldCategoryIDProperty = RegisterProperty<int>(typeof(CategoryInfo), new PropertyInfo<int>("FieldCategoryID", "FieldCategory"));
        public int FieldCategoryID
        {
            get { return GetProperty(FieldCategoryIDProperty); }
        }

        private static readonly PropertyInfo<string> FieldCategoryProperty = RegisterProperty<string>(typeof(CategoryInfo), new PropertyInfo<string>("FieldCategory", "FieldCategory"));
        /// <summary>
        /// Gets the FieldCategory.
        /// </summary>
        public string FieldCategory
        {
            get { return GetProperty(FieldCategoryProperty); }
        }

        #endregion

        #region Pseudo-Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="CategoryInfo"/> object for the
        /// given field category ID.
        /// </summary>
        /// <param name="fieldCategoryID">The field category ID.</param>
        /// <returns>A CategoryInfo object.</returns>
        internal static CategoryInfo GetFieldCategoryInfo(int fieldCategoryID)
        {
            // Fetched as a child, so CSLA calls Child_Fetch with the ID and runs no root
            // authorization or transaction handling.
            return DataPortal.FetchChild<CategoryInfo>(fieldCategoryID);
        }

        #endregion

        #region Authorization Methods

        private static void AddObjectAuthorizationRules()
        {

        }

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

        #region Constructors

        /// <summary>
        /// Private so that instances come only from the data portal or the reader constructor.
        /// </summary>
        private CategoryInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Used by list loaders to build an item from the current row; the reader must already be
        /// positioned on a row.
        /// </summary>
        internal CategoryInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="CategoryInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The ID of the object to load.</param>
        private void Child_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FieldCategoryID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used; any further rows are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.FieldCategoryGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Loads a <see cref="CategoryInfo"/> object from an existing 
        /// NullableDataReader
        /// </summary>
        /// <param name="rdr">The NullableDataReader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Column names must match the procedure's result set; a missing column throws during
            // load.
            LoadProperty(FieldCategoryIDProperty, rdr.GetInt32("FieldCategoryID"));
            LoadProperty(FieldCategoryProperty, rdr.GetString("FieldCategory"));
        }

        #endregion

        #region IModel

        #endregion
    }
}
