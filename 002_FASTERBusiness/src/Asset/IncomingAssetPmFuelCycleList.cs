using System;
using FASTER.Application.Common;
using Csla;

namespace FASTER.Business.Asset
{
	/// <summary>
	/// IncomingAssetPmFuelCycleList (editable child list).
	/// </summary>
	/// <remarks>
	/// This class contains <see cref="IncomingAssetPmFuelCycle"/> business objects.
	/// </remarks>
	[Serializable]
	public class IncomingAssetPmFuelCycleList : Csla.BusinessListBase<IncomingAssetPmFuelCycleList, IncomingAssetPmFuelCycle>
	{
		#region New Methods
		/// <summary>
		/// Same pattern as the other cycle lists. The assetID argument is ignored, and an item
		/// whose key equals one already in the list is not added again.
		/// </summary>
		public void AddPmFuelCycle(int assetID)
		{
			IncomingAssetPmFuelCycle vAssetPmFuelCycle = IncomingAssetPmFuelCycle.NewAssetPmFuelCycle();

			if (!Contains(vAssetPmFuelCycle))
			{
				Add(vAssetPmFuelCycle);
			}
		}

		internal static IncomingAssetPmFuelCycleList NewAssetPmFuelCycleList()
		{
			return new IncomingAssetPmFuelCycleList();
		}

		private IncomingAssetPmFuelCycleList()
		{
			MarkAsChild();
		}
		#endregion

        #region Data Access

        /// <summary>
        /// Inserts only items still marked new. List-changed events are suppressed while the loop
        /// runs.
        /// </summary>
        internal void Insert()
        {
            this.RaiseListChangedEvents = false;
            foreach (IncomingAssetPmFuelCycle vAssetPmFuelCycle in this)
            {
                if (vAssetPmFuelCycle.IsNew) vAssetPmFuelCycle.Insert();
            }
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
