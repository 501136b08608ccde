/*
 * Holds one read-only snapshot of a pending repair for an asset: estimated start, hours,
 * technician, shift, completion flag and audit dates. It is built in one of two ways.
 * GetPendingRepairAsset goes through DataPortal.FetchChild to Child_Fetch, which runs the
 * Maint.PendingRepairAssetGet procedure for one pending repair and asset pair. The internal reader
 * constructor is used by a list while it walks its own result set. Both paths end in Fetch, which
 * maps the current reader row onto the registered properties, so whatever result set is passed in
 * must contain the columns Fetch reads.
 */
using System;
using Csla;

using FASTER.Application.Common;
using System.Linq.Expressions;

namespace FASTER.BusinessInfo.Maintenance
{
  [Serializable]
  public class PendingRepairAssetInfo : ReadOnlyBase<PendingRepairAssetInfo>
  {

    #region # Business Properties and Methods #

    #region # Properties #
    /// <summary>
    /// Each property is registered with CSLA and has a private setter that calls LoadProperty, so
    /// values are set only from inside the class during loading and callers see them as read-only.
    /// </summary>
    public static readonly PropertyInfo<int> PendingRepairIDProperty = RegisterProperty<int>(c => c.PendingRepairID);
    public int PendingRepairID
    {
      get { return GetProperty<int>(PendingRepairIDProperty); }
      private set { LoadProperty<int>(PendingRepairIDProperty, value); }
    }

    public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
    public int AssetID
    {
      get { return GetProperty<int>(AssetIDProperty); }
      private set { LoadProperty<int>(AssetIDProperty, value); }
    }

    public static readonly PropertyInfo<int?> PersonIDProperty = RegisterProperty<int?>(c => c.PersonID);
    public int? PersonID
    {
      get { return GetProperty<int?>(PersonIDProperty); }
      private set { LoadProperty<int?>(PersonIDProperty, value); }
    }

    public static readonly PropertyInfo<DateTime?> EstimatedStartDateProperty = RegisterProperty<DateTime?>(c => c.EstimatedStartDate);
    public DateTime? EstimatedStartDate
    {
      // The stored value is kept as read from the database and passed through Function.ToLocalTime
      // on every get, whereas CreatedDate and ModifiedDate are converted once in Fetch and
      // returned as stored.
      get { return Function.ToLocalTime(GetProperty<DateTime?>(EstimatedStartDateProperty)); }
      private set { LoadProperty<DateTime?>(EstimatedStartDateProperty, value); }
    }

    public static readonly PropertyInfo<bool> IsCompletedProperty = RegisterProperty<bool>(c => c.IsCompleted);
    public bool IsCompleted
    {
      get { return GetProperty<bool>(IsCompletedProperty); }
      private set { LoadProperty<bool>(IsCompletedProperty, value); }
    }

    public static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
    public int? TechnicianID
    {
      get { return GetProperty<int?>(TechnicianIDProperty); }
      private set { LoadProperty<int?>(TechnicianIDProperty, value); }
    }

    public static readonly PropertyInfo<decimal?> EstimatedHoursProperty = RegisterProperty<decimal?>(c => c.EstimatedHours);
    public decimal? EstimatedHours
    {
      get { return GetProperty<decimal?>(EstimatedHoursProperty); }
      private set { LoadProperty<decimal?>(EstimatedHoursProperty, value); }
    }

    public static readonly PropertyInfo<int?> ShiftIDProperty = RegisterProperty<int?>(c => c.ShiftID);
    public int? ShiftID
    {
      get { return GetProperty<int?>(ShiftIDProperty); }
      private set { LoadProperty<int?>(ShiftIDProperty, value); }
    }

    public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
    public DateTime CreatedDate
    {
      get { return GetProperty<DateTime>(CreatedDateProperty); }
      private set { LoadProperty<DateTime>(CreatedDateProperty, value); }
    }

    public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
    public DateTime ModifiedDate
    {
      get { return GetProperty<DateTime>(ModifiedDateProperty); }
      private set { LoadProperty<DateTime>(ModifiedDateProperty, value); }
    }

    public static readonly PropertyInfo<string> TechnicianDescProperty = RegisterProperty<string>(c => c.TechnicianDesc);
    public string TechnicianDesc
    {
      get { return GetProperty<string>(TechnicianDescProperty); }
      private set { LoadProperty<string>(TechnicianDescProperty, value); }
    }

    public static readonly PropertyInfo<string> LaborShiftDescProperty = RegisterProperty<string>(c => c.LaborShiftDesc);
    public string LaborShiftDesc
    {
      get { return GetProperty<string>(LaborShiftDescProperty); }
      private set { LoadProperty<string>(LaborShiftDescProperty, value); }
    }

    public static readonly PropertyInfo<int> ConvertedToPendingCountProperty = RegisterProperty<int>(c => c.ConvertedToPendingCount);
    public int ConvertedToPendingCount
    {
      get { return GetProperty<int>(ConvertedToPendingCountProperty); }
      private set { LoadProperty<int>(ConvertedToPendingCountProperty, value); }
    }

