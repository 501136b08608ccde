using System;
using FASTER.Application.Common;
using Csla;

namespace FASTER.Business.Asset
{
	/// <summary>
	/// IncomingAssetPmMeterCycleList (editable child list).
	/// </summary>
	/// <remarks>
	/// This class contains <see cref="IncomingAssetPmMeterCycle"/> business objects.
	/// </remarks>
	[Serializable]
    public class IncomingAssetPmMeterCycleList : Csla.BusinessListBase<IncomingAssetPmMeterCycleList, IncomingAssetPmMeterCycle>
	{
		#region New Methods
		/// <summary>
		/// The assetID argument is not used. New items all share the default key before they are
		/// saved, so a new item is added without the Contains check.
		/// </summary>
		public void AddPmMeterCycle(int assetID)
		{
			IncomingAssetPmMeterCycle vAssetPmMeterCycle = IncomingAssetPmMeterCycle.NewAssetPmMeterCycle();

			if (vAssetPmMeterCycle.IsNew || !Contains(vAssetPmMeterCycle))
			{
				Add(vAssetPmMeterCycle);
			}
		}

		internal static IncomingAssetPmMeterCycleList NewAssetPmMeterCycleList()
		{
			return new IncomingAssetPmMeterCycleList();
		}

		private IncomingAssetPmMeterCycleList()
		{
			MarkAsChild();
		}
		#endregion

        #region Data Access

        /// <summary>
        /// Inserts only items still marked new, with list-changed events turned off during the
        /// loop.
        /// </summary>
        internal void Insert()
        {
            this.RaiseListChangedEvents = false;
            foreach (IncomingAssetPmMeterCycle vAssetPmMeterCycle in this)
            {
                if (vAssetPmMeterCycle.IsNew) vAssetPmMeterCycle.Insert();
            }
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
