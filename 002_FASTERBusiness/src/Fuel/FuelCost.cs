/*
 * Holds one vendor fuel cost entry (vendor fuel, cost, date, unit and pump) as a CSLA child
 * business object and writes it to the database. Values are registered as static CSLA properties
 * and stored in CSLA's field manager, with the date kept in UTC and shown in local time. An
 * internal factory loads the values once, and a later Insert call stamps the current user into
 * both audit fields before sending everything to the faster.FuelCostInsert stored procedure.
 * Because the constructors mark the object as a child, it is saved through a parent rather than on
 * its own.
 */
namespace FASTER.Business.Fuel
{
    using System;
    using System.Data;
    using System.Security;

    using Csla;

    using FASTER.Application;
    using FASTER.Application.Common;
    using FASTER.Application.Security;

    /// <summary>
    /// Represents a single vendor fuel cost entry.
    /// </summary>
    public class FuelCost : BusinessBase<FuelCost>
    {
        #region Business Properties and Methods       
        private static readonly PropertyInfo<int> VendorFuelIDProperty = RegisterProperty<int>(typeof(FuelCost), new PropertyInfo<int>(nameof(VendorFuelID), "Vendor Fuel ID"));
        
        /// <summary>
        /// Gets and sets the Vendor Fuel ID
        /// </summary>
        public int VendorFuelID
        {
            get { return GetProperty(VendorFuelIDProperty); }
            set { SetProperty(VendorFuelIDProperty, value); }
        }

        private static readonly PropertyInfo<decimal> VendorFuelCostProperty = RegisterProperty<decimal>(typeof(FuelCost), new PropertyInfo<decimal>(nameof(VendorFuelCost), "Vendor Fuel Cost"));

        /// <summary>
        /// Gets and sets the Vendor Fuel Cost
        /// </summary>
        public decimal VendorFuelCost
        {
            get { return GetProperty(VendorFuelCostProperty); }
            set { SetProperty(VendorFuelCostProperty, value); }
        }

        /// <summary>
        /// The backing value is always UTC, and the property converts at its edges.
        /// </summary>
        private static readonly PropertyInfo<DateTime> FuelCostDateProperty = RegisterProperty<DateTime>(typeof(FuelCost), new PropertyInfo<DateTime>(nameof(FuelCostDate), "Fuel Cost Date"));

        public DateTime FuelCostDate
        {
            // Setting a local time stores its UTC equivalent, and reading it back converts that
            // stored UTC value to local again.
            get { return Function.ToLocalTime(GetProperty(FuelCostDateProperty)); }
            set { SetProperty(FuelCostDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<int> UnitIDProperty = RegisterProperty<int>(typeof(FuelCost), new PropertyInfo<int>(nameof(UnitID), "Unit ID"));

        /// <summary>
        /// Gets and sets the Unit ID
        /// </summary>
        public int UnitID
        {
            get { return GetProperty(UnitIDProperty); }
            set { SetProperty(UnitIDProperty, value); }
        }

        private static readonly PropertyInfo<int> VendorFuelSitePumpIDProperty = RegisterProperty<int>(typeof(FuelCost), new PropertyInfo<int>(nameof(VendorFuelSitePumpID), "Vendor Fuel Site Pump ID"));

        /// <summary>
        /// Gets and sets the Vendor Fuel Site Pump ID
        /// </summary>
        public int VendorFuelSitePumpID
        {
            get { return GetProperty(VendorFuelSitePumpIDProperty); }
            set { SetProperty(VendorFuelSitePumpIDProperty, value); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(FuelCost), new PropertyInfo<int>(nameof(CreatedUserID), "CreatedUserID"));

        /// <summary>
        /// Has no setter, so its only value comes from the LoadProperty call in Insert; until then
        /// it reads as 0.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(FuelCost), new PropertyInfo<int>(nameof(ModifiedUserID), "ModifiedUserID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Override this method to return a unique identifying value for this object.
        /// <para>
        /// Normally you will override this method in concert with overriding
        /// the <see cref="BusinessBase.ToString">ToString</see> method.
        /// </para>
        /// </summary>
        /// <returns>A unique identifying value.</returns>
        protected override Object GetIdValue()
        {
            // Joins the five data values with colons, for example "7:3.25:<stored date>:12:4". The
            // date is the raw stored UTC value, not the local one from FuelCostDate. Two entries
            // holding identical values therefore get the same id.
            return $"{ReadProperty(VendorFuelIDProperty)}:{ReadProperty(VendorFuelCostProperty)}:{ReadProperty(FuelCostDateProperty)}:{ReadProperty(UnitIDProperty)}:{ReadProperty(VendorFuelSitePumpIDProperty)}"; 
        }

        /// <summary>
        /// Determines whether the calling user can create an instance of this object.
        /// </summary>
        public static bool CanAddObject()
        {
            // No permission check is made, so every caller may create an entry.
            return true;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="FuelCost"/> class.
        /// </summary>
        private FuelCost()
        { 
            // Marking the object as a child makes CSLA treat it as part of a parent's graph, so it
            // cannot be saved directly.
            MarkAsChild(); 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelCost"/> class.
        /// </summary>
        private FuelCost(int vendorFuelID, decimal fuelCost, DateTime fuelCostDate, int unitID, int vendorFuelSitePumpID)
        {
            MarkAsChild();
            // LoadProperty sets field values without running rules or raising change
            // notifications.
            LoadProperty(VendorFuelIDProperty, vendorFuelID);
            LoadProperty(VendorFuelCostProperty, fuelCost);
            // Converting here matches what the FuelCostDate setter stores, so the date is held in
            // UTC however the object was filled.
            LoadProperty(FuelCostDateProperty, Function.ToUtc(fuelCostDate));
            LoadProperty(UnitIDProperty, unitID);
            LoadProperty(VendorFuelSitePumpIDProperty, vendorFuelSitePumpID);
        }

        /// <summary>
        ///Factory method to create a new <see cref="FuelCost"/> object.
        /// </summary> 
        internal static FuelCost NewFuelCost(int vendorFuelID, decimal fuelCost, DateTime fuelCostDate, int unitID, int vendorFuelSitePumpID)
        {
            // Internal, so only code in this assembly, such as a parent list, can create entries.
            return new FuelCost(vendorFuelID, fuelCost, fuelCostDate, unitID, vendorFuelSitePumpID);
        }
        #endregion
        #region Data Access
        internal void Insert()
        {

            // Both audit fields must be loaded before the parameters below read them, and they get
            // the same current user because this is a first insert.
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelCostInsert"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_UnitID", ReadProperty(UnitIDProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_VendorFuelID", ReadProperty(VendorFuelIDProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_FuelCost", ReadProperty(VendorFuelCostProperty)));
                    // Sends the stored UTC value, not the local value that FuelCostDate returns.
                    command.Parameters.Add(ctx.CreateParameter("@p_FuelCostDate", ReadProperty(FuelCostDateProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
                    // Output parameters for the created and modified dates, which this method does
                    // not read back after execution.
                    command.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    command.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
                    command.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSitePumpID", ReadProperty(VendorFuelSitePumpIDProperty)));
                    // ExecuteNonQuery returns the number of affected rows, which is passed on with
                    // an error resource and this object for Function.CheckRowsAffected to judge.
                    int returendValue = command.ExecuteNonQuery();
                    Function.CheckRowsAffected(returendValue, false, ExceptionResources.FuelCostListNew, this);

                }
            }
        }
        #endregion
    }
}
