using System;
using System.Linq;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Child list of transmissions for an incoming asset; it is saved only through its parent.
    /// </summary>
    [Serializable()]
    public class IncomingAssetTransmissionList : Csla.BusinessListBase<IncomingAssetTransmissionList, IncomingAssetTransmission>
    {
        #region Business Methods

        /// <summary>
        /// Adds the transmission.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        public void AddTransmission(int assetID)
        {
            // The assetID argument is not used; the item is a child object created through the
            // data portal, saved with the list's parent.
            var item = IncomingAssetTransmission.NewChildAssetTransmission();
            // The identity check uses AssetTransmissionID, which is 0 for every new transmission,
            // so a new transmission is added without the Contains check.
            if (item.IsNew || !this.Contains(item))
            {
                this.Add(item);
            }
        }

        #endregion //Business Methods

        #region Factory Methods

        /// <summary>
        /// Creates the new asset transmission list.
        /// </summary>
        /// <returns>IncomingAssetTransmissionList.</returns>
        internal static IncomingAssetTransmissionList NewAssetTransmissionList()
        {
            return new IncomingAssetTransmissionList();
        }

        #endregion //Factory Methods

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingAssetTransmissionList"/> class.
        /// </summary>
        private IncomingAssetTransmissionList()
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

            foreach (IncomingAssetTransmission item in this)
            {
                // Only new transmissions are inserted; stored ones are not updated here.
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
