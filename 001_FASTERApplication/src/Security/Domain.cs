/*
 * Domain is a CSLA editable business object for one security domain: a name plus a pair of
 * permission numbers, stored through the Security.DomainGet/Insert/Update/Delete stored
 * procedures. Loading a row, whether by ID or from a list's reader, also records the loaded name
 * as OriginalDomainName and a Crc32 checksum of the field values. Before an update or delete,
 * CheckConcurrency re-reads the row and compares checksums, so edits made elsewhere since the load
 * are rejected. Insert and update first run a duplicate-name check, and afterwards refresh the
 * original name and checksum so that the next save compares against what was just written.
 */
namespace FASTER.Application.Security
{
  using System;

  using FASTER.Application.Common;
  using Csla;
  using Csla.Data;

  using System.Data;

  [Serializable()]
  public class Domain : BusinessBase<Domain>
  {

    #region ATTRIBUTES

    private static PropertyInfo<int> DomainIDProperty = RegisterProperty(typeof(Domain), new PropertyInfo<int>("DomainID", "ID"));

    private static PropertyInfo<string> DomainNameProperty = RegisterProperty(typeof(Domain), new PropertyInfo<string>("DomainName", "Domain Name"));

    private static PropertyInfo<int> PermissionStartProperty = RegisterProperty(typeof(Domain), new PropertyInfo<int>("PermissionStart", "Permission Start"));

    private static PropertyInfo<int> PermissionEndProperty = RegisterProperty(typeof(Domain), new PropertyInfo<int>("PermissionEnd", "Permission End"));

    /// <summary>
    /// Name as last loaded or saved; CheckUpdate compares against it to decide whether a rename
    /// needs a duplicate check.
    /// </summary>
    private static PropertyInfo<string> OriginalDomainNameProperty = RegisterProperty(typeof(Domain), new PropertyInfo<string>("OriginalDomainName", "Name"));

    /// <summary>
    /// Checksum of the loaded field values, used only for the concurrency comparison and left out
    /// of n-level undo.
    /// </summary>
    [NotUndoable()]
    private static PropertyInfo<uint> Crc32Property = RegisterProperty(typeof(Domain), new PropertyInfo<uint>("Crc32", "Checksum"));

    #endregion

    #region CONSTRUCTORS

    #region Authorization Rules

    /// <summary>
    /// Add additional object authorization rules.
    /// </summary>
    private static void AddObjectAuthorizationRules()
    {
    }

    #endregion

    #region Factory Methods

    public static Domain NewDomain()
    {
      return DataPortal.Create<Domain>();
    }

    public static Domain GetDomain(int domainID)
    {
      return DataPortal.Fetch<Domain>(domainID);
    }

    public static void DeleteDomain(int domainID)
    {
      DataPortal.Delete<Domain>(domainID);
    }

    #endregion

    #region Constructor

    private Domain()
    {
      /* Prevent direct creation */
    }

    #endregion

    #endregion

    #region SAFEDATAREADER

    /// <summary>
    /// Builds an existing domain from the current reader row, as CheckConcurrency does; MarkOld
    /// makes a later save run an update rather than an insert.
    /// </summary>
    internal Domain(SafeDataReader rdr)
    {
      MarkOld();
      Fetch(rdr);
    }

    /// <summary>
    /// Used by DomainList, where isChild true marks each item as a child so that it is saved
    /// through its parent list.
    /// </summary>
    internal Domain(SafeDataReader rdr, bool isChild)
    {
      MarkOld();

      if (isChild.Equals(true))
        MarkAsChild();

      Fetch(rdr);
    }

    #endregion

    #region DataPortal

    #region SELECT

    /// <summary>
    /// Fetches by ID and throws DomainGet when no row matches, so a returned object always holds a
    /// real row.
    /// </summary>
    private void DataPortal_Fetch(int domainID)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.DomainGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_DomainID", domainID));

