/*
 * Loads every layout transformation of one fuel import configuration into a read-only CSLA list.
 * GetInfoListByConfigurationID checks FuelManage, and then the data portal runs DataPortal_Fetch.
 * DataPortal_Fetch calls the same procedure the single item uses, but filters only by
 * configuration id. It builds one FuelImportLayoutTransformationInfo per row through the reader
 * constructor. Each item in turn fetches its own leading-zero transformation, so a list of n rows
 * makes n + 1 procedure calls.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Fuel
{
    [Serializable]
    public class FuelImportLayoutTransformationInfoList : ReadOnlyListBase<FuelImportLayoutTransformationInfoList, FuelImportLayoutTransformationInfo>
    {
        #region Constructors

        private FuelImportLayoutTransformationInfoList()
        { }

        #endregion Constructors

        #region Object Authorization

        public static bool CanGetObject()
        {
            return FuelPermission.Check(FuelPerm.FuelManage);
        }

        #endregion Object Authorization

        #region Factory Methods

        /// <summary>
        /// Only the first criteria argument is set; the other two become DBNull in
        /// DataPortal_Fetch.
        /// </summary>
        public static FuelImportLayoutTransformationInfoList GetInfoListByConfigurationID(int fuelImportConfigurationID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportLayoutTransformationInfoList"));
            }
            return DataPortal.Fetch<FuelImportLayoutTransformationInfoList>(new FuelImportTransformationCriteria(fuelImportConfigurationID, null, null));
        }
        
        private void DataPortal_Fetch(FuelImportTransformationCriteria criteria)
        {
            // Change notifications are paused and the read-only lock is lifted so that Add works
            // while loading. Both settings are restored once the reader is done.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutTransformationGet"))
                {
                    if(criteria.FuelImportConfigurationID.HasValue)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", criteria.FuelImportConfigurationID));
                    else
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", DBNull.Value));

                    if (criteria.FuelImportLayoutTransformationID.HasValue)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutTransformationID", criteria.FuelImportLayoutTransformationID));
                    else
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutTransformationID", DBNull.Value));

                    if (criteria.FuelImportLayoutID.HasValue)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", criteria.FuelImportLayoutID));
                    else
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", DBNull.Value));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransformationTypeID", DBNull.Value));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Each item reads the reader's current row in its constructor. If no rows
                        // match, the list stays empty and no error is raised. Example: three
                        // matching rows give three items, and each item has triggered its own
                        // leading-zero fetch.
                        while (dr.Read())
                        {
                            this.Add(new FuelImportLayoutTransformationInfo(dr));
                        }
                    }
                }
            }
            // Relocking after loading stops callers from adding or removing items.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion Factory Methods
    }
}
