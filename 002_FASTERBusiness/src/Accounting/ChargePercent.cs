/*
 * Holds one percentage share of a charge as an editable data-portal object that is saved either on
 * its own or as a child of ChargePercentList, and that owns a ChargeElementList of child elements.
 * Percentages are kept in memory on a whole-number scale and are divided by 100 before they are
 * written to the database. Insert and update first check that the charge's running total stays
 * within 100, then write the row, then save the element list. After each fetch or save a checksum
 * of the loaded fields is stored in Crc32. Update compares it with a fresh database copy before
 * writing anything.
 */
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Accounting;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Serialization;
using Csla.Serialization.Mobile;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;

namespace FASTER.Business.Accounting
{
  [Serializable()]
  public class ChargePercent : BusinessBase<ChargePercent>
  {
    #region Business Properties and Methods

    #region Properties

    /// <summary>
    /// Set only through LoadProperty, from the insert procedure's output parameter or from a
    /// fetched row; it stays 0 on a new object until the insert runs.
    /// </summary>
    private static readonly PropertyInfo<int> ChargePercentIDProperty = RegisterProperty<int>(c => c.ChargePercentID);
    /// <summary>
    /// Gets the ChargePercent ID value.
    /// </summary>
    /// <value>
    /// The ChargePercent ID.
    /// </value>
    public int ChargePercentID
    {
      get { return GetProperty(ChargePercentIDProperty); }
    }

    private static readonly PropertyInfo<int> ChargeIDProperty = RegisterProperty<int>(c => c.ChargeID);
    /// <summary>
    /// Gets or sets the Charge ID value.
    /// </summary>
    /// <value>
    /// The Charge ID.
    /// </value>
    public int ChargeID
    {
      get { return GetProperty(ChargeIDProperty); }
      set { SetProperty(ChargeIDProperty, value); }
    }

    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
    /// <summary>
    /// Gets or sets the Is Obsolete value.
    /// </summary>
    /// <value>
    ///   <c>true</c> if Is Obsolete; otherwise, <c>false</c>.
    /// </value>
    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
      set { SetProperty(IsObsoleteProperty, value); }
    }

    /// <summary>
    /// Whole-number percent scale, so 12.5 means 12.5%. SetParameters divides by 100 before saving
    /// (12.5 becomes 0.125) and every Fetch overload multiplies the column by 100 on the way back.
    /// </summary>
    private static readonly PropertyInfo<decimal> PercentOfChargeProperty = RegisterProperty<decimal>(c => c.PercentOfCharge);
    /// <summary>
    /// Gets or sets the PercentOfCharge value.
    /// </summary>
    /// <value>
    /// The PercentOfCharge.
    /// </value>
    public decimal PercentOfCharge
    {
      get { return GetProperty(PercentOfChargeProperty); }
      set { SetProperty(PercentOfChargeProperty, value); }
    }

    /// <summary>
    /// Every Fetch overload loads this from the same column as PercentOfCharge, so it keeps the
    /// value the row had when read; nothing in this class compares the two.
    /// </summary>
    private static readonly PropertyInfo<decimal> OldPercentOfChargeProperty = RegisterProperty<decimal>(c => c.OldPercentOfCharge);
    /// <summary>
    /// Gets or sets the OldPercentOfCharge value.
    /// </summary>
    /// <value>
    /// The OldPercentOfCharge.
    /// </value>
    public decimal OldPercentOfCharge
    {
      get { return GetProperty(OldPercentOfChargeProperty); }
      set { SetProperty(OldPercentOfChargeProperty, value); }
    }

    private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(c => c.Comment);
    /// <summary>
    /// Gets or sets the Comment value.
    /// </summary>
    /// <value>
    /// The Comment.
    /// </value>
    public string Comment
    {
      get { return GetProperty(CommentProperty); }
      set { SetProperty(CommentProperty, value); }
    }

    private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
    /// <summary>
    /// Gets the CreatedDate value.
    /// </summary>
    /// <value>
    /// The CreatedDate.
    /// </value>
    public DateTime CreatedDate
    {
      // The stored value is converted on every read, while LoadProperty keeps the value exactly as
      // the database returned it.
      get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
    }

    private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
    /// <summary>
    /// Gets the CreatedUserID value.
    /// </summary>
    /// <value>
    /// The CreatedUserID.
    /// </value>
    public int CreatedUserID
    {
      get { return GetProperty(CreatedUserIDProperty); }
    }

    private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
    /// <summary>
    /// Gets the ModifiedDate value.
    /// </summary>
    /// <value>
    /// The ModifiedDate.
    /// </value>
    public DateTime ModifiedDate
    {
      get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
    }

