/*
 * Holds all warranties of one part, loaded together by part id and saved as a unit. Each row
 * becomes a PartWarranty built by its reader constructor, and saving the list hands each child to
 * its own insert or update.
 */
#region Using

using System;
using Csla;
using FASTER.Application.Common;
using System.Data;

#endregion

namespace FASTER.Business.Part
{
	/// <summary>
	/// PartWarrantyList
	/// </summary>
    [Serializable]
    public class PartWarrantyList : BusinessListBase<PartWarrantyList, PartWarranty>
	{
		#region Constructor
		
		private PartWarrantyList(){}
		
		#endregion
		
		#region Factory Methods
		
		public static PartWarrantyList NewPartWarrantyList()
        {
            return DataPortal.Create<PartWarrantyList>();
        }
		
		public static PartWarrantyList GetPartWarrantyList(int partID)
		{
            return DataPortal.Fetch<PartWarrantyList>(partID);
        }

        #endregion

        #region Data Access
        [RunLocal]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // base.Child_Update saves each child while the manager opened above is in use,
                // inside one transaction scope.
                base.Child_Update();
            }
        }

		private void DataPortal_Fetch(int criteria)
		{
            // List-change events are off while rows are added, so listeners are not notified once
            // per row; they are turned back on after loading.
            RaiseListChangedEvents = false;
            
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper  cm = ctx.CreateCommand( CommandType.StoredProcedure, "Inventory.PartWarrantyGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));
                    using (var dr = new NullableDataReader(cm.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new PartWarranty(dr));
                        }
                    }
                }

            }
        
            RaiseListChangedEvents = true;
		}

		#endregion
	}
}
