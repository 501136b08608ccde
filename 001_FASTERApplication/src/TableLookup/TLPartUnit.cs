/*
 * Keeps one part unit record, made of a short code, a description and an obsolete flag, as an
 * editable CSLA object that is read and written through the faster.TLPartUnit* stored procedures.
 * The static factories go through the data portal to the DataPortal_ methods. Those methods share
 * one Fetch that fills the fields, copies of the saved code and description, a combined display
 * text and a checksum. Insert and update refuse a code or description for which the lookup
 * procedure returns a value. Update and delete first reread the row and compare its checksum with
 * the one taken at the last load or save, so the object must come from Get or an earlier save
 * before it is changed.
 */
using System;
using System.Security.Permissions;
using System.ComponentModel.DataAnnotations;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;


namespace FASTER.Application.TableLookup
{
  #region TLPartUnit

  /// <summary>
  /// TLPartUnit (editable root object).<br/>
  /// This is a generated <see cref="TLPartUnit"/> base object.
  /// </summary>
  [Serializable()]
  public class TLPartUnit : BusinessBase<TLPartUnit>
  {
    #region Attributes

    /// <summary>
    /// Each public property is backed by registered metadata, so its value lives in the CSLA field
    /// manager, which is also the input to the checksum.
    /// </summary>
    private static readonly PropertyInfo<int> PartUnitIDProperty = RegisterProperty<int>(typeof(TLPartUnit), new PropertyInfo<int>("PartUnitID", "Part Unit ID"));
      private static readonly PropertyInfo<String> PartUnitProperty = RegisterProperty<String>(typeof(TLPartUnit), new PropertyInfo<String>("PartUnit", "Part Unit"));
      private static readonly PropertyInfo<String> PartUnitDescProperty = RegisterProperty<String>(typeof(TLPartUnit), new PropertyInfo<String>("PartUnitDesc", "Part Unit Description"));
        /// <summary>
        /// This display text is never read from the database. It is rebuilt in Fetch, Insert and
        /// Update as a space, the description and the code in brackets, so code EA with description
        /// Each gives " Each [EA]".
        /// </summary>
        private static readonly PropertyInfo<string> PartUnitDescExProperty = RegisterProperty<string>(typeof(TLPartUnit), new PropertyInfo<string>("PartUnitDescEx", "Part Unit Description Extended"));

        private static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<Boolean>(typeof(TLPartUnit), new PropertyInfo<Boolean>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// These hold the code and description as last loaded or saved. CheckUpdate compares the
        /// current values with them to decide which duplicate lookups to run.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalPartUnitProperty = RegisterProperty<string>(typeof(TLPartUnit), new PropertyInfo<string>("OriginalUnit", "Original PartUnit"));
        private static readonly PropertyInfo<string> OriginalPartUnitDescProperty = RegisterProperty<string>(typeof(TLPartUnit), new PropertyInfo<string>("OriginalPartUnitDesc", "Original Part Unit Description"));
        /// <summary>
        /// This is the checksum of the field values after each load or save. CheckConcurrency
        /// compares it with a freshly read copy of the row to detect a change made elsewhere.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLPartUnit), new PropertyInfo<UInt32>("Crc32", "Checksum"));
      #endregion

    #region Business Properties and Methods

      /// <summary>
      /// The ID has no setter. It is set only from a database read or from the insert's output
      /// parameter.
      /// </summary>
      public Int32 PartUnitID
      {
          get { return GetProperty(PartUnitIDProperty); }
      }

      public String PartUnit
      {
          get { return GetProperty(PartUnitProperty); }
          set { SetProperty(PartUnitProperty, value); }
      }

      public String PartUnitDesc
      {
          get { return GetProperty(PartUnitDescProperty); }
          set { SetProperty(PartUnitDescProperty, value); }
      }

      public String PartUnitDescEx
      {
          get { return GetProperty(PartUnitDescExProperty); }
          set { SetProperty(PartUnitDescExProperty, value); }
      }

      public Boolean IsObsolete
      {
          get { return GetProperty(IsObsoleteProperty); }
          set { SetProperty(IsObsoleteProperty, value); }
      }

      public String OriginalPartUnit
      {
          get { return GetProperty(OriginalPartUnitProperty); }
      }

      public string OriginalPartUnitDesc
      {
          get { return GetProperty(OriginalPartUnitDescProperty); }
      }

      public UInt32 Crc32
      {
          get { return GetProperty(Crc32Property); }
      }

    /// <summary>
    /// Identity follows the unit code, not the numeric ID.
    /// </summary>
    protected override object GetIdValue()
    {
        return ReadProperty(PartUnitProperty);
    }

    #endregion

    #region Validation Rules

    /// <summary>
    /// Both code and description are required, the code may have at most 4 characters and the
    /// description at most 60. A 5-character code such as ABCDE leaves the object invalid, and
    /// CSLA's Save then refuses to save it.
    /// </summary>
    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();
      BusinessRules.AddRule(new Required(PartUnitProperty));
      BusinessRules.AddRule(new Required(PartUnitDescProperty));
      BusinessRules.AddRule(new MaxLength(PartUnitProperty, 4));
      BusinessRules.AddRule(new MaxLength(PartUnitDescProperty, 60));
    }

