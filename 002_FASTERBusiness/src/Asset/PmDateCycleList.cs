/*
 * Holds the date cycles of one asset PM as a child collection. GetPmDateCycleList fetches the rows
 * for a PM id and turns each into an old PmDateCycle. Add and Update then merge new values by the
 * pair AssetPmID and DateCycleID, so going through Add never puts a second item with the same pair
 * into the list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Transactions;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.XPath;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Equivalence;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{ 
	[Serializable()]
	public class PmDateCycleList : BusinessListBase<PmDateCycleList, PmDateCycle>
	{

        /// <summary>
        /// Always returns true, so the check in GetPmDateCycleList never throws.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
		#region Constructor

		private PmDateCycleList()
		{
			// Marked as a child so the list is saved through its parent rather than on its own.
			MarkAsChild();
		}
        internal static PmDateCycleList NewPmDateCycleList()
        {
            return DataPortal.CreateChild<PmDateCycleList>();
        }

        internal static PmDateCycleList GetPmDateCycleList(Int32 pmID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PmDateCycleList"));
            }
            return DataPortal.Fetch<PmDateCycleList>(pmID);
        }  
		#endregion

		#region Data Access

		private void DataPortal_Fetch(int criteria) 
		{
			// List change events are turned off while rows are added and turned back on once the
			// reader is done.
			RaiseListChangedEvents = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDateCycleGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteria));
 
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{ 
							 
							// Each row becomes an existing, unchanged item, so a later save leaves
							// it alone unless it is edited.
							PmDateCycle obj = PmDateCycle.NewPmDateCycle(dr);
							this.Add(obj);
						}
					}
				}
			}

			RaiseListChangedEvents = true;
		}

        /// <summary>
        /// Update existing item in Collection list
        /// </summary>  
        public void Update( Int32 assetPmID, Int32 dateCycleID, DateTime previousDue, DateTime nextDue, Int32 cycleLength)
        {
            // Sets every item whose AssetPmID and DateCycleID both match; the setters mark the
            // item dirty and store the dates in UTC form. When nothing matches, the list is left
            // unchanged.
            foreach (PmDateCycle item in this)
            {
                if (assetPmID.Equals(item.AssetPmID))
                {
                    if (dateCycleID.Equals(item.DateCycleID))
                    {
                        item.PreviousDue = previousDue;
                        item.NextDue = nextDue;
                        item.CycleLength = cycleLength;
                    }
                }
            }  
			  
        }

        /// <summary>
        /// Update existing or add new item in Collection list
        /// </summary>  
        public void Add(Int32 assetPmID, Int32 dateCycleID, DateTime previousDue, DateTime nextDue, Int32 cycleLength)
        {
            // Builds a candidate first. If its key pair is absent the candidate is appended as
            // new; otherwise it is dropped and the existing item is updated instead. Example: with
            // (5, 1) in the list, Add(5, 1, ...) updates that item, while Add(5, 2, ...) appends a
            // new one.
            PmDateCycle newPmDateCycle = PmDateCycle.NewPmDateCycle();
            newPmDateCycle.AssetPmID = assetPmID;
            newPmDateCycle.DateCycleID = dateCycleID;
            newPmDateCycle.PreviousDue = previousDue;
            newPmDateCycle.NextDue = nextDue;
            newPmDateCycle.CycleLength = cycleLength;

            if (Exists(newPmDateCycle).Equals(false))
            {
                this.Add(newPmDateCycle);
            }
            else
            {
                Update( assetPmID,  dateCycleID,  previousDue, nextDue,  cycleLength);
            }
        }

        public bool Exists(PmDateCycle item)
        {
            // Linear scan that stops at the first item matching both keys; an empty list or no
            // match gives false.
            using (IEnumerator<PmDateCycle> i = GetEnumerator())
            {
                while (i.MoveNext())
                {
                    PmDateCycle itm = i.Current;

                    if (item.AssetPmID.Equals(itm.AssetPmID))
                    {
                        if (item.DateCycleID.Equals(itm.DateCycleID))
                        {
                            return true;
                        }
                    }  
                }
            }
            return false;
        }
		#endregion
	}
}