    private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
    /// <summary>
    /// Gets the ModifiedUserID value.
    /// </summary>
    /// <value>
    /// The ModifiedUserID.
    /// </value>
    public int ModifiedUserID
    {
      get { return GetProperty(ModifiedUserIDProperty); }
    }

    /// <summary>
    /// Created empty by DataPortal_Create and loaded by the three-argument Fetch; after the other
    /// two Fetch overloads it stays null until AddChargeElement or AddMissingChargeElement creates
    /// it.
    /// </summary>
    private static readonly PropertyInfo<ChargeElementList> ChargeElementListProperty = RegisterProperty<ChargeElementList>(c => c.ChargeElementList);
    /// <summary>
    /// Gets ChargeElementList list.
    /// </summary>
    /// <value>
    /// The ChargeElementList.
    /// </value>
    public ChargeElementList ChargeElementList
    {
      get { return GetProperty(ChargeElementListProperty); }
    }

    /// <summary>
    /// Set only by the three-argument Fetch, so it is 0 otherwise; CheckConcurrency relies on that
    /// 0 to pick which constructor rebuilds the database copy.
    /// </summary>
    private static readonly PropertyInfo<int> MaxPositionNoProperty = RegisterProperty<int>(c => c.MaxPositionNo);
    /// <summary>
    /// Gets MaxPositionNo object.
    /// </summary>
    /// <value>
    /// The MaxPositionNo.
    /// </value>
    public int MaxPositionNo
    {
      get { return GetProperty(MaxPositionNoProperty); }
    }

    /// <summary>
    /// When true, DataPortal_Update skips the percentage check and the row update and saves only
    /// the element list.
    /// </summary>
    private static readonly PropertyInfo<bool> IsUpdateOnlyChargeElementProperty = RegisterProperty<bool>(typeof(ChargePercent), new PropertyInfo<bool>("IsUpdateOnlyChargeElement", "IsUpdateOnlyChargeElement"));
    /// <summary>
    /// Gets or sets the IsUpdateOnlyChargeElement value.
    /// </summary>
    /// <value>
    ///   <c>true</c> if IsUpdateOnlyChargeElement; otherwise, <c>false</c>.
    /// </value>
    public bool IsUpdateOnlyChargeElement
    {
      get { return GetProperty(IsUpdateOnlyChargeElementProperty); }
      set { SetProperty(IsUpdateOnlyChargeElementProperty, value); }
    }

    /// <summary>
    /// Marked NotUndoable so that cancelling edits does not restore an older checksum over the one
    /// taken after the last load or save.
    /// </summary>
    [NotUndoable()]
    private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
    /// <summary>
    /// Gets the Crc32 value.
    /// </summary>
    /// <value>
    /// The Crc32.
    /// </value>
    public uint Crc32
    {
      get { return GetProperty(Crc32Property); }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Allows the set up of simple property validation rules
    /// </summary>
    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();
      // Comments longer than 125 characters make the object invalid.
      BusinessRules.AddRule(new MaxLength(CommentProperty, 125));
      // With the rule below, this keeps the percentage between 0.001 and 100 on the whole-number
      // scale, so 0 and 150 are both rejected.
      BusinessRules.AddRule(new MinValue<decimal>(PercentOfChargeProperty, 0.001M));
      BusinessRules.AddRule(new MaxValue<decimal>(PercentOfChargeProperty, 100M));
    }

    /// <summary>
    /// Gets the identity value of this object.
    /// </summary>
    protected override object GetIdValue()
    {
      // The data portal uses this as the object's identity, which is 0 until the insert has run.
      return ReadProperty(ChargePercentIDProperty);
    }
    #endregion

    #region ObjectAuthorizationRules

    /// <summary>
    /// Determines whether this instance can add object.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if this instance can add object; otherwise, <c>false</c>.
    /// </returns>
    public static bool CanAddObject()
    {
      return true;
    }

    /// <summary>
    /// Determines whether this instance can get object.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if this instance can get object; otherwise, <c>false</c>.
    /// </returns>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Determines whether this instance can edit object.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if this instance can edit object; otherwise, <c>false</c>.
    /// </returns>
    public static bool CanEditObject()
    {
      return true;
    }
    #endregion

    #region Factory Methods

    /// <summary>
    /// Private so that new instances come from NewChargePercent and fetched ones from Get or the
    /// internal reader constructors.
    /// </summary>
    private ChargePercent()
    { /* Require use of factory methods */ }

