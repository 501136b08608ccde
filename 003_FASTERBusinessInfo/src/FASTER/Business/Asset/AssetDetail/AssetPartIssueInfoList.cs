/*
 * Fetches one page of read-only part issues for an asset, and separately the total row count, from
 * the stored procedure faster.AssetPartIssueGet. GetInfoList wraps asset, page and sort in a
 * criteria object and hands it to DataPortal.Fetch, which calls DataPortal_Fetch to fill the list.
 * GetTotalRecords runs a separate command object against the same procedure with the total-records
 * flag set. A pager needs both calls, made with the same asset ID.
 */
using System;
using Csla;
using System.Data;
using FASTER.Application.Common;
using System.Web;

namespace FASTER.Business.Asset.AssetDetail
{
  /// <summary>
  /// Class to represent a collection of read only Asset Part Issue Info
  /// </summary>

  [Serializable()]
  public class AssetPartIssueInfoList : ReadOnlyListBase<AssetPartIssueInfoList, AssetPartIssueInfo>
  {
    #region Criteria

    /// <summary>
    /// Criteria passed through the CSLA data portal; it is Serializable so it can cross to a remote
    /// portal.
    /// </summary>
    [Serializable()]
    class CriteriaPartIsssue
    {
      private readonly int _assetID;
      private int _pageIndex;
      private int _pageSize;
      private string _sortExpression;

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

      public CriteriaPartIsssue(int assetID, int pageIndex, int pageSize, string sortExpression)
      {
        _assetID = assetID;
        _pageIndex = pageIndex;
        _pageSize = pageSize;
	      // An empty sort string leaves _sortExpression null, and a null argument is stored as
	      // null, so both reach @p_SortExpression as null. A value such as "PartNumber DESC" is
	      // passed through unchanged.
	      if(sortExpression != string.Empty)
	      {
          _sortExpression = sortExpression;
        }
      }
    }
    #endregion

    private AssetPartIssueInfoList()
    { 
      /* This is required by CSLA for serialization and MUST be private*/
    }

    #region Authorization

    /// <summary>
    /// Currently grants access to every caller, so the check in GetInfoList never throws.
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    }

    #endregion
    #region Factory Methods

    /// <summary>
    /// Static Method to retrieve a AssetPartIssueInfoList object
    /// </summary>
    public static AssetPartIssueInfoList GetInfoList(int assetID, int pageIndex, int pageSize, string sortExpression)
    {
      if (!AssetPartIssueInfoList.CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPartIssueInfoList"));

      // DataPortal.Fetch chooses the private DataPortal_Fetch overload whose parameter type
      // matches this criteria type.
      return DataPortal.Fetch<AssetPartIssueInfoList>(new CriteriaPartIsssue( assetID, pageIndex, pageSize, sortExpression));
    }
    #endregion

    #region Data Access Portal

    /// <summary>
    ///  Called when datportal_fetch is executed
    /// </summary>
    /// <param name="criteria"></param>
    private void DataPortal_Fetch(CriteriaPartIsssue criteria)
    {
      // Turning off change notifications and the read-only lock lets Add work during loading; both
      // are restored once every row has been added.
      RaiseListChangedEvents = false;
      IsReadOnly = false;

      using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetPartIssueGet"))
        {
          cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", criteria.AssetID));
          cmd.Parameters.Add(connectionManager.CreateParameter("@p_PageSize", criteria.PageSize));
          // PageIndex is sent unchanged as @p_PageNum, so its base, zero or one, is whatever the
          // procedure expects.
          cmd.Parameters.Add(connectionManager.CreateParameter("@p_PageNum", criteria.PageIndex));
          cmd.Parameters.Add(connectionManager.CreateParameter("@p_SortExpression", criteria.SortExpression));

          //Get data
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // Adds one item per returned row in the procedure's order; no sorting or paging is
            // done on the client side.
            while (dr.Read())
            {
              this.Add(new AssetPartIssueInfo(dr));
            }
          }
        }
      }
      // The list is locked again, so callers cannot add or remove items after the fetch.
      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }
    #endregion

    #region Get Total Records
    /// <summary>
    /// CSLA command object whose DataPortal_Execute runs on the data portal, with its result read
    /// back from TotalRecords.
    /// </summary>
    [Serializable()]
    class TotalRecordsCommand : CommandBase<TotalRecordsCommand>
    {
      private readonly int _assetID;

      public int AssetID
      {
        get { return _assetID; }
      }

      int _totalRecords;

      public int TotalRecords
      {
        get { return _totalRecords; }
      }

      public TotalRecordsCommand(int assetID)
      {
        _assetID = assetID;
      }

      protected override void DataPortal_Execute()
      {
        using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
        {
          using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetPartIssueGet"))
          {
            cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", _assetID));
            // Sends only the asset ID and the flag, with no page or sort, so the count covers
            // every row for the asset.
            cmd.Parameters.Add(connectionManager.CreateParameter("@p_GetTotalRecords", true));

            object scalar = cmd.ExecuteScalar();
            // A null scalar leaves _totalRecords at 0. A non-null result must be a boxed int for
            // the cast to succeed.
            if (scalar != null)
            {
              _totalRecords = (int)scalar;
            }
          }
        }
      }
    }

    public static int GetTotalRecords(int assetID)
    {
      // Executes the command and returns only its count, for example 42 rows, which the caller can
      // divide by the page size to get the page total.
      return DataPortal.Execute<TotalRecordsCommand>(new TotalRecordsCommand(assetID)).TotalRecords;
    }
    #endregion
  }
}
