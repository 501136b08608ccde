/*
 * Fetches fuel cost and consumption rows filtered by a FuelCostConsumptionSearchCriteria.
 * GetInfoList passes the criteria to the data portal, which calls DataPortal_Fetch. That method
 * sends the organization, state, ZIP code, fuel type and exact-match flag to
 * FAST.FuelCostConsumptionGet. It then adds one FuelCostConsumptionInfo per returned row while the
 * list is temporarily writable. The criteria class leaves zero IDs and an empty ZIP code as null,
 * so those filters arrive as null parameter values.
 */
using Csla;
using System;
using System.Security;
using FASTER.Application.Common;
using Csla.Data;

namespace FASTER.BusinessInfo.Reports
{
    /// <summary>
    /// This is a FuelCostConsumptionInfoList.
    /// </summary>
    [Serializable]
    public class FuelCostConsumptionInfoList : ReadOnlyListBase<FuelCostConsumptionInfoList, FuelCostConsumptionInfo>
    {
        #region Factory Methods
        private FuelCostConsumptionInfoList() { /* require use of factory method */ }

        /// <summary>
        /// Always returns true, so GetInfoList never throws the SecurityException as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Gets the FuelCostConsumptionInfoList.
        /// </summary>
        /// <param name="fuelCostConsumptionSearchCriteria">fuelCostConsumptionSearchCriteria</param>
        /// <returns>Returns a FuelCostConsumptionInfoList.</returns>
        public static FuelCostConsumptionInfoList GetInfoList(FuelCostConsumptionSearchCriteria fuelCostConsumptionSearchCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelCostConsumptionInfoList"));
            
            // The data portal selects DataPortal_Fetch by the criteria's type. The criteria class
            // is marked Serializable, so it can be passed to a data portal running in another
            // process.
            return DataPortal.Fetch<FuelCostConsumptionInfoList>(fuelCostConsumptionSearchCriteria);
        }

        #endregion

        #region Data Access

        protected void DataPortal_Fetch(FuelCostConsumptionSearchCriteria fuelCostConsumptionSearchCriteria)
        {
            // Events are off and the list is writable while rows are added. Both are restored only
            // after the reader, command and connection have been disposed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "FAST.FuelCostConsumptionGet"))
                {
                    // StateID, ZipCode and FuelTypeID may be null here when the caller passed 0 or
                    // an empty string, or used the one-argument constructor.
                    command.Parameters.Add(ctx.CreateParameter("@p_Organization", fuelCostConsumptionSearchCriteria.Organization));
                    command.Parameters.Add(ctx.CreateParameter("@p_StateID", fuelCostConsumptionSearchCriteria.StateID));
                    command.Parameters.Add(ctx.CreateParameter("@p_ZipCode", fuelCostConsumptionSearchCriteria.ZipCode));
                    command.Parameters.Add(ctx.CreateParameter("@p_FuelTypeID", fuelCostConsumptionSearchCriteria.FuelTypeID));
                    command.Parameters.Add(ctx.CreateParameter("@p_ExactMatchFlag", fuelCostConsumptionSearchCriteria.ExactMatchFlag));
                    using (var reader = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            // Rows are added in the order the procedure returns them.
                            this.Add(new FuelCostConsumptionInfo(reader));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }

    /// <summary>
    ///   FuelCostConsumptionSearchCriteria Search Criteria
    /// </summary>
    [Serializable]
    public class FuelCostConsumptionSearchCriteria
    {
        /// <summary>
        /// The fields are readonly and assigned only in the constructors, so a criteria object
        /// cannot change after it is created.
        /// </summary>
        private readonly string _organization;
        private readonly int? _stateID;
        private readonly string _zipCode;
        private readonly int? _fuelTypeID;
        private readonly bool _exactMatchFlag;

        /// <summary>
        /// Gives only the organization. StateID, ZipCode and FuelTypeID stay null and
        /// ExactMatchFlag stays false.
        /// </summary>
        public FuelCostConsumptionSearchCriteria(string organization)
        {
            _organization = organization;
        }

        /// <summary>
        /// Zero IDs and an empty ZIP code are left null. For example, (org, 0, empty string, 7,
        /// true) gives StateID null, ZipCode null, FuelTypeID 7 and ExactMatchFlag true.
        /// </summary>
        public FuelCostConsumptionSearchCriteria(string organization, int stateID, string zipCode, int fuelTypeID, bool exactMatchFlag)
        {
            _organization = organization;
            if (stateID != 0)
            {
                _stateID = stateID;
            }
            // Only exactly string.Empty is filtered. A null zipCode stays null, and a ZIP code
            // made of spaces is stored as given.
            if (zipCode != string.Empty)
            {
                _zipCode = zipCode;
            }
            if (stateID != 0)
            {
                _stateID = stateID;
            }
            if (fuelTypeID != 0)
            {
                _fuelTypeID = fuelTypeID;
            }
            // Copied without a check, so a false value reaches the procedure as false.
            _exactMatchFlag = exactMatchFlag;
        }

        public string Organization
        {
            get { return _organization; }
        }

        /// <summary>
        /// Null when 0 was passed or when the one-argument constructor was used.
        /// </summary>
        public int? StateID
        {
            get { return _stateID; }
        }

        public string ZipCode
        {
            get { return _zipCode; }
        }

        /// <summary>
        /// Null when 0 was passed or when the one-argument constructor was used.
        /// </summary>
        public int? FuelTypeID
        {
            get { return _fuelTypeID; }
        }

        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
        }
    }
}
