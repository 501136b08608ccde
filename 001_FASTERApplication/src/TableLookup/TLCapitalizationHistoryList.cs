using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Serialization;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// This is a generated base class of <see cref="TLCapitalizationHistoryList"/> business object.
  /// </summary>
  /// <remarks>
  /// This class is a collection of <see cref="TLCapitalizationHistory"/> items.
  /// </remarks>
  [Serializable()]
  public class TLCapitalizationHistoryList : BusinessListBase<TLCapitalizationHistoryList, TLCapitalizationHistory>
  {
    #region Factory Methods

    /// <summary>
    /// Factory method. Loads an empty <see cref="TLCapitalizationHistoryList"/> collection.
    /// </summary>
    /// <returns>A reference to the fetched <see cref="TLCapitalizationHistoryList"/> collection.</returns>
    internal static TLCapitalizationHistoryList NewTLCapitalizationHistoryList()
    {
      return DataPortal.Create<TLCapitalizationHistoryList>();
    }

    /// <summary>
    /// Factory method. Loads a <see cref="TLCapitalizationHistoryList"/> collection, based on given parameters.
    /// </summary>
    /// <returns>A reference to the fetched <see cref="TLCapitalizationHistoryList"/> collection.</returns>
    public static TLCapitalizationHistoryList GetList()
    {
      return DataPortal.Fetch<TLCapitalizationHistoryList>();
    }
    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="TLCapitalizationHistoryList"/> class.
    /// </summary>
    private TLCapitalizationHistoryList()
    { /* Require use of factory methods */}
    #endregion

    #region Data Access

    /// <summary>
    /// Called when creating a new TLCapitalizationHistoryList collection.
    /// </summary>
    [RunLocal]
    protected override void DataPortal_Create()
    {
    }

    /// <summary>
    /// Saves the changes of the collection items to the database.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // The outer connection stays open while the children save so each item's own connection
        // request can use the same context inside the transaction.
        Child_Update();
      }
    }

    /// <summary>
    /// Loads all <see cref="TLCapitalizationHistoryList"/> collection items.
    /// </summary>
    protected void DataPortal_Fetch()
    {
      // By doing this, ListChanged events will be suspended, increasing load speed:
      RaiseListChangedEvents = false;

      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLCapitalizationHistoryGet"))
        {
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            while (dr.Read())
            {
              // Items come in through the reader factory, which marks them old, so only items
              // added later are inserted on save.
              Add(TLCapitalizationHistory.NewTLCapitalizationHistory(dr));
            }
          } // using datareader
        } // using command
      } // using connection

      RaiseListChangedEvents = true;
    }

    /// <summary>
    /// Add Item to TLCapitalizationHistoryList.
    /// </summary>
    /// <param name="repairReasonID"></param>
    public void AddCapitalizationHistoryItem(int repairReasonID)
    {
      TLCapitalizationHistory item = TLCapitalizationHistory.NewTLCapitalizationHistory();
      item.RepairReasonID = repairReasonID;
      // Only items already in memory are checked here; a row already stored is caught again by the
      // insert-time check in the item.
      if (Exists(item).Equals(false))
      {
        this.Add(item);
      }
      else
      {
        // Raised before the item is added, so a duplicate never reaches the list.
        throw new Exception(String.Format(StringResources.EntityExist, "TLCapitalizationHistory"));
      }
    }

    /// <summary>
    /// Check if TLCapitalizationHistory exist. 
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool Exists(TLCapitalizationHistory item)
    {
      foreach (TLCapitalizationHistory savedItem in this)
      {
        // Items compare by repair reason ID only, so two items with the same reason count as
        // duplicates whatever their history key.
        if (item.RepairReasonID == savedItem.RepairReasonID)
        {
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Remove item from TLCapitalizationHistoryList.
    /// </summary>
    /// <param name="repairReasonID"></param>
    public void RemoveCapitalizationHistoryItem(int repairReasonID)
    {
      //find the item in the List
      TLCapitalizationHistory item = GetCapitalizationHistoryItem(repairReasonID);
      if (Equals(item, null))
      {
        // An unknown repair reason throws instead of being ignored.
        throw new Exception(String.Format(StringResources.EntityNotExist, "TLCapitalizationHistory"));
      }
      // delete item
      this.Remove(item);
    }

    /// <summary>
    ///  Get item.
    /// </summary>
    /// <param name="repairReasonID"></param>
    /// <returns></returns>
    private TLCapitalizationHistory GetCapitalizationHistoryItem(int repairReasonID)
    {
      foreach (TLCapitalizationHistory item in this)
      {
        // Returns the first match; AddCapitalizationHistoryItem keeps at most one per repair
        // reason.
        if (item.RepairReasonID.Equals(repairReasonID))
        {
          return item;
        }
      }
      return null;
    } 

    #endregion
  }
}
