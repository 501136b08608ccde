/*
 * Loads every import configuration delimiter row into a read-only CSLA list, but only for users
 * who pass a fuel transaction import permission check. GetInfoList checks the permission and then
 * calls the data portal directly. DataPortal_Fetch unlocks the list, adds one item per reader row
 * through the item's reader constructor, and locks the list again.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Security;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Application.TableLookup
{

    /// <summary>
    /// Get information about the import configuration delimeters' data
    /// </summary>
    [Serializable()]
    public class IXLATOImportConfigurationDelimeterInfoList : ReadOnlyListBase<IXLATOImportConfigurationDelimeterInfoList, IXLATOImportConfigurationDelimeterInfo>
    {
        #region Authorization Rules
        public static bool CanGetObject()
        {
            // This is the only gated lookup here: GetInfoList throws a SecurityException when
            // FuelPermission.Check returns false for FuelTransactionImport.
            return FuelPermission.Check(FuelPerm.FuelTransactionImport);
        }
        #endregion

        #region Factory Methods
        private IXLATOImportConfigurationDelimeterInfoList()
        { /* Require use of factory methods */ }

        /// <summary>
        /// The check runs before any data access, so a denied caller never reaches the database.
        /// </summary>
        public static IXLATOImportConfigurationDelimeterInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOImportConfigurationDelimeterInfoList"));

            // Goes through DataPortal.Fetch rather than DataPortalCache, so each call runs
            // DataPortal_Fetch again.
            return DataPortal.Fetch<IXLATOImportConfigurationDelimeterInfoList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Load a IXLATOImportConfigurationDelimeterInfoList collection.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Stops a ListChanged event from firing for each added item.
            RaiseListChangedEvents = false;
            // ReadOnlyListBase refuses Add while locked, so it is unlocked for the load.
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Uses the single-item procedure, called here without the ID parameter.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,"faster.IXLATOImportConfigurationDelimeterGet"))
                {
                    //execute the sp and load the data into a datareader - call the dr
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            this.Add(new IXLATOImportConfigurationDelimeterInfo(dr));
                }
            }

            // Relocks the list and turns events back on once loading is done; with zero rows, the
            // list is left empty.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