    #endregion

    #region # Private Constructors #
    PendingRepairAssetInfo()
    {
      // require use of factory methods
    }

    /// <summary>
    /// PendingRepairAssetInfoList uses this to build one item from the row the reader is currently
    /// positioned on; the caller owns the reader and advances it.
    /// </summary>
    internal PendingRepairAssetInfo(NullableDataReader rdr)
    {
      Fetch(rdr);
    }
    #endregion
    #region # Child Identifier Override #
    /// <summary>
    /// Identity combines both keys, so pending repair 12 with asset 7 yields "12:7".
    /// </summary>
    protected override object GetIdValue()
    {
      return string.Format("{0}:{1}", this.ReadProperty(PendingRepairIDProperty), this.ReadProperty(AssetIDProperty));
    }
    #endregion

    #region # Can Do Methods #
    public static bool CanGetObject()
    {
      return true;
    }
    #endregion

    #region # Factory Methods #
    /// <summary>
    /// Factory method returns a populated object from the database by means of the Child_Fetch method.
    /// </summary>
    /// <param name="pendingRepairID">Value used to retrieve the object from the database</param>
    /// <param name="assetID">Value used to retrieve the object from the database</param>
    public static PendingRepairAssetInfo GetPendingRepairAsset(int pendingRepairID, int assetID)
    {
      // FetchChild runs Child_Fetch with the two IDs wrapped in Criteria, so no DataPortal_Fetch
      // is needed on this type.
      return DataPortal.FetchChild<PendingRepairAssetInfo>(new Criteria(pendingRepairID, assetID));
    }
    #endregion

    #region # Data Access Member #
    private void Child_Fetch(Criteria criteria)
    {
      FASTER.Application.Common.Logger.Info("PendingRepairAssetInfo Child_Fetch");
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PendingRepairAssetGet"))
        {
          cmd.Parameters.Add(cm.CreateParameter("@p_PendingRepairID", criteria.PendingRepairID));
          cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", criteria.AssetID));
          
          using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
          {
            // Only the first row is used. An empty result throws a DataPortalException carrying
            // the PendingRepairAssetInfoGet message, so callers get an exception rather than an
            // empty object when the pair is not found.
            if (rdr.Read())
            {
              Fetch(rdr);
            }
            else
            {
              throw new DataPortalException(
              ExceptionResources.PendingRepairAssetInfoGet, this);
            }
          }
        }
      }
    }
    private void Fetch(NullableDataReader rdr)
    {
      FASTER.Application.Common.Logger.Info("PendingRepairAssetInfo Fetch");
      // Key, person, start date and completion columns are loaded directly with LoadProperty. The
      // remaining columns go through the private setters, which also call LoadProperty, so both
      // styles store values the same way.
      LoadProperty(PendingRepairIDProperty, rdr.GetInt32("PendingRepairID"));
      LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
      LoadProperty(PersonIDProperty, rdr.GetNullableInt32("PersonID"));
      LoadProperty(EstimatedStartDateProperty, rdr.GetNullableDateTime("EstimatedStartDate"));
      LoadProperty(IsCompletedProperty, rdr.GetBoolean("IsCompleted"));
      TechnicianID = rdr.GetNullableInt32("TechnicianID");
      EstimatedHours = rdr.GetNullableDecimal("EstimatedHours");
      ShiftID = rdr.GetNullableInt32("ShiftID");
      // Audit dates are read with the non-nullable GetDateTime and converted through
      // Function.ToLocalTime here, once, at load time.
      CreatedDate = Function.ToLocalTime(rdr.GetDateTime("CreatedDate"));
      ModifiedDate = Function.ToLocalTime(rdr.GetDateTime("ModifiedDate"));
      LaborShiftDesc = rdr.GetNullableString("LaborShiftDesc");
      // string.Format renders a null argument as empty, so a missing first name gives a leading
      // space and two missing names give a single space rather than null.
      TechnicianDesc = String.Format("{0} {1}", rdr.GetNullableString("FirstName"), rdr.GetNullableString("LastName"));
      ConvertedToPendingCount = rdr.GetInt32("ConvertedToPendingCount");
    }
    #region # Child Criteria Private Class #
    /// <summary>
    /// Carries the pending repair ID and asset ID from the factory method to Child_Fetch; it is
    /// marked Serializable because CSLA passes criteria through the data portal.
    /// </summary>
    [Serializable]
    private class Criteria
    {
      private readonly int _pendingRepairID;
      private readonly int _assetID;

      public int PendingRepairID
      {
        get
        {
          return _pendingRepairID;
        }
      }

      public int AssetID
      {
        get
        {
          return _assetID;
        }
      }

      public Criteria(int pendingRepairID, int assetID)
      {
        _pendingRepairID = pendingRepairID;
        _assetID = assetID;
      }
    }
    #endregion
    #endregion
    #endregion
  }
}
