/*
 * Holds the date cycle history of one PM history record as a child collection.
 * GetPmDateCycle_HistList fetches rows by Pm_HistID and loads each as an old PmDateCycle_Hist. Add
 * and Update merge new values by the pair Pm_HistID and DateCycleID, and carry the DoneAt date
 * along with the other cycle values.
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
	public class PmDateCycle_HistList : BusinessListBase<PmDateCycle_HistList, PmDateCycle_Hist>
	{
        /// <summary>
        /// Always returns true, so GetPmDateCycle_HistList never throws its security exception.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
		#region Constructor

		private PmDateCycle_HistList()
		{
			// Marked as a child list, so it is saved through its parent.
			MarkAsChild();
		}

        internal static PmDateCycle_HistList NewPmDateCycle_HistList()
        {
            return DataPortal.CreateChild<PmDateCycle_HistList>();
        } 
        

        internal static PmDateCycle_HistList GetPmDateCycle_HistList(Int32 pmHistID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PmDateCycle_HistList"));
            }

            return DataPortal.Fetch<PmDateCycle_HistList>(pmHistID);
        }  
 
		#endregion

		#region Data Access

		private void DataPortal_Fetch(int criteria) 
		{
			// Change events stay off while the reader loads items and are restored afterwards.
			RaiseListChangedEvents = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.PmDateCycle_HistGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_Pm_HistID", criteria));
					 
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
                            // Each row is loaded and marked old, so history items that are not
                            // edited are not written back.
                            PmDateCycle_Hist obj = PmDateCycle_Hist.NewPmDateCycle_Hist(dr);
                             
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
        public void Update(Int32 pmHistID, Int32 dateCycleID, DateTime previousDue, DateTime nextDue, Int32 cycleLength, DateTime? doneAt)
        {
            // Every item matching both Pm_HistID and DateCycleID gets the new values; a null
            // doneAt clears DoneAt. When nothing matches, the list is left unchanged.
            foreach (PmDateCycle_Hist item in this)
            {
                if (pmHistID.Equals(item.Pm_HistID))
                {
                    if (dateCycleID.Equals(item.DateCycleID))
                    {
                        item.PreviousDue = previousDue;
                        item.NextDue = nextDue;
                        item.CycleLength = cycleLength;
                        item.DoneAt = doneAt;
                    }
                }
            }
        }

        /// <summary>
        /// Update existing or add new item in Collection list
        /// </summary>  
        public void Add(Int32 pmHistID, Int32 dateCycleID, DateTime previousDue, DateTime nextDue, Int32 cycleLength, DateTime? doneAt)
        {
            // Example: with (7, 2) present, Add(7, 2, ...) discards the candidate and updates that
            // item through Update, while Add(7, 3, ...) appends the candidate as a new item for
            // Child_Insert.
            PmDateCycle_Hist newPmDateCycle_Hist = PmDateCycle_Hist.NewPmDateCycle_Hist();
            newPmDateCycle_Hist.Pm_HistID = pmHistID;
            newPmDateCycle_Hist.DateCycleID = dateCycleID;
            newPmDateCycle_Hist.PreviousDue = previousDue;
            newPmDateCycle_Hist.NextDue = nextDue;
            newPmDateCycle_Hist.CycleLength = cycleLength;
            newPmDateCycle_Hist.DoneAt = doneAt;

            if (Exists(newPmDateCycle_Hist).Equals(false))
            {
                this.Add(newPmDateCycle_Hist);
            }
            else
            {
                Update(pmHistID, dateCycleID, previousDue, nextDue, cycleLength, doneAt);
            }
        }

        public bool Exists(PmDateCycle_Hist item)
        {
            // Returns true at the first item matching both keys, and false for an empty list or
            // when nothing matches.
            using (IEnumerator<PmDateCycle_Hist> i = GetEnumerator())
            {
                while (i.MoveNext())
                {
                    PmDateCycle_Hist itm = i.Current;

                    if (item.Pm_HistID.Equals(itm.Pm_HistID))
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
