/*
 * Loads read-only lists of return reasons from `faster.TLReturnReasonGet`. The data portal chooses
 * a fetch overload by criteria type: none for every row, an ID for matching rows, and a bool to
 * filter on `IsObsolete`. Each fetch unlocks the list, adds one `TLReturnReasonInfo` per row, then
 * locks it again.
 */
using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;
using FASTER.Host.View;
using Csla;


namespace FASTER.Application.TableLookup
{
	[Serializable]
    public class TLReturnReasonInfoList : ReadOnlyListBase<TLReturnReasonInfoList, TLReturnReasonInfo>
	{
		#region authorization
		public static bool CanGetObject()
		{
			return true;
		}

		#endregion
      
		#region factory methods
		#region constructor
		private TLReturnReasonInfoList() { /* require use of factory methods */ }
		#endregion

		/// <summary>
		/// Returns every row the procedure yields when called with no parameters.
		/// </summary>
		public static TLReturnReasonInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLReturnReasonInfoList"));
			
			return DataPortal.Fetch<TLReturnReasonInfoList>();
		}

        /// <summary>
        /// `isObsolete` picks which rows are kept. For example, `false` returns only reasons whose
        /// `IsObsolete` is false.
        /// </summary>
        public static TLReturnReasonInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLReturnReasonInfoList"));
           
			return DataPortal.Fetch<TLReturnReasonInfoList>(isObsolete);
        }
		#endregion

        #region system level data access
        //retrieve existing object
        private void DataPortal_Fetch()
        {
            // Change events are switched off and the read-only lock lifted while loading, because
            // `ReadOnlyListBase` refuses `Add` while `IsReadOnly` is true. Both flags are restored
            // once the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLReturnReasonGet"))
                {
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                            Add(new TLReturnReasonInfo(rdr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        //retrieve existing object
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLReturnReasonGet"))
                {
                    // Passes the ID so the procedure returns only matching rows; an unmatched ID
                    // leaves the list empty rather than throwing.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnReasonID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
						{
							var info = new TLReturnReasonInfo(rdr);
                            Add(info);
						}
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        //retrieve existing object
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLReturnReasonGet"))
                {
					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
						{
							// The filter is applied in memory: the procedure returns every row,
							// and only those whose `IsObsolete` equals the criteria become items.
							if (rdr.GetBoolean("IsObsolete").Equals(criteria) )
							{
                                Add(new TLReturnReasonInfo(rdr));
							}
						}
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
		#endregion
    }
}
