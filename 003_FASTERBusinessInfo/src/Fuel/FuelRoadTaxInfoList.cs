/*
 * Loads a read-only collection of fuel road tax rows that match a search. GetInfoList packs its
 * arguments into a SearchCriteria, and DataPortal.Fetch hands that object to DataPortal_Fetch.
 * DataPortal_Fetch runs the stored procedure inventory.FuelRoadTaxGet, adding some parameters only
 * when their criteria are set. It then builds one FuelRoadTaxInfo per returned row through that
 * class's reader constructor. The list is unlocked for loading and locked again before the fetch
 * returns.
 */
using System;
using Csla;
using Csla.Data;

using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Fuel
{
	/// <summary>
    /// FuelRoadTaxInfoList (read only list).<br/>
    /// This is a generated base class of <see cref="FuelRoadTaxInfoList"/> business object.
	/// </summary>
	/// <remarks>
	/// This class is a root collection.<br/>
	/// The items of the collection are <see cref="FuelRoadTaxInfo"/> objects.
	/// </remarks>
    [Serializable]
    public class FuelRoadTaxInfoList : ReadOnlyListBase<FuelRoadTaxInfoList, FuelRoadTaxInfo>
	{
		#region Factory Methods

        /// <summary>
        /// Callers cannot create an empty list directly; instances come only from GetInfoList
        /// through the data portal.
        /// </summary>
        private FuelRoadTaxInfoList()
		{ /* require use of factory methods */ }

        public static FuelRoadTaxInfoList GetInfoList(int vendorFuelSitePumpID, int? fuelID, Boolean includeObsolete, 
            DateTime? effectiveStartDateTime, DateTime? effectiveEndDateTime)
        {
            // The date arguments are converted to UTC inside the SearchCriteria constructor, so
            // callers pass them as they have them.
            SearchCriteria criteria = new SearchCriteria(vendorFuelSitePumpID, fuelID, includeObsolete, 
                effectiveStartDateTime, effectiveEndDateTime);

            return DataPortal.Fetch<FuelRoadTaxInfoList>(criteria);
        }

		#endregion

        #region Data Access

        /// <summary>
        /// Criteria object that carries the search arguments through the data portal to
        /// DataPortal_Fetch. Its values are registered properties with private setters, so only the
        /// constructor can set them.
        /// </summary>
        [Serializable]
        public class SearchCriteria : CriteriaBase<SearchCriteria>
        {

            public static readonly PropertyInfo<int> VendorFuelSitePumpIDProperty =
                RegisterProperty<int>(c => c.VendorFuelSitePumpID);
            public int VendorFuelSitePumpID
            {
                get { return ReadProperty<int>(VendorFuelSitePumpIDProperty); }
                private set { LoadProperty<int>(VendorFuelSitePumpIDProperty, value); }

            }

            /// <summary>
            /// Nullable, but only a value of 0 removes the FuelID parameter in DataPortal_Fetch. A
            /// null FuelID compares unequal to 0, so it is still sent as a parameter.
            /// </summary>
            public static readonly PropertyInfo<int?> FuelIDProperty =
                RegisterProperty<int?>(c => c.FuelID);
            public int? FuelID
            {
                get { return ReadProperty<int?>(FuelIDProperty); }
                private set { LoadProperty<int?>(FuelIDProperty, value); }

            }

            public static readonly PropertyInfo<bool> IncludeObsoleteProperty =
                RegisterProperty<bool>(c => c.IncludeObsolete);
            public bool IncludeObsolete
            {
                get { return ReadProperty<bool>(IncludeObsoleteProperty); }
                private set { LoadProperty<bool>(IncludeObsoleteProperty, value); }

            }

            public static readonly PropertyInfo<DateTime?> EffectiveStartDateTimeProperty =
                RegisterProperty<DateTime?>(c => c.EffectiveStartDateTime);
            public DateTime? EffectiveStartDateTime
            {
                get { return ReadProperty<DateTime?>(EffectiveStartDateTimeProperty); }
                private set { LoadProperty<DateTime?>(EffectiveStartDateTimeProperty, value); }

            }

            public static readonly PropertyInfo<DateTime?> EffectiveEndDateTimeProperty =
                RegisterProperty<DateTime?>(c => c.EffectiveEndDateTime);
            public DateTime? EffectiveEndDateTime
            {
                get { return ReadProperty<DateTime?>(EffectiveEndDateTimeProperty); }
                private set { LoadProperty<DateTime?>(EffectiveEndDateTimeProperty, value); }
            }

            public SearchCriteria(int vendorFuelSitePumpID, int? fuelID, Boolean includeObsolete,
                    DateTime? effectiveStartDateTime, DateTime? effectiveEndDateTime)
            {
                VendorFuelSitePumpID = vendorFuelSitePumpID;
                FuelID = fuelID;

                // Each date is set only when supplied, so a missing date stays null rather than
                // being converted.
                if (effectiveEndDateTime.HasValue)
                    EffectiveEndDateTime = Function.ToUtc(effectiveEndDateTime);

                if (effectiveStartDateTime.HasValue)
                    EffectiveStartDateTime = Function.ToUtc(effectiveStartDateTime);

                IncludeObsolete = includeObsolete;
            }
        }

        /// <summary>
        /// Loads a <see cref="FuelRoadTaxInfoList"/> collection from the database.
        /// </summary>
        /// <param name="criteria">The search criteria.</param>
        private void DataPortal_Fetch(SearchCriteria criteria)
        {
            // List change events are switched off during the bulk load, and the list is made
            // writable so that Add is allowed.
            RaiseListChangedEvents = false;            
            base.IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = zennotiaConnectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "inventory.FuelRoadTaxGet"))
                {
                    // A VendorFuelSitePumpID of 0 means no pump filter, so the parameter is left
                    // off the command entirely.
                    if (criteria.VendorFuelSitePumpID != 0)
                        commandWrapper.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorFuelSitePumpID", criteria.VendorFuelSitePumpID));

                    if (criteria.FuelID != 0)
                        commandWrapper.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_FuelID", criteria.FuelID));

                    // Both date parameters are always added, even when the criteria dates are
                    // null.
                    commandWrapper.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_EffectiveStartDateTime", criteria.EffectiveStartDateTime));
                    commandWrapper.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_EffectiveEndDateTime", criteria.EffectiveEndDateTime));

                    // The IsObsolete parameter is sent only when obsolete rows are excluded, and
                    // its value is then false. When includeObsolete is true the parameter is
                    // omitted.
                    if (!criteria.IncludeObsolete)
                        commandWrapper.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IsObsolete", criteria.IncludeObsolete));

                    using (SafeDataReader dr = new SafeDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // The FuelRoadTaxInfo constructor reads the reader's current row, so
                            // this must run once after each successful Read.
                            this.Add( new FuelRoadTaxInfo(dr));
                        }
                    }
                }
            }

            // The read-only state and change events are restored only after all rows are added.
            base.IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
