/*
 * Reads one entry from the inventory import queue through the stored procedure
 * integration.InventoryImportQueueGet. GetInfo takes no arguments, and DataPortal.Fetch routes to
 * the parameterless DataPortal_Fetch, which loads only the first returned row. Which entry comes
 * back is decided entirely by the procedure. The two integer columns are cast to their enum types,
 * and the object's identity is QueueId.
 */
using System;
using System.Linq;
using System.Text;
using Csla;
using Csla.Data;
using System.Security.Principal;
using FASTER.Application.Common;
using System.Security;
using System.Data;

namespace FASTER.BusinessInfo
{
  /// <summary>
  /// Read only class to return an entry of the inventory import queue.
  /// </summary>
  [Serializable()]
  public class InventoryImportQueueInfo : ReadOnlyBase<InventoryImportQueueInfo>
  {
    #region Business Properties And Methods

    //owned Properties
    public static readonly PropertyInfo<int> QueueIdProperty = RegisterProperty<int>(c => c.QueueId);
    public static readonly PropertyInfo<string> PayloadProperty = RegisterProperty<string>(c => c.Payload);
    public static readonly PropertyInfo<string> ErrorMessageProperty = RegisterProperty<string>(c => c.ErrorMessage);

    public static readonly PropertyInfo<string> SapStoreRoomProperty = RegisterProperty<string>(c => c.SapStoreRoom);
    /// <summary>
    /// Registered with enum types, so the fields hold the typed values produced by the casts in
    /// Fetch.
    /// </summary>
    public static readonly PropertyInfo<IXLATOInventoryImportType> InventoryImportTypeIdProperty = RegisterProperty<IXLATOInventoryImportType>(c => c.InventoryImportTypeId);
    public static readonly PropertyInfo<IXLATOInventoryImportStatus> InventoryImportStatusIdProperty = RegisterProperty<IXLATOInventoryImportStatus>(c => c.InventoryImportStatusId);

    //Public Properties
    public int QueueId
    {
      get { return GetProperty(QueueIdProperty); }
      private set { LoadProperty(QueueIdProperty, value); }
    }

    public string Payload
    {
      get { return GetProperty(PayloadProperty); }
      private set { LoadProperty(PayloadProperty, value); }
    }

    public string ErrorMessage
    {
      get { return GetProperty(ErrorMessageProperty); }
      private set { LoadProperty(ErrorMessageProperty, value); }
    }

    /// <summary>
    /// The only property with a public setter. It still goes through LoadProperty, so assignments
    /// skip CSLA authorization and change tracking.
    /// </summary>
    public string SapStoreRoom
    {
      get { return GetProperty(SapStoreRoomProperty); }
      set { LoadProperty(SapStoreRoomProperty, value); }
    }

    public IXLATOInventoryImportType InventoryImportTypeId
    {
      get { return GetProperty(InventoryImportTypeIdProperty); }
      private set { LoadProperty(InventoryImportTypeIdProperty, value); }
    }

    public IXLATOInventoryImportStatus InventoryImportStatusId
    {
      get { return GetProperty(InventoryImportStatusIdProperty); }
      private set { LoadProperty(InventoryImportStatusIdProperty, value); }
    }

    /// <summary>
    /// Called from CSLA when an instance is created.
    /// </summary>
    private InventoryImportQueueInfo()
    { }

    /// <summary>
    /// Constructor for list child objects
    /// </summary>
    internal InventoryImportQueueInfo(SafeDataReader dr)
    {
      Fetch(dr);
    }

    protected override object GetIdValue()
    {
      // Equality of two instances rests on QueueId alone.
      return ReadProperty(QueueIdProperty);
    }
    #endregion

    #region Authorization

    public static bool CanGetObject()
    {
      return true;
    }

    #endregion

    #region Factory Methods

    /// <summary>
    /// Retrieves an entry of the inventory import queue.
    /// </summary>
    public static InventoryImportQueueInfo GetInfo()
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "InventoryImportQueueInfo"));
      // Passing no criteria makes the data portal call the parameterless DataPortal_Fetch
      // overload.
      return DataPortal.Fetch<InventoryImportQueueInfo>();
    }
    #endregion

    #region Data Access Portal

    /// <summary>
    /// Executes the InventoryImportQueueGet stored procedure to retrieve a queued entry.
    /// </summary>
    private void DataPortal_Fetch()
    {
      // Execute data access code inside using statement.
      using (ZennotiaConnectionManager ZennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // The command sends no parameters; the procedure alone chooses the row.
        using (CommandWrapper cmd = ZennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "integration.InventoryImportQueueGet"))
        {
          using (SafeDataReader dataReader = new SafeDataReader(cmd.ExecuteReader(true)))
          {
            // With no row, the object is returned with defaults: QueueId is 0 and the enums hold
            // whichever member has value 0, if any.
            if (dataReader.Read())
              Fetch(dataReader);
          }
        }
      }
    }

    private void Fetch(SafeDataReader rdr)
    {
      QueueId = rdr.GetInt32("QueueId");
      // A C# enum cast accepts any int, so a value such as 7 is stored even if the enum has no
      // member 7.
      InventoryImportTypeId = (IXLATOInventoryImportType)rdr.GetInt32("InventoryImportTypeId");
      InventoryImportStatusId = (IXLATOInventoryImportStatus)rdr.GetInt32("InventoryImportStatusId");

      SapStoreRoom = rdr.GetString("SapStoreRoom");
      Payload = rdr.GetString("Payload");
      ErrorMessage = rdr.GetString("ErrorMessage");
    }
    #endregion
  }
}
