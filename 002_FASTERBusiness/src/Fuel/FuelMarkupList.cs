using System;
using System.Data;
using Csla;
using Csla.Validation;
using FASTER.Application.Common;

namespace FASTER.Business.Fuel
{
    /// <summary>
    /// Encapsulates an editable list of FuelMarkup's wrapped in a collection type
    /// of FuelMarkup.
    /// </summary>
    [Serializable]
    public class FuelMarkupList : BusinessListBase<FuelMarkupList, FuelMarkup>
    {
        /// <summary>
        /// Adds a New FuelMarkup to the collection
        /// </summary>
        /// <param name="fuelMarkupTypeID"></param>
        /// <param name="fuelMarkupValueID"></param>
        /// <param name="markupAmount"></param>
        /// <param name="isCurrent"></param>
        /// <param name="fuelReferenceID"></param>
        public void AddFuelMarkup(int fuelMarkupTypeID, int fuelMarkupValueID, decimal markupAmount, bool isCurrent,
                                  int? fuelReferenceID)
        {
            FuelMarkup fuelMarkup = FuelMarkup.NewFuelMarkup(fuelMarkupTypeID, fuelMarkupValueID, markupAmount, isCurrent,
                                                             fuelReferenceID);
            // Contains uses the list's equality check on a freshly built object, which decides
            // whether near-duplicate entries are kept out. Adding the same arguments twice does
            // not by itself guarantee that the second one is skipped.
            if (!Contains(fuelMarkup))
                Add(fuelMarkup);
        }

        #region Factory Methods

        public static FuelMarkupList NewFuelMarkupList()
        {
            return new FuelMarkupList();
        }

        /// <summary>
        /// Use the factory method to retrieve a list of all Fuel Markups
        /// </summary>
        /// <returns>A list of FuelMarkup</returns>
        public static FuelMarkupList GetFuelMarkupList()
        {
            return DataPortal.Fetch<FuelMarkupList>();
        }

        #endregion

        #region Data Access Portal

        /// <summary>
        /// Default no parameter contructor
        /// </summary>
        private FuelMarkupList() { }

        protected void DataPortal_Fetch()
        {
            // By setting this flag off, the UI will not refresh each time something is added
            // Rather, we will manually refresh the UI after all objects have been created
            RaiseListChangedEvents = false;

            using (var connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameter is supplied, so this is the same procedure the single Get uses with
                // an ID, called here without one to return every markup.
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.FuelMarkupGet"))
                {
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(rdr);
                    }
                }
            }

            // This enables the UI to refresh each time something is added
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch a list of Fuel Markups from the database and populate the business object fields
        /// of this data.
        /// </summary>
        /// <param name="rdr"></param>
        protected void Fetch(NullableDataReader rdr)
        {
            // An empty result set leaves the list empty without any error.
            while (rdr.Read())
            {
                // For the efficiency of the list, we used a constructor that allows the business not to load the rules
                // This means the data does not need to be validate against the rules.
                // This is used specifically only for when fetching data from the database, not from validating
                // user input.
                FuelMarkup checkRequirement = new FuelMarkup(rdr, true);

                // Add the business object to the list
                Add(checkRequirement);
            }
        }

        /// <summary>
        /// Inserts all new Fuel Markups listed within the collection list
        /// </summary>
        public void Update()
        {
            // This prevents the UI from showing objects that are being saved
            RaiseListChangedEvents = false;

            // Only new items are saved here. Edited existing items are left alone, and items
            // removed from the list are not deleted.
            foreach (var fuelMarkup in this)
            {
                if (fuelMarkup.IsNew)
                    fuelMarkup.Insert();
            }

            // This allows the UI to refresh after all objects have been saved
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Sets IsCurrent on every item with a matching ID and writes it straight away. If nothing
        /// matches, nothing is written. Making a general markup current clears the previous current
        /// one inside FuelMarkup.Update.
        /// </summary>
        public void Update(int fuelMarkupID, bool isCurrent)
        {
            // This prevents the UI from showing objects that are being saved
            RaiseListChangedEvents = false;

            foreach (var fuelMarkup in this)
            {
                if (fuelMarkup.FuelMarkupID == fuelMarkupID)
                {
                    // SetProperty is used here, so the change goes through the normal property
                    // path before the item is saved.
                    fuelMarkup.IsCurrent = isCurrent;
                    fuelMarkup.Update();
                }
            }

            // This allows the UI to refresh after all objects have been saved
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