    #endregion

    #region Factory Methods

    /// <summary>
    /// All four permission checks return true, so the SecurityException branches in the factories
    /// and in Save are not reached as written.
    /// </summary>
    public static bool CanAddObject()
    {
      return true;
    }

    public static bool CanGetObject()
    {
      return true;
    }

    public static bool CanDeleteObject()
    {
      return true;
    }

    public static bool CanEditObject()
    {
      return true;
    }

    /// <summary>
    /// This goes through DataPortal.Create to DataPortal_Create, which runs locally and does no
    /// database work.
    /// </summary>
    public static TLPartUnit NewTLPartUnit()
    {
      if (!CanAddObject())
        throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartUnit"));

      return DataPortal.Create<TLPartUnit>();
    }

    /// <summary>
    /// The int criteria routes to DataPortal_Fetch(int), which throws DataPortalException when no
    /// row has this ID.
    /// </summary>
    public static TLPartUnit Get(int partUnitID)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartUnit"));

      return DataPortal.Fetch<TLPartUnit>(partUnitID);
    }


    /// <summary>
    /// Because the Obsolete attribute has error set to true, any call to this method is a compile
    /// error. Deletion goes through DataPortal_DeleteSelf when a deleted object is saved.
    /// </summary>
    [Obsolete("Invoke Delete_Self() instead", true)]
    public static void Delete(int partUnitID)
    {
      if (!CanDeleteObject())
        throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartUnit"));

      DataPortal.Delete<TLPartUnit>(new SingleCriteria<TLPartUnit, int>(partUnitID));
    }

    public TLPartUnit Save()
    {
      // A deleted or new object that passes its own check still falls through to the last branch,
      // so every save also needs CanEditObject.
      if (IsDeleted && !CanDeleteObject())
        throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartUnit"));
      else if (IsNew && !CanAddObject())
        throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartUnit"));
      else if (!CanEditObject())
        throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLPartUnit"));

      // Callers should keep the returned object, because it carries the new ID, the refreshed
      // original values and the new checksum.
      return base.Save();
    }

    #endregion

    #region Constructor

    /// <summary>
    /// The constructor is private, so instances come only from the factories, the data portal or
    /// the reader constructor.
    /// </summary>
    private TLPartUnit() { }

    /// <summary>
    /// CheckConcurrency uses this constructor to build a snapshot of the current row. MarkOld flags
    /// the snapshot as existing rather than new, and Fetch fills it, including its own checksum.
    /// </summary>
    internal TLPartUnit(NullableDataReader rdr)
    {
      MarkOld();
      Fetch(rdr);
    }

    #endregion

    #region Data Access

    /// <summary>
    /// RunLocal keeps creation on the client. Only the rule check runs here, and nothing is loaded.
    /// </summary>
    [RunLocal]
    protected override void DataPortal_Create()
    {
      CheckObjectRules();
    }

      /// <summary>
      /// This reads the single row for the ID and throws DataPortalException if the reader returns
      /// none.
      /// </summary>
      private void DataPortal_Fetch(int criteria)
      {
          using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
          {
              using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUnitGet"))
              {
                  cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnitID", criteria));
                  using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                  {
                      if (dr.Read())
                        Fetch(dr);
                      else
                        throw new DataPortalException(ExceptionResources.TLPartUnitGet, this);
                  }
              }
          }
      }

