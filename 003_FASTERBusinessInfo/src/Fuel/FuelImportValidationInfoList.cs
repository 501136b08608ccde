/*
 * Loads fuel import validation records as a read-only CSLA list of FuelImportValidationInfo items.
 * Each GetInfoList overload calls DataPortal.Fetch, and the data portal picks the DataPortal_Fetch
 * overload whose signature matches. The overload without arguments runs the stored procedure with
 * no parameters. The other wraps a field ID and a configuration ID in the private Criteria class.
 * Both loops turn each returned row into an item through the item's internal reader constructor.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    [Serializable]
    public class FuelImportValidationInfoList : ReadOnlyListBase<FuelImportValidationInfoList, FuelImportValidationInfo>
    {

        /// <summary>
        /// Private so that callers must use a GetInfoList overload. The data portal creates the
        /// instance itself.
        /// </summary>
        private FuelImportValidationInfoList()
        { /* Require use of factory method */ }
        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        public static FuelImportValidationInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                 string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(FuelImportValidationInfoList).Name));

            return DataPortal.Fetch<FuelImportValidationInfoList>();
        }

        /// <summary>
        /// Either ID may be null. Both values travel together in Criteria to
        /// DataPortal_Fetch(Criteria), in the same order as this method's parameters.
        /// </summary>
        public static FuelImportValidationInfoList GetInfoList(int? fuelImportFieldID,int? fuelImportConfigurationID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                 string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(FuelImportValidationInfoList).Name));

            return DataPortal.Fetch<FuelImportValidationInfoList>(new Criteria (fuelImportFieldID, fuelImportConfigurationID));
        }
        #endregion

        #region Data Access
        private void DataPortal_Fetch()
        {
            // Add is rejected while the list is read-only, so the flag is cleared first. Turning
            // off change events stops listeners from getting one ListChanged event per row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportValidationGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes a separate item read from the current reader
                            // position. If no rows come back, the list is simply empty and no
                            // exception is thrown.
                            Add(new FuelImportValidationInfo(dr));
                        }
                    }
                }
            }

            // The list is locked again after loading so callers cannot add or remove items. Change
            // events are then switched back on.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;


            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportValidationGet"))
                {
                    // The criteria values are passed exactly as given, including null, with no
                    // default put in their place.
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_FuelImportConfigurationID", criteria.FuelImportConfigurationID));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_FuelImportFieldID", criteria.FuelImportFieldID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new FuelImportValidationInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

        #region Criteria
        /// <summary>
        /// Private and serializable so it can be passed through the data portal. Both fields are
        /// readonly and set only in the constructor.
        /// </summary>
        [Serializable()]
        private class Criteria
        {

            private readonly int? _fuelImportFieldID;
            public int? FuelImportFieldID
            {
                get { return _fuelImportFieldID; }
            }

            private readonly int? _fuelImportConfigurationID;
            public int? FuelImportConfigurationID
            {
                get { return _fuelImportConfigurationID; }
            }

            public Criteria(int? fuelImportFieldID, int? fuelImportConfigurationID)
            {
                _fuelImportConfigurationID = fuelImportConfigurationID;
                _fuelImportFieldID = fuelImportFieldID;
            }
        }
        #endregion

    }
}
