using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// A simple BusinessListBase subclass showing the code expected for a list
    /// class containing IncomingByAll child objects.
    /// </summary>
    [Serializable()]
 public class IncomingAssetWarrantyCycleList : BusinessListBase<IncomingAssetWarrantyCycleList, IncomingAssetWarrantyCycle>
    {


        #region Attribute Properties

        #region Warranty Meter Cycle Object Properties

        #endregion

        #endregion  Attribute Properties


        #region Constructors

        #region AddNewAssetMeter

        /// <summary>
        /// Add a new item to the collection
        /// </summary>
        public void AddWarrantyCycle(int assetID)
        {
            // The assetID argument is not used; the new cycle is created without it.
            IncomingAssetWarrantyCycle item = IncomingAssetWarrantyCycle.NewAssetWarrantyCycle();
                        
            // Identity is the warranty ID, which is zero for every new cycle, so a new cycle is
            // added without the Contains check.
            if (item.IsNew || !this.Contains(item))
                Add(item);
        } //Add
     

        #endregion

        #endregion

        #region Factory Methods
       
     

        /// <summary>
        /// Factory method. Loads a <see cref="IncomingAssetWarrantyCycleList"/> collection.
        /// </summary>
        internal static IncomingAssetWarrantyCycleList NewAssetWarrantyList()
        {
            return new IncomingAssetWarrantyCycleList();
        }

 
        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingAssetWarrantyCycleList"/> class.
        /// </summary>
        /// <remarks>Do not use to create a Csla object. Use factory methods instead.</remarks>
        private IncomingAssetWarrantyCycleList()
        {
            // Marked as child so it is saved only through its parent's Insert and Update calls.
            MarkAsChild();
        } 

        #endregion

        #region Data Access

         /// <summary>
        /// Fetches the cycles of the specified asset warranty.
        /// </summary>
        /// <param name="assetWarrantyID">The asset warranty identifier.</param>
        /// <exception cref="ObjectDisposedException">An ObjectDisposedException inherits from InvalidOperationException and is thrown when an attempt is made to use an object that has been disposed.</exception>
        internal void Fetch(int assetWarrantyID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyCyclesGetAllByAssetWarrantyID"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes a child marked old, so it will only be saved by
                            // Update when dirty.
                            this.Add(new IncomingAssetWarrantyCycle(dr));
                        } //while
                    } //using
                } //using
            } //using


        } //Fetch


        /// <summary>
        /// Inserts the new cycles for the specified asset warranty.
        /// </summary>
        /// <param name="assetWarrantyID">The asset warranty identifier.</param>
        /// <param name="incomingAssetMeterList">The incoming asset meter list.</param>
        internal void Insert(int assetWarrantyID, IncomingAssetMeterList incomingAssetMeterList)
        {
            //Suspend list change events while saving
            RaiseListChangedEvents = false;

            // Only new items are inserted; changed existing items are left for Update.
            foreach (IncomingAssetWarrantyCycle item in this)
            {
                if (item.IsNew)
                {
                    item.Insert(assetWarrantyID, incomingAssetMeterList);
                } //if
            } //foreach

            //Reset event raising for list changes
            RaiseListChangedEvents = true;

        } //Insert

        /// <summary>
        /// Updates the changed cycles for the specified asset warranty.
        /// </summary>
        /// <param name="assetWarrantyID">The asset warranty identifier.</param>
        internal void Update(int assetWarrantyID)
        {
            RaiseListChangedEvents = false;

            foreach (IncomingAssetWarrantyCycle item in this)
            {
                // IsDirty is also true for new items, so calling Update on a list holding unsaved
                // cycles would send them to the update procedures.
                if (item.IsDirty)
                {
                    item.Update(assetWarrantyID);
                } //if
            } //foreach

            // Events are turned back on only if every item update finishes; an exception leaves
            // them off.
            RaiseListChangedEvents = true;
        } //Update
      

        #endregion
    }//IncomingAssetWarrantyCycleList
} //Asset
