/*
 * Loads all record validation rules of one fuel import configuration into a read-only CSLA list.
 * GetInfoList goes through the data portal to DataPortal_Fetch, which calls
 * faster.FuelImportRecordValidationGet with the configuration id. DataPortal_Fetch builds one
 * FuelImportRecordValidationInfo per row through the reader constructor.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    [Serializable]
    public class FuelImportRecordValidationInfoList : ReadOnlyListBase<FuelImportRecordValidationInfoList, FuelImportRecordValidationInfo>
    {
        #region Constructors

        private FuelImportRecordValidationInfoList()
        { }

        #endregion Constructors

        #region Factory Methods

        public static FuelImportRecordValidationInfoList GetInfoList(int fuelImportConfigurationID)
        {
            return DataPortal.Fetch<FuelImportRecordValidationInfoList>(fuelImportConfigurationID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Change notifications are paused and the read-only lock is lifted so that Add works
            // during loading. Both settings are restored at the end, so callers receive a locked
            // list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportRecordValidationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // If no rows match, the list stays empty and no error is raised, unlike
                        // the single-item fetch, which throws.
                        while (dr.Read())
                        {
                            Add(new FuelImportRecordValidationInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion Factory Methods
    }
}
