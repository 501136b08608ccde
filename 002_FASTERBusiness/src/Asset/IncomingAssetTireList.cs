using System;
using System.Linq;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Child list of tires for an incoming asset; it is saved only through its parent.
    /// </summary>
    [Serializable()]
    public class IncomingAssetTireList : Csla.BusinessListBase<IncomingAssetTireList, IncomingAssetTire>
    {
        #region Business Methods

        /// <summary>
        /// Adds the tire.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        public void AddTire(int assetID)
        {
            // The assetID argument is not used; the item is a child object created through the
            // data portal, saved with the list's parent.
            var item = IncomingAssetTire.NewChildAssetTire();
            // The identity check uses AssetTireID, which is 0 for every new tire, so a new tire is
            // added without the Contains check.
            if (item.IsNew || !this.Contains(item))
            {
                this.Add(item);
            }
        }

        #endregion //Business Methods

        #region Factory Methods

        /// <summary>
        /// Creates the new asset tire list.
        /// </summary>
        /// <returns>IncomingAssetTireList.</returns>
        internal static IncomingAssetTireList NewAssetTireList()
        {
            return new IncomingAssetTireList();
        }

        #endregion //Factory Methods

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingAssetTireList"/> class.
        /// </summary>
        private IncomingAssetTireList()
        {
            // Marks the list as a child so it is saved with its parent, not by its own Save call.
            MarkAsChild();
        }

        #endregion //Constructor

        #region Data Access        

        /// <summary>
        /// Inserts the specified incoming asset ID.
        /// </summary>
        /// <param name="incomingAssetID">The incoming asset ID.</param>
        internal void Insert(int incomingAssetID)
        {
            // Events are turned off while items are saved; they come back on only if every insert
            // completes.
            this.RaiseListChangedEvents = false;

            foreach (IncomingAssetTire item in this)
            {
                // Only new tires are inserted; stored tires are not updated here.
                if (item.IsNew)
                {
                    item.Insert(incomingAssetID);
                }
            }

            this.RaiseListChangedEvents = true;
        }

        #endregion //Data Access
    }
}