          using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
            {
              Fetch(rdr);
            }
            else
            {
              throw new DataPortalException(ExceptionResources.DomainGet, this);
            }
          }
        }
      }
    }

    /// <summary>
    /// OriginalDomainName is loaded before the checksum, so the checksum covers it; Insert and
    /// Update keep the same order, so their checksums match one computed here for the same values.
    /// </summary>
    private void Fetch(SafeDataReader rdr)
    {
      LoadProperty<int>(DomainIDProperty, rdr.GetInt32("DomainID"));
      LoadProperty<string>(DomainNameProperty, rdr.GetString("DomainName"));
      LoadProperty<int>(PermissionStartProperty, rdr.GetInt32("PermissionStart"));
      LoadProperty<int>(PermissionEndProperty, rdr.GetInt32("PermissionEnd"));
      LoadProperty<string>(OriginalDomainNameProperty, rdr.GetString("DomainName"));
      LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
    }

    #endregion

    #region INSERT

    /// <summary>
    /// Runs in a transaction scope: the duplicate check, the insert and the checksum refresh
    /// succeed or fail together.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Perform validation before continuing with the process
        CheckInsert(this.ReadProperty(DomainNameProperty));

        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.DomainInsert"))
        {
          SetValues(cmd, ctx);

          // execute the command
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.DomainNew, this);

          // set the checksum value
          LoadProperty<string>(OriginalDomainNameProperty, this.ReadProperty(DomainNameProperty));
          // Refreshes the checksum after the write, so a following update or delete compares
          // against the values just saved.
          LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
        }
      }
    }
    #endregion

    #region UPDATE

    /// <summary>
    /// The concurrency check runs before the name check, so a row changed or removed elsewhere
    /// fails first with ConcurrencyException or EntityNotExist.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Perform validation before continuing with the process
        CheckConcurrency(this.ReadProperty(DomainIDProperty));
        CheckUpdate(this.ReadProperty(DomainNameProperty));

        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.DomainUpdate"))
        {
          SetValues(cmd, ctx);

          // execute the command
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.DomainUpdate, this);

          // set the checksum value
          LoadProperty<string>(OriginalDomainNameProperty, this.ReadProperty(DomainNameProperty));
          LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
        }
      }
    }

    #endregion

    #region Common

    /// <summary>
    /// Defines the parameters for the stored procedure.
    /// </summary>
    private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
    {
      // Insert and update both send the same four parameters, including the current DomainID.
      cmd.Parameters.Add(ctx.CreateParameter("@p_DomainID", this.ReadProperty(DomainIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_DomainName", this.ReadProperty(DomainNameProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionStart", this.ReadProperty(PermissionStartProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionEnd", this.ReadProperty(PermissionEndProperty)));
    }

    #endregion

    #region DELETE

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      // Deletes by this object's own ID, so the concurrency check in DataPortal_Delete compares
      // this object's checksum.
      DataPortal_Delete(GetProperty<int>(DomainIDProperty));
    }

    /// <summary>
    /// The concurrency check is skipped for a new object, which was never loaded and so holds no
    /// checksum to compare.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int domainID)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Perform validation before continuing with the process
        if (!IsNew)
          CheckConcurrency(domainID);

        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.DomainDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_DomainID", domainID));

          // execute the command
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.DomainDelete, this);
        }
      }
    }

    #endregion

    #region CHECKLOGIC

    #region CheckInsert

    /// <summary>
    /// Looks the name up in Security.DomainGet; any non-null scalar result means the name is taken,
    /// and EntityExist is thrown.
    /// </summary>
    private void CheckInsert(string domainName)
    {
      bool isExist = false;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.DomainGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_DomainName", domainName));

          isExist = ReferenceEquals(cmd.ExecuteScalar(), null).Equals(false);
        }
      }

      if (isExist)
      {
        throw new DataPortalException(StringResources.EntityExist, this);
      }
    }
    #endregion

    #region CheckConcurrency

    /// <summary>
    /// Re-reads the row into a temporary Domain, whose Fetch computes a fresh checksum. A missing
    /// row throws EntityNotExist. Differing checksums throw ConcurrencyException: for example, if
    /// another save changed PermissionEnd after this object was loaded, the fresh checksum no
    /// longer matches the stored Crc32.
    /// </summary>
    private void CheckConcurrency(int domainID)
    {
      Domain tempDomain = null;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.DomainGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_DomainID", domainID));

          using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
            {
              tempDomain = new Domain(rdr);
            }
          }
        }
      }

      if (ReferenceEquals(tempDomain, null))
      {
        throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Domain"), this);
      }
      if (this.ReadProperty(Crc32Property).Equals(tempDomain.Crc32).Equals(false))
      {
        throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Domain"), this);
      }
    }
    #endregion

    #region CheckUpdate

    /// <summary>
    /// Skips the duplicate check when the name is unchanged, so saving other field changes does not
    /// find its own row as a duplicate; for example, renaming "Fleet" to "Fleet2" checks only that
    /// "Fleet2" is free.
    /// </summary>
    private void CheckUpdate(string domainName)
    {
      if (domainName.Equals(this.ReadProperty(OriginalDomainNameProperty)).Equals(true))
      {
        return;
      }
      else
      {
        CheckInsert(domainName);
      }
    }

    #endregion

    #endregion

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Flags DomainID as the primary key and not an identity column for data-binding tools.
    /// </summary>
    [System.ComponentModel.DataObjectField(true, false)]
    public int DomainID
    {
      get { return GetProperty<int>(DomainIDProperty); }
      set { SetProperty<int>(DomainIDProperty, value); }
    }

    public string DomainName
    {
      get { return GetProperty<string>(DomainNameProperty); }
      // Values are passed through Function.Trim before being stored.
      set { SetProperty<string>(DomainNameProperty, Function.Trim(value)); }
    }

    public int PermissionStart
    {
      get { return GetProperty<int>(PermissionStartProperty); }
      set { SetProperty<int>(PermissionStartProperty, value); }
    }

    public int PermissionEnd
    {
      get { return GetProperty<int>(PermissionEndProperty); }
      set { SetProperty<int>(PermissionEndProperty, value); }
    }

    public string OriginalDomainName
    {
      get { return GetProperty<string>(OriginalDomainNameProperty); }
    }

    public uint Crc32
    {
      get { return GetProperty<uint>(Crc32Property); }
    }
    #endregion
  }
}
