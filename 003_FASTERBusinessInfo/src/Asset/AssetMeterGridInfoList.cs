using System;
using System.Security;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Asset
{
	/// <summary>
	/// AssetMeterGridInfoList (read only list).<br/>
	/// This is a generated base class of <see cref="AssetMeterGridInfoList"/> business object.
	/// </summary>
	[Serializable]
	public class AssetMeterGridInfoList : ReadOnlyListBase<AssetMeterGridInfoList, AssetMeterGridInfo>
	{
       #region Business Methods
		#region Factory Methods

		/// <summary>
		/// Private so instances come only through GetInfoList and the data portal.
		/// </summary>
		private AssetMeterGridInfoList()
		{ /* require use of factory methods */ }

		/// <summary>
		/// Checks whether the current user may fetch the list.
		/// </summary>
		/// <returns><c>true</c> if the list may be fetched.</returns>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Factory method. Returns a read only list object with the filtered data.
		/// </summary>
		/// <param name="assetID">AssetID parameter of the AssetMeterGridInfoList to fetch.</param>
		/// <param name="pageIndex">PageIndex parameter of the AssetMeterGridInfoList to fetch.</param>
		/// <param name="pageSize">PageSize parameter of the AssetMeterGridInfoList to fetch.</param>
		/// <param name="sortExpression">SortExpression parameter of the AssetMeterGridInfoList to fetch.</param>
		/// <returns>A reference to the fetched <see cref="AssetMeterGridInfoList"/> object.</returns>
		public static AssetMeterGridInfoList GetInfoList(int assetID,int pageIndex,int pageSize,string sortExpression)
		{
			// CanGetObject currently always returns true, so this check only throws if that method
			// changes.
			if (!AssetMeterGridInfoList.CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterGridInfoList"));

			return DataPortal.Fetch<AssetMeterGridInfoList>(new Criteria(assetID, pageIndex, pageSize, sortExpression, false));
        }
		#endregion
		#region Data Access
		/// <summary>
		/// Criteria used to filter and page the AssetMeterGridInfoList collection.
		/// </summary>
		[Serializable]
		private class Criteria 
		{
			private readonly int _assetID;
			private int _pageIndex;
			private int _pageSize;
			private string _sortExpression;
			/// <summary>
			/// Always false from GetInfoList, and DataPortal_Fetch never sends it to the procedure.
			/// </summary>
			private bool _partIssueCostOnly;

			public int AssetID
			{
				get { return _assetID; }
			}

			public int PageIndex
			{
				get { return _pageIndex; }
				set { _pageIndex = value; }
			}

			public int PageSize
			{
				get { return _pageSize; }
				set { _pageSize = value; }
			}

			public string SortExpression
			{
				get { return _sortExpression; }
				set { _sortExpression = value; }
			}

			public bool PartIssueCostOnly
			{
				get { return _partIssueCostOnly; }
				set { _partIssueCostOnly = value; }
			}

			public Criteria(int assetID,int pageIndex,int pageSize,string sortExpression,bool partIssueCostOnly)
			{
				_assetID = assetID;
				_pageIndex = pageIndex;
				_pageSize = pageSize;

				// An empty sort expression is not stored, so the field stays null and the
				// procedure receives a null sort rather than an empty string.
				if (sortExpression != string.Empty)
					_sortExpression = sortExpression;

				_partIssueCostOnly = partIssueCostOnly;
			}
		}

		private void DataPortal_Fetch(Criteria criteria)
		{
			// Adds happen with list-changed events off and the read-only lock lifted, and both are
			// restored at the end, so bound grids see one finished list. An exception from the
			// reader leaves them in the loading state.
			this.RaiseListChangedEvents = false;
			IsReadOnly = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Faster.AssetMeterGridGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PageSize", criteria.PageSize));
                    // PageIndex is passed to the parameter named PageNum, so whether it counts
                    // from zero or one is decided by the procedure.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PageNum", criteria.PageIndex));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_SortExpression", criteria.SortExpression));

                    // One row becomes one AssetMeterGridInfo, in the order the procedure returns
                    // them. An empty result gives an empty list, not null.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetMeterGridInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

		/// <summary>
		/// TotalRecords returns the total records.
		/// </summary>
		/// <param name="assetID">AssetID</param>
		/// <returns>TotalRecords</returns>
		public static int GetTotalRecords(int assetID)
        {
            // Counts all meters of the asset regardless of page, so a grid can work out its page
            // count, for example 45 meters at 20 per page gives 3 pages.
            return DataPortal.Execute<TotalRecordsCommand>(new TotalRecordsCommand(assetID)).TotalRecords;
		}


		/// <summary>
		/// Fetches the total number of meter records of an asset from the database.
		/// </summary>
		[Serializable]
		private class TotalRecordsCommand : CommandBase<TotalRecordsCommand>
		{
			private readonly int _assetID;
			private int _totalRecords;

			public int AssetID
			{
				get { return _assetID; }
			}

			public int TotalRecords
			{
				get { return _totalRecords; }
			}

			public TotalRecordsCommand(int assetID)
			{
				_assetID = assetID;
			}

			/// <summary>
			/// Executes the stored procedure and reads the total record count.
			/// </summary>
			protected override void DataPortal_Execute()
			{
                  using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                  {
                      // Both the list and the count call this procedure, so a change to its
                      // parameters or result shape touches both.
                      using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Faster.AssetMeterGridGet"))
                      {
                          cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", _assetID));
                          // The same procedure that serves the grid is called here with the total
                          // flag and no paging or sort, and only its first scalar is read.
                          cmd.Parameters.Add(mgr.CreateParameter("@p_GetTotalRecords", true));
                          var t = cmd.ExecuteScalar();
                          // A null scalar leaves the count at zero. A DBNull result or a non-int
                          // value, such as a bigint, fails this cast.
                          if(t !=null)
                          {
                          _totalRecords = (int)t; 
                          }
                      }
                  }
            }
           
		}
		#endregion
        #endregion
	}
}