      /// <summary>
      /// The copies, the display text and the checksum are derived from values already loaded, so
      /// they must follow the four column reads. The checksum is taken last so it sees the final
      /// values of the other fields.
      /// </summary>
      private void Fetch(NullableDataReader dr)
      {
          LoadProperty(PartUnitIDProperty, dr.GetInt32("PartUnitID"));
          LoadProperty(PartUnitProperty, dr.GetString("PartUnit"));
          LoadProperty(PartUnitDescProperty, dr.GetString("PartUnitDesc"));
          LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
          LoadProperty(OriginalPartUnitProperty, ReadProperty(PartUnitProperty));
          LoadProperty(OriginalPartUnitDescProperty, ReadProperty(PartUnitDescProperty));
          LoadProperty(PartUnitDescExProperty, string.Format(" {0} [{1}]", ReadProperty(PartUnitDescProperty), ReadProperty(PartUnitProperty)));
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
      }

      /// <summary>
      /// The method runs inside a TransactionScope, so the insert is rolled back if any later step
      /// throws.
      /// </summary>
      [Transactional(TransactionalTypes.TransactionScope)]
      protected override void DataPortal_Insert()
      {
          using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
          {
            // The duplicate check runs before the insert and throws EntityExist when a match is
            // found.
            CheckInsert(ReadProperty(PartUnitProperty), ReadProperty(PartUnitDescProperty));

            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                       "faster.TLPartUnitInsert"))
            {
                SetParameters(ctx, cmd);
                // This output parameter receives the generated ID, which is read back only after
                // the command has executed.
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartUnitID", DbType.Int32));
                Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartUnitNew, this);
                LoadProperty(PartUnitIDProperty, (int)cmd.Parameters["@p_PartUnitID"].Value);
                // The derived fields are refreshed to match what was just stored, so a later
                // update compares its checksum and its changes against the saved row.
                LoadProperty(PartUnitDescExProperty, string.Format(" {0} [{1}]", ReadProperty(PartUnitDescProperty), ReadProperty(PartUnitProperty)));
                LoadProperty(OriginalPartUnitProperty, ReadProperty(PartUnitProperty));
                LoadProperty(OriginalPartUnitDescProperty, ReadProperty(PartUnitDescProperty));
                LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
            }
          }
      }

      /// <summary>
      /// Insert and update share these three parameters. Each caller adds the ID itself, because
      /// insert needs it as an output and update as an input.
      /// </summary>
      private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
      {
          cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnit", ReadProperty(PartUnitProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnitDesc", ReadProperty(PartUnitDescProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
      }

      [Transactional(TransactionalTypes.TransactionScope)]
      protected override void DataPortal_Update()
      {
          Logger.Info("PartUnit DataPortal_Update");
          using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
          {
            // The concurrency check comes first, so a row that was changed or removed elsewhere
            // stops the update before any duplicate lookup or write.
            CheckConcurrency(ReadProperty(PartUnitIDProperty));
            // The original values still hold the last loaded state here, because they are
            // refreshed only after the update succeeds.
            CheckUpdate(ReadProperty(PartUnitProperty), ReadProperty(PartUnitDescProperty));

            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                       "faster.TLPartUnitUpdate"))
            {
                SetParameters(ctx, cmd);
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnitID", ReadProperty(PartUnitIDProperty)));
                Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartUnitUpdate, this);
                LoadProperty(PartUnitDescExProperty, string.Format(" {0} [{1}]", ReadProperty(PartUnitDescProperty), ReadProperty(PartUnitProperty)));
                LoadProperty(OriginalPartUnitProperty, ReadProperty(PartUnitProperty));
                LoadProperty(OriginalPartUnitDescProperty, ReadProperty(PartUnitDescProperty));
                LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
            }
          }
      }

      /// <summary>
      /// The object's own ID is passed as the criteria, so a deleted object's save removes exactly
      /// its row.
      /// </summary>
      [Transactional(TransactionalTypes.TransactionScope)]
      protected override void DataPortal_DeleteSelf()
      {
          Logger.Info("PartUnit DataPortal_Delete");
          DataPortal_Delete(ReadProperty(PartUnitIDProperty));
      }

      [Transactional(TransactionalTypes.TransactionScope)]
      private void DataPortal_Delete(int criteria)
      {
          using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
          {
            // The concurrency check reads the object's ID rather than the criteria. When called
            // from DataPortal_DeleteSelf, the two are the same value.
            CheckConcurrency(ReadProperty(PartUnitIDProperty));

            // Deletion is refused when ForeignKeyInfoList reports any reference to this
            // PartUnitID.
            if (ForeignKeyInfoList.GetForeignKeyCount("PartUnitID", criteria) > 0)
                throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                       "faster.TLPartUnitDelete"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnitID", criteria));
                Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartUnitDelete, this);
            }
          }
      }

      /// <summary>
      /// The lookup procedure is called first with the code alone. If that returns nothing, the
      /// description is added and the code parameter is cleared, so the second call searches by
      /// description. For example, a new code EB with the existing description Each passes the
      /// first lookup, matches on the second and throws EntityExist.
      /// </summary>
      private void CheckInsert(string partUnit, string partUnitDesc)
      {
          bool isExist = false;
          using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
          {
              using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,

                                         "faster.TLPartUnitGet"))
              {
                  cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnit", partUnit));
                  // Any non-null scalar result counts as an existing match.
                  isExist = !object.Equals(cmd.ExecuteScalar(), null);

                  if (!isExist)
                  {
                      cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnitDesc", partUnitDesc));
                      cmd.Parameters["@p_PartUnit"].Value = null;
                      isExist = !object.Equals(cmd.ExecuteScalar(), null);
                  }
              }
          }

          if (isExist)
              throw new DataPortalException(StringResources.EntityExist, this);
      }

      /// <summary>
      /// The change state decides which lookups run. If only the code moved from EA to EB and the
      /// state is ParamOneOnly, only the code is looked up, so the unit's own unchanged description
      /// cannot count as a duplicate.
      /// </summary>
      private void CheckUpdate(string partUnit, string partUnitDesc)
      {
          bool isExist = false;

          // The original values are loaded on fetch and refreshed after each save, so the
          // comparison shows what changed since then.
          ChangeState changeState = Function.GetChangeState(ReadProperty(OriginalPartUnitProperty), partUnit,
                                                    ReadProperty(OriginalPartUnitDescProperty), partUnitDesc);

          // With no change to code or description, for example when only IsObsolete is flipped, no
          // database lookup is made.
          if (changeState.Equals(ChangeState.NoChange))
              return;

          using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
          {
              using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                         "faster.TLPartUnitGet"))
              {
                  if (changeState.Equals(ChangeState.ParamOneOnly))
                  {
                      cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnit", partUnit));
                      isExist = !object.Equals(cmd.ExecuteScalar(), null);
                  }
                  else if (changeState.Equals(ChangeState.ParamTwoOnly))
                  {
                      cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnitDesc", partUnitDesc));
                      isExist = !object.Equals(cmd.ExecuteScalar(), null);
                  }
                  else
                  {
                      // When both values changed, or the state is any other, the same two-step
                      // lookup as CheckInsert runs: code first, then description with the code
                      // cleared.
                      cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnit", partUnit));
                      isExist = !object.Equals(cmd.ExecuteScalar(), null);

                      if (!isExist)
                      {
                          cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnitDesc", partUnitDesc));
                          cmd.Parameters["@p_PartUnit"].Value = null;
                          isExist = !object.Equals(cmd.ExecuteScalar(), null);
                      }
                  }
              }
          }

          if (isExist)
              throw new DataPortalException(StringResources.EntityExist, this);
      }

      /// <summary>
      /// The row is reread by ID into a fresh TLPartUnit whose checksum reflects the stored values.
      /// A missing row throws EntityNotExist, and a checksum that differs from this object's, for
      /// example because the description was edited elsewhere after this object loaded, throws
      /// ConcurrencyException.
      /// </summary>
      private void CheckConcurrency(int partUnitID)
      {
          TLPartUnit current = null;
          using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
          {
              using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                         "faster.TLPartUnitGet"))
              {
                  cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnitID", partUnitID));
                  using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                  {
                      if (dr.Read())
                          current = new TLPartUnit(dr);
                  }
              }
          }

          if (Equals(current, null))
              throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLPartUnit"), this);

          if (!ReadProperty(Crc32Property).Equals(current.Crc32))
              throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLPartUnit"), this);
      }
    #endregion
  }

  #endregion
}
