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
  /// This is a generated base class of <see cref="TLCapitalizationHistory"/> business object.
  /// </summary>
  [Serializable()]
  public class TLCapitalizationHistory : BusinessBase<TLCapitalizationHistory>
  {
    #region Business Properties

    /// <summary>
    /// Maintains metadata about <see cref="HistoryReasonID"/> property.
    /// </summary>
    private static readonly PropertyInfo<int> HistoryReasonIDProperty = RegisterProperty<int>(new PropertyInfo<int>("HistoryReasonID", "History Reason ID"));
    /// <summary>
    /// Gets the History Reason ID.
    /// </summary>
    /// <value>The History Reason ID.</value>
    public int HistoryReasonID
    {
      get { return GetProperty(HistoryReasonIDProperty); }
    }

    /// <summary>
    /// Maintains metadata about <see cref="RepairReasonID"/> property.
    /// </summary>
    private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(new PropertyInfo<int>("RepairReasonID", "Repair Reason ID"));
    /// <summary>
    /// Gets or sets the Repair Reason ID.
    /// </summary>
    /// <value>The Repair Reason ID.</value>
    public int RepairReasonID
    {
      get { return GetProperty(RepairReasonIDProperty); }
      set { SetProperty(RepairReasonIDProperty, value); }
    }

    /// <summary>
    /// Maintains metadata about <see cref="OriginalRepairReasonID"/> property.
    /// </summary>
    private static readonly PropertyInfo<int> OriginalRepairReasonIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OriginalRepairReasonID", "Original Repair Reason ID"));
    /// <summary>
    /// Gets the original Repair Reason ID.
    /// </summary>
    /// <value>The Repair Reason ID as loaded from the database.</value>
    public int OriginalRepairReasonID
    {
      get { return GetProperty(OriginalRepairReasonIDProperty); }
    }

    /// <summary>
    /// Maintains metadata about <see cref="Crc32"/> property.
    /// </summary>
    [NotUndoable]
    private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));
    /// <summary>
    /// Gets the checksum of record.
    /// </summary>
    /// <value>The checksum of record.</value>
    public uint Crc32
    {
      get { return GetProperty(Crc32Property); }
    }
    #endregion

    #region Factory Methods

    /// <summary>
    /// Determines whether the current user can create a new TLCapitalizationHistory object.
    /// </summary>
    /// <returns>true if the user can create a new object; otherwise, false.</returns>
    public static bool CanAddObject()
    {
      return true;
    }

    /// <summary>
    /// Determines whether the current user can retrieve the requested TLCapitalizationHistory object.
    /// </summary>
    /// <returns><c>true</c> if the user can get the object; otherwise, <c>false</c>.</returns>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Determines whether the current user can delete the specified TLCapitalizationHistory object.
    /// </summary>
    /// <returns><c>true</c> if the user can delete the object; otherwise, <c>false</c>.</returns>
    public static bool CanDeleteObject()
    {
      return true;
    }

    /// <summary>
    /// Determines whether the current user can edit the specified TLCapitalizationHistory object.
    /// </summary>
    /// <returns><c>true</c> if the user can edit the object; otherwise, <c>false</c>.</returns>
    public static bool CanEditObject()
    {
      return true;
    }

    /// <summary>
    /// Factory method. Creates a new object.
    /// </summary>
    /// <returns>A reference to the created <see cref="TLCapitalizationHistory"/> object.</returns>
    public static TLCapitalizationHistory NewTLCapitalizationHistory()
    {
      if (!CanAddObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLCapitalizationHistory"));

      return DataPortal.CreateChild<TLCapitalizationHistory>();
    }

    /// <summary>
    /// Factory method. Loads a <see cref="TLCapitalizationHistory"/> object from the given data reader.
    /// </summary>
    /// <param name="rdr">The data reader positioned on the record to load.</param>
    /// <returns>A reference to the fetched <see cref="TLCapitalizationHistory"/> object.</returns>
    public static TLCapitalizationHistory NewTLCapitalizationHistory(NullableDataReader rdr)
    {
      if (!CanAddObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLCapitalizationHistory"));

      return DataPortal.CreateChild<TLCapitalizationHistory>(rdr);
    }

    #endregion
    
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="TLCapitalizationHistory"/> class.
    /// </summary>
    private TLCapitalizationHistory()
    { 
      /* Prevent direct creation */ 
    }

    /// <summary>
    /// Construct a new instance based on data from the persistency layer
    /// (not the original form.
    /// </summary>
    internal TLCapitalizationHistory(NullableDataReader rdr)
    {
      // Marked old before loading so the object starts as an existing record, not a new one, and a
      // later save takes the delete path instead of the insert path.
      MarkOld();
      Fetch(rdr);
    }
    #endregion

    #region Data Access

    /// <summary>
    /// Load default values for the <see cref="TLCapitalizationHistory"/> object properties.
    /// </summary>
    private void Child_Create(NullableDataReader rdr)
    {
      // The parameterless create runs first so default setup happens, then MarkOld flags the row
      // as already stored, so a list save never re-inserts rows that came from the reader.
      Child_Create();
      MarkOld();
      Fetch(rdr);
    }

    /// <summary>
    /// Loads a <see cref="TLCapitalizationHistory"/> object from the given <see cref="NullableDataReader"/>.
    /// </summary>
    /// <param name="dr">The NullableDataReader to use.</param>
    private void Fetch(NullableDataReader dr)
    {
      // Value properties
      LoadProperty(HistoryReasonIDProperty, dr.GetInt32("HistoryReasonID"));
      // The checksum below is computed over the fields loaded here, so every value that should
      // count toward concurrency detection must be loaded before it.
      LoadProperty(RepairReasonIDProperty, dr.GetInt32("RepairReasonID"));
      // Loaded from the same column as RepairReasonID so the value as read stays available after
      // RepairReasonID is changed through its setter.
      LoadProperty(OriginalRepairReasonIDProperty, dr.GetInt32("RepairReasonID"));
      // set checkSum
      LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
    }

    /// <summary>
    /// Inserts a new <see cref="TLCapitalizationHistory"/> object in the database.
    /// </summary>
    private void Child_Insert()
    {
      // CheckInsert runs inside this block, so its own connection request happens while this one
      // is open.
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // check for exist record in database
        CheckInsert(ReadProperty(RepairReasonIDProperty));

        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLCapitalizationHistoryInsert"))
        {
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_HistoryReasonID", DbType.Int32));
          cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", ReadProperty(RepairReasonIDProperty)));

          // Rows affected are checked before the key is read so a failed insert reports the insert
          // error rather than a cast failure.
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLCapitalizationHistoryNew, this);

          // The output parameter holds the new key only after the procedure ran; the cast throws
          // if it comes back DBNull, which CheckRowsAffected is expected to have caught first.
          LoadProperty(HistoryReasonIDProperty, (int)cmd.Parameters["@p_HistoryReasonID"].Value);
          LoadProperty(OriginalRepairReasonIDProperty, ReadProperty(RepairReasonIDProperty));

          // Refresh checkSum
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }

    /// <summary>
    /// Self deletes the <see cref="TLCapitalizationHistory"/> object.
    /// </summary>
    private void Child_DeleteSelf()
    {
      Logger.Info("TLCapitalizationHistory " + nameof(DataPortal_DeleteSelf));
      // Deletes by the key held in this object, so an item added and never inserted would send its
      // default key of zero.
      DataPortal_Delete(ReadProperty(HistoryReasonIDProperty));
    }

    /// <summary>
    /// Deletes the <see cref="TLCapitalizationHistory"/> object from database.
    /// </summary>
    /// <param name="historyReasonID">The delete criteria.</param>
    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int historyReasonID)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Runs before the foreign-key check and the delete, so a record changed or removed since
        // loading is refused without touching references.
        CheckConcurrency(historyReasonID);
        // Check if HistoryReason used as ForeignKey
        if (ForeignKeyInfoList.GetForeignKeyCount("HistoryReasonID", this.ReadProperty(HistoryReasonIDProperty)) > 0)
          throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLCapitalizationHistoryDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryReasonID", historyReasonID));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLCapitalizationHistoryDelete, this);
        }
      }
    }

    /// <summary>
    /// Checks whether a capitalization history record already exists for the repair reason;
    /// throws an exception if it does.
    /// </summary>
    /// <param name="repairReasonId"></param>
    private void CheckInsert(int repairReasonId)
    {
      bool exist = false;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLCapitalizationHistoryGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", repairReasonId));

          // Any non-null first column counts as a match, so zero rows gives null and the insert is
          // allowed; a DBNull first column would still count as existing.
          exist = !Equals(cmd.ExecuteScalar(), null);
        }
      }
      // if capitalization history exists, return exception.
      if (exist)
      {
        // Throws rather than returns so the whole save stops before the insert procedure is
        // called.
        throw new DataPortalException(StringResources.EntityExist, this);
      }
    }
    /// <summary>
    /// Check concurrency.
    /// </summary>
    /// <param name="historyReasonId"></param>
    private void CheckConcurrency(int historyReasonId)
    {
      TLCapitalizationHistory item = null;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLCapitalizationHistoryGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryReasonID", historyReasonId));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (dr.Read())
            {
              // Built through the reader constructor, so its checksum is computed by the same
              // Fetch as this object's and the two can be compared directly.
              item = new TLCapitalizationHistory(dr);
            }
          }

        }
      }
      // if capitalization history not exist, return exception.
      if (Equals(item, null))
      {
        // A row missing from the database at delete time is reported as not found, not as a
        // concurrency clash.
        throw new DataPortalException(
          String.Format(StringResources.EntityNotExist, "TLCapitalizationHistory"), this);
      }
      // for concurrency updates, exception.
      if (!ReadProperty(Crc32Property).Equals(item.Crc32))
      {
        // Any difference in checksum between the stored row and this object means the row changed
        // after it was loaded, so the delete is refused.
        throw new DataPortalException(
          String.Format(StringResources.ConcurrencyException, "TLCapitalizationHistory"), this);
      }
    }

    #endregion
  }
}
