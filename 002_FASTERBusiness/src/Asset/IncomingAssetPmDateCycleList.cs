using System;
using FASTER.Application.Common;
using Csla;

namespace FASTER.Business.Asset
{
	/// <summary>
	/// IncomingAssetPmDateCycleList (editable child list).
	/// </summary>
	/// <remarks>
	/// This class contains <see cref="IncomingAssetPmDateCycle"/> business objects.
	/// </remarks>
	[Serializable]
	public class IncomingAssetPmDateCycleList : Csla.BusinessListBase<IncomingAssetPmDateCycleList, IncomingAssetPmDateCycle>
	{
		#region New Methods
		/// <summary>
		/// Builds one new cycle through the factory and adds it; new items all share the default
		/// key, so a new item is added without the Contains check. The assetID argument is not used
		/// here, so the new item keeps default property values until the caller sets them.
		/// </summary>
		public void AddPmDateCycle(int assetID)
		{
			IncomingAssetPmDateCycle vAssetPmDateCycle = IncomingAssetPmDateCycle.NewAssetPmDateCycle();

			if (vAssetPmDateCycle.IsNew || !Contains(vAssetPmDateCycle))
			{
				Add(vAssetPmDateCycle);
			}
		}

		internal static IncomingAssetPmDateCycleList NewAssetPmDateCycleList()
		{
			return new IncomingAssetPmDateCycleList();
		}

		private IncomingAssetPmDateCycleList()
		{
			MarkAsChild();
		}
		#endregion

        #region Data Access

        /// <summary>
        /// Sends only items still marked new to the database. Items loaded from a reader are marked
        /// old and are skipped. List-changed events are switched off during the loop and back on
        /// afterwards.
        /// </summary>
        internal void Insert()
        {
            this.RaiseListChangedEvents = false;
            foreach (IncomingAssetPmDateCycle vAssetPmDateCycle in this)
            {
                if (vAssetPmDateCycle.IsNew) vAssetPmDateCycle.Insert();
            }
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
