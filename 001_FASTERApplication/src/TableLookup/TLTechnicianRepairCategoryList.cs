/*
 * Holds the editable TLTechnicianRepairCategory children for one technician, or for all rows, and
 * saves them together. Fetched items are built as old children, so saving the list runs each
 * item's Child_ insert, update or delete method through CSLA's child handling and passes along the
 * list's EnableDeadlockRetry flag.
 */
namespace FASTER.Application.TableLookup
{
	using System;
	using System.Data;
	using Csla;
	using FASTER.Application.Common;

	[Serializable()]
	public class TLTechnicianRepairCategoryList : BusinessListBase<TLTechnicianRepairCategoryList, TLTechnicianRepairCategory>
	{
        /// <summary>
        /// Defaults to true. DataPortal_Update passes this value to each child's save method, which
        /// sets the child's own flag before its command runs.
        /// </summary>
        public bool EnableDeadlockRetry { get; set; } = true;

		#region Constructors
		private TLTechnicianRepairCategoryList()
		{
			/* Force use of factory methods. */
		}
		#endregion

		#region Factory Methods

		public static TLTechnicianRepairCategoryList NewTLTechnicianRepairCategoryList()
		{
			return DataPortal.Create<TLTechnicianRepairCategoryList>();
		}
        public static TLTechnicianRepairCategoryList Get(int technicianID)
		{
            return DataPortal.Fetch<TLTechnicianRepairCategoryList>(technicianID);
		}

		#endregion

		#region Data Access

        public static TLTechnicianRepairCategoryList Get()
        {
            return DataPortal.Fetch<TLTechnicianRepairCategoryList>();
        }

		[RunLocal()]
		protected override void DataPortal_Create()
		{
		}

		/// <summary>
		/// Calling Child_Update with a parameter forwards it to each child's Child_Insert,
		/// Child_Update or Child_DeleteSelf, depending on whether that child is new, changed or
		/// deleted.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                Child_Update(EnableDeadlockRetry);
            }
		}

        /// <summary>
        /// Fills the list with one child per row for the given technician, and new
        /// TLTechnicianRepairCategory(dr, true) marks each item as old and as a child. List-changed
        /// events are off while rows are added and turned back on afterwards.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
		{
			this.RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryGet"))
				{
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", criteria));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
						{
							this.Add(new TLTechnicianRepairCategory(dr,true));
						}
					}
				}
			}

			this.RaiseListChangedEvents = true;
		}
        /// <summary>
        /// Works like the technician fetch but sends no filter parameter.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLTechnicianRepairCategory(dr,true));
                        }
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }
		#endregion
	}
}