    internal ChargePercent(NullableDataReader dr)
    {
      // A row that has just been read is marked as existing, so saving it runs an update rather
      // than an insert, and as a child, so the owning list decides when it is saved.
      MarkOld();
      MarkAsChild();
      Fetch(dr);
    }

    /// <summary>
    /// Used when only the element list is to be written: the update-only flag is loaded and no
    /// element list is read.
    /// </summary>
    internal ChargePercent(NullableDataReader dr, bool isUpdateOnlyChargeElement)
    {
      MarkOld();
      MarkAsChild();
      Fetch(dr, isUpdateOnlyChargeElement);
    }

    /// <summary>
    /// Also loads the element list up to maxPositionNo, which is the only path that gives
    /// MaxPositionNo a non-zero value.
    /// </summary>
    internal ChargePercent(NullableDataReader dr, int maxPositionNo, bool isUpdateOnlyChargeElement)
    {
      MarkOld();
      MarkAsChild();
      Fetch(dr, maxPositionNo, isUpdateOnlyChargeElement);
    }

    /// <summary>
    /// Factory method of new ChargePercent object.
    /// </summary>
    public static ChargePercent NewChargePercent()
    {
      // The permission check runs before the data portal call, so a denied caller gets a
      // SecurityException and nothing is created.
      if (!CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ChargePercent"));

      return DataPortal.Create<ChargePercent>();
    }

    /// <summary>
    /// Factory method to load ChargePercent object from data base.
    /// </summary>
    public static ChargePercent Get(int chargePercentID)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ChargePercent"));

      // If no row matches, DataPortal_Fetch throws.
      return DataPortal.Fetch<ChargePercent>(chargePercentID);
    }

