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
		/// The assetID argument is ignored. New items all share the default key before they are
		/// saved, so a new item is added without the Contains check.
		/// </summary>
		public void AddPmFuelCycle(int assetID)
		{
			IncomingAssetPmFuelCycle vAssetPmFuelCycle = IncomingAssetPmFuelCycle.NewAssetPmFuelCycle();

			if (vAssetPmFuelCycle.IsNew || !Contains(vAssetPmFuelCycle))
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
