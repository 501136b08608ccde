/*
 * Loads the transformations of one fuel import layout as a list of child items and saves their
 * changes. GetListByID checks the layout permission, then the data portal runs DataPortal_Fetch,
 * which calls the same stored procedure as the single item and builds one child per row through
 * the item's reader constructor. Saving the list goes through DataPortal_Update, which hands each
 * changed child to the CSLA child update inside one transaction scope.
 */
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System;
using System.Data;
using FASTER.Application.Security;


namespace FASTER.Business.Fuel
{
    [Serializable()]
    public class FuelImportLayoutTransformationList : BusinessListBase<FuelImportLayoutTransformationList, FuelImportLayoutTransformation>
    {
        /// <summary>
        /// Kept private so that lists are only made through the factory method and the data portal.
        /// </summary>
        private FuelImportLayoutTransformationList() { }
        /// <summary>
        /// Checks if the current user is authorized to retrieve an instance of <see cref="FuelImportLayoutTransformationList"/> in the current
        /// <see cref="Csla.ApplicationContext.LocalContext">LocalContext</see>.
        /// </summary>
        /// <returns>A value indicating if the user is authorized to perform the task.</returns>
        public static bool CanGetObject()
        {
            return FuelPermission.Check(FuelPerm.Layout);
        }
        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="FuelImportLayoutTransformationList"/> collection based on the given criteria.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="FuelImportLayoutTransformationList"/> collection.</returns>
        public static FuelImportLayoutTransformationList GetListByID(int fuelImportLayoutID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportLayoutTransformationList"));
            // Only the third criteria value, the layout ID, is set, so only that filter reaches
            // the procedure and the other two go as DBNull.
            return DataPortal.Fetch<FuelImportLayoutTransformationList>(new FuelImportTransformationCriteria(null, null, fuelImportLayoutID));
        }
        #endregion
        #region Data Access
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The whole child save runs in the single transaction scope set on this method.
            Child_Update();
        }

        /// <summary>
        /// Load data contents.
        /// </summary>
        private void DataPortal_Fetch(FuelImportTransformationCriteria criteria)
        {
            // List-changed events are turned off during the bulk load so that bound controls are
            // not notified for every added row.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutTransformationGet"))
                {
                    if (criteria.FuelImportConfigurationID.HasValue) cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", criteria.FuelImportConfigurationID));
                    else cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", DBNull.Value));
                    if (criteria.FuelImportLayoutTransformationID.HasValue) cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutTransformationID", criteria.FuelImportLayoutTransformationID));
                    else cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutTransformationID", DBNull.Value));
                    if (criteria.FuelImportLayoutID.HasValue) cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", criteria.FuelImportLayoutID));
                    else cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", DBNull.Value));
                    // The type filter is always null, so transformations of every type for the
                    // layout are returned.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransformationTypeID", DBNull.Value));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each row becomes a child item already marked old, with its checksum
                        // taken at load; no rows leaves the list empty instead of throwing as the
                        // single-item fetch does.
                        while (dr.Read())
                            this.Add(new FuelImportLayoutTransformation(dr));
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