    /// <summary>
    /// Saves this instance.
    /// </summary>
    /// <returns></returns>
    public new ChargePercent Save()
    {
      // A new object must pass both checks, because the edit check below runs for inserts as well
      // as updates.
      if (IsNew && !CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ChargePercent"));

      if (!CanEditObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ChargePercent"));

      // The base Save returns the saved instance, which may not be this one, so callers should
      // keep the return value.
      return base.Save();
    }
    #endregion

    #region DataAccess

    /// <summary>
    /// Called after an object is created.
    /// </summary>
    [RunLocal]
    protected override void DataPortal_Create()
    {
      // Runs on the client with no database call; the empty element list lets elements be added
      // before the first save.
      LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
      LoadProperty(ChargeElementListProperty, ChargeElementList.NewChargeElementList());
      CheckObjectRules();
    }

    /// <summary>
    /// Called after an object is inserted.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      // The transaction scope covers the row insert and the child element saves, so a failure in
      // either undoes both.
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargePercentInsert"))
        {
          #region Validation
          // A new object still has ChargePercentID 0 here, so the total procedure receives 0 for
          // it.
          CheckPercentage(ReadProperty(ChargeIDProperty), ReadProperty(ChargePercentIDProperty));
          #endregion
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_ChargePercentID", DbType.Int32));
          cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeID", ReadProperty(ChargeIDProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
          // SetParameters also adds the @p_ModifiedDate output parameter that is read back below,
          // so it must run before ExecuteNonQuery.
          SetParameters(ctx, cmd);
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ChargePercentNew, this);
          // The new ID has to be loaded before AddChargeElement, because each element added there
          // is given this ID.
          LoadProperty(ChargePercentIDProperty, (int)cmd.Parameters["@p_ChargePercentID"].Value);
          LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
          LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

          // Passing null for the position adds an element for every active element of the charge's
          // active record, not for a single position.
          AddChargeElement(true, null);
          UpdateChildren();
          // The checksum is taken last so that it reflects the new ID and dates; the next update's
          // concurrency check compares against it.
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }

    /// <summary>
    /// Called after an object is updated.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // Runs before any write, so if the stored row has changed since this object was loaded,
        // the update fails with nothing saved.
        CheckConcurrency(ReadProperty(ChargePercentIDProperty));
        #region Validation
        // When IsUpdateOnlyChargeElement is false, the row is checked and rewritten; otherwise
        // only the children are saved.
        if (!ReadProperty(IsUpdateOnlyChargeElementProperty))
        {
          CheckPercentage(ReadProperty(ChargeIDProperty), ReadProperty(ChargePercentIDProperty));
          using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargePercentUpdate"))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ChargePercentID", ReadProperty(ChargePercentIDProperty)));
            SetParameters(ctx, cmd);
            Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ChargePercentUpdate, this);
            LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
            UpdateChildren();
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
          }
        }
        #endregion
        else
        {
          // Only the element list is saved here, but the checksum is still refreshed so that later
          // concurrency checks match.
          UpdateChildren();
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }

    /// <summary>
    /// Used by Get; the criteria is a ChargePercentID, and only the first row read is used.
    /// </summary>
    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargePercentGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ChargePercentID", criteria));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // An empty result set raises a DataPortalException instead of leaving an object with
            // default values.
            if (dr.Read())
              Fetch(dr);
            else
              throw new DataPortalException(ExceptionResources.ChargePercentGet, this);
          }
        }
      }
    }
    #endregion

    #region Child Data Access

    /// <summary>
    /// Child save paths reuse the root methods, so a list-driven save also runs the concurrency,
    /// percentage and checksum steps.
    /// </summary>
    private void Child_Insert()
    {
      DataPortal_Insert();
    }

    private void Child_Update()
    {
      DataPortal_Update();
    }

    private void UpdateChildren()
    {
      // Passes this object as the parent, so each element's save can read the parent's current
      // values such as the ID that was just inserted.
      DataPortal.UpdateChild(ReadProperty(ChargeElementListProperty), this);
    }
    #endregion

    #region DataAccessHelpers

    private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {
      // The current user is recorded as the modifier on every insert and update.
      LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
      // The in-memory whole-number percent is stored as a fraction, for example 40 becomes 0.40.
      cmd.Parameters.Add(ctx.CreateParameter("@p_PercentOfCharge", ReadProperty(PercentOfChargeProperty) / 100));
      cmd.Parameters.Add(ctx.CreateParameter("@p_Comment", ReadProperty(CommentProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
      cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
    }

    /// <summary>
    /// Reads the fields of a row and takes a checksum, leaving the element list and update-only
    /// flag untouched.
    /// </summary>
    private void Fetch(NullableDataReader dr)
    {
      LoadProperty(ChargePercentIDProperty, dr.GetInt32("ChargePercentID"));
      LoadProperty(ChargeIDProperty, dr.GetInt32("ChargeID"));
      LoadProperty(PercentOfChargeProperty, dr.GetDecimal("PercentOfCharge") * 100);
      LoadProperty(OldPercentOfChargeProperty, dr.GetDecimal("PercentOfCharge") * 100);
      LoadProperty(CommentProperty, dr.GetNullableString("Comment"));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
      LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
      LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
      LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
      LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
      LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
    }

    /// <summary>
    /// Same row fields as the plain Fetch, plus the update-only flag passed by the caller.
    /// </summary>
    private void Fetch(NullableDataReader dr, bool isUpdateOnlyChargeElement)
    {
      LoadProperty(ChargePercentIDProperty, dr.GetInt32("ChargePercentID"));
      LoadProperty(ChargeIDProperty, dr.GetInt32("ChargeID"));
      LoadProperty(PercentOfChargeProperty, dr.GetDecimal("PercentOfCharge") * 100);
      LoadProperty(OldPercentOfChargeProperty, dr.GetDecimal("PercentOfCharge") * 100);
      LoadProperty(CommentProperty, dr.GetNullableString("Comment"));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
      LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
      LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
      LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
      LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
      LoadProperty(IsUpdateOnlyChargeElementProperty, isUpdateOnlyChargeElement);
      LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
    }

    /// <summary>
    /// Same row fields plus MaxPositionNo, the update-only flag and the element list fetched for
    /// this ID up to maxPositionNo.
    /// </summary>
    private void Fetch(NullableDataReader dr, int maxPositionNo, bool isUpdateOnlyChargeElement)
    {
      LoadProperty(ChargePercentIDProperty, dr.GetInt32("ChargePercentID"));
      LoadProperty(ChargeIDProperty, dr.GetInt32("ChargeID"));
      LoadProperty(PercentOfChargeProperty, dr.GetDecimal("PercentOfCharge") * 100);
      LoadProperty(OldPercentOfChargeProperty, dr.GetDecimal("PercentOfCharge") * 100);
      LoadProperty(CommentProperty, dr.GetNullableString("Comment"));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
      LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
      LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
      LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
      LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
      LoadProperty(MaxPositionNoProperty, maxPositionNo);
      LoadProperty(IsUpdateOnlyChargeElementProperty, isUpdateOnlyChargeElement);
      LoadProperty(ChargeElementListProperty, ChargeElementList.GetChargeElementList(ReadProperty(ChargePercentIDProperty), maxPositionNo));
      // The checksum comes after the element list is loaded, so it covers whatever the field
      // manager holds at that point.
      LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
    }

    /// <summary>
    /// Method to update the charge elements if the charge element is added or removed.
    /// Also updates the charge elements when a new charge element is added
    /// to the active.
    /// </summary>
    /// <param name="isAdd"></param>
    internal void AddChargeElement(bool isAdd, int? positionNo)
    {

      // Fetch paths other than the three-argument one leave the list null, so it is created empty
      // here before elements are added.
      if (ReadProperty(ChargeElementListProperty) == null)
        LoadProperty(ChargeElementListProperty, ChargeElementList.NewChargeElementList());

      // The charge's ActiveID determines which element definitions are listed.
      ChargeInfo chargeInfo = ChargeInfo.GetInfo(ReadProperty(ChargeIDProperty));
      ActiveElementInfoList elementInfoList;
      // With a position, the info list is requested for that position with the flag set to true;
      // without one, it is requested for the whole active record with the flag set to false.
      if (positionNo != null)
        elementInfoList = ActiveElementInfoList.GetInfoList(chargeInfo.ActiveID, positionNo.Value, true);
      else
        elementInfoList = ActiveElementInfoList.GetInfoList(chargeInfo.ActiveID, false);

      foreach (ActiveElementInfo elementInfo in elementInfoList)
      {
        ReadProperty(ChargeElementListProperty).Add(elementInfo.ActiveElementID, ReadProperty(ChargePercentIDProperty)); 

      }

    }

    /** 02/16/2011 - Added Missing Charge Element
      * Just add the last element that is not existing in database
      */
    internal void AddMissingChargeElement(int positionNo)
    {

      if (ReadProperty(ChargeElementListProperty) == null)
        LoadProperty(ChargeElementListProperty, ChargeElementList.NewChargeElementList());

      ActiveElementInfo elementInfo = ActiveElementInfo.GetInfo(ChargeInfo.GetInfo(ReadProperty(ChargeIDProperty)).ActiveID, positionNo);
      ReadProperty(ChargeElementListProperty).Add(elementInfo.ActiveElementID, ReadProperty(ChargePercentIDProperty)); 


    }

    /// <summary>
    /// Re-reads the row by ID, builds a second ChargePercent from it and compares its checksum with
    /// this object's.
    /// </summary>
    private void CheckConcurrency(int chargePercentID)
    {
      ChargePercent dbChargePercent = null;
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargePercentGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ChargePercentID", chargePercentID));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (dr.Read())
            {
              // The constructor is chosen from this object's own MaxPositionNo and update-only
              // flag, so the copy loads its fields the same way before the checksums are compared.
              if (ReadProperty(MaxPositionNoProperty) != 0)
                dbChargePercent = new ChargePercent(dr, ReadProperty(MaxPositionNoProperty), ReadProperty(IsUpdateOnlyChargeElementProperty));
              else
                dbChargePercent = new ChargePercent(dr, ReadProperty(IsUpdateOnlyChargeElementProperty));
            }
          }
        }
      }
      #region Concurrency checking
      // If no row is found, dbChargePercent stays null and the entity-missing error is raised.
      if (object.Equals(dbChargePercent, null))
        throw new DataPortalException(String.Format(StringResources.EntityNotExist, "ChargePercent"), this);
      if (!ReadProperty(Crc32Property).Equals(dbChargePercent.Crc32))
        throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "ChargePercent"), this);
      #endregion
    }

    /// <summary>
    /// Rejects the save when the total percentage for the charge would exceed 100.
    /// </summary>
    private void CheckPercentage(int chargeID, int chargePercentID)
    {
      decimal percentOfCharge = 0;
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargePercentTotal"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeID", chargeID));
          cmd.Parameters.Add(ctx.CreateParameter("@p_ChargePercentID", chargePercentID));
          object val = cmd.ExecuteScalar();
          // DBNull means the procedure returned no total, so the sum starts at 0; otherwise the
          // fraction is scaled up, for example 0.60 becomes 60.
          if (val != DBNull.Value)
            percentOfCharge = Convert.ToDecimal(val) * 100;

          // An obsolete record does not count toward the limit, so marking one obsolete never
          // fails this check.
          if (!ReadProperty(IsObsoleteProperty))
            percentOfCharge += ReadProperty(PercentOfChargeProperty);
        }
      }
      // For example, a returned 0.60 gives 60, and adding 45 gives 105, which throws; adding 40
      // gives 100, which passes, because only totals above 100 fail.
      if (percentOfCharge > 100)
        throw new DataPortalException(StringResources.PercentOfChargeMaxLimitError, this);

    }
    #endregion

    #endregion
  }
}
