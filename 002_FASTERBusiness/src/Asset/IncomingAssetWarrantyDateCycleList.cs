using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// A simple BusinessListBase subclass showing the code expected for a list
    /// class containing IncomingByAll child objects.
    /// </summary>
    [Serializable()]
    public class IncomingAssetWarrantyDateCycleList : BusinessListBase<IncomingAssetWarrantyDateCycleList, IncomingAssetWarrantyDateCycle>
    {
        #region Constructors

        #region AddNewAssetMeter

        /// <summary>
        /// Add a new item to the collection
        /// </summary>
        public void AddWarrantyDateCycle(int assetID)
        {
            // The assetID argument is not used.
            IncomingAssetWarrantyDateCycle item = IncomingAssetWarrantyDateCycle.NewAssetWarrantyDateCycle();

            // A new item has IDs of zero, giving the identity 0:0 that every other new item has
            // too, so it is added without an identity check.
            Add(item);
        } //Add


        #endregion

        #endregion

        #region Factory Methods
        
        /// <summary>
        /// Factory method. Loads a <see cref="IncomingAssetWarrantyDateCycleList"/> collection.
        /// </summary>
        internal static IncomingAssetWarrantyDateCycleList NewAssetWarrantyDateCycleList()
        {
            return new IncomingAssetWarrantyDateCycleList();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingAssetWarrantyDateCycleList"/> class.
        /// </summary>
        /// <remarks>Do not use to create a Csla object. Use factory methods instead.</remarks>
        private IncomingAssetWarrantyDateCycleList()
        {
            // Child list, saved only through its owner calling Insert.
            MarkAsChild();
        } //NewAssetWarrantyDateCycleList

        #endregion

        #region Data Access

        /// <summary>
        /// Inserts the new date cycles in the collection.
        /// </summary>
        internal void Insert()
        {
            //Suspend list change events while saving
            RaiseListChangedEvents = false;

            foreach (IncomingAssetWarrantyDateCycle item in this)
            {
                // Only new items are inserted; this list has no update path for changed items.
                if (item.IsNew)
                {
                    item.Insert();
                } //if
            } //foreach

            //Reset event raising for list changes
            RaiseListChangedEvents = true;

        } //Insert

        #endregion
    } //IncomingAssetWarrantyDateCycleList
} //Asset
