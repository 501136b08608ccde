/*
 * Holds a charge's ChargePercent records as a child list. It is loaded either by charge ID through
 * a root fetch or through a criteria object used for child fetches. The criteria's flags control
 * whether the query asks for one element position, and which ChargePercent constructor builds each
 * row. Change events are turned off while rows are added. The Add helper loads a single record by
 * ID, edits it, saves it at once, and appends the saved copy.
 */
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Serialization;
using Csla.Serialization.Mobile;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;

namespace FASTER.Business.Accounting
{
  [Serializable()]
  public class ChargePercentList : BusinessListBase<ChargePercentList, ChargePercent>
  {
    #region Authorization Rules

    /// <summary>
    /// Determines whether this instance can get object.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if this instance can get object; otherwise, <c>false</c>.
    /// </returns>
    public static bool CanGetObject()
    {
      // All three checks use the same ChargePercentGet permission.
      return AccountingPermission.Check(AccountingPerm.ChargePercentGet);
    }

    /// <summary>
    /// Determines whether this instance can add object.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if this instance can add object; otherwise, <c>false</c>.
    /// </returns>
    public static bool CanAddObject()
    {
      return AccountingPermission.Check(AccountingPerm.ChargePercentGet);
    }

    /// <summary>
    /// Determines whether this instance can edit object.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if this instance can edit object; otherwise, <c>false</c>.
    /// </returns>
    public static bool CanEditObject()
    {
      return AccountingPermission.Check(AccountingPerm.ChargePercentGet);
    }
    #endregion

    #region Factory Methods

    private ChargePercentList()
    { /* require use of factory methods */
      // Every instance is marked as a child, so its saving is driven by the object that owns it.
      MarkAsChild();
    }

    /// <summary>
    /// Factory method of new ChargePercent collection.
    /// </summary>
    internal static ChargePercentList NewChargePercentList()
    {
      // Creates an empty child list without touching the database.
      return DataPortal.CreateChild<ChargePercentList>();
    }

    /// <summary>
    /// Factory method to retrieve all ChargePercent objects from data base.
    /// </summary>
    internal static ChargePercentList GetChargePercentList(int chargeID)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ChargePercentList"));

      // The criteria is a charge ID, and DataPortal_Fetch adds every row for that charge.
      return DataPortal.Fetch<ChargePercentList>(chargeID);
    }

    internal static ChargePercentList GetChargePercentList(int chargeID, int maxPositionNo, bool isMissingElement, bool isUpdateOnlyChargeElement)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ChargePercentList"));

      // A child fetch that goes through Child_Fetch with the four values packed into
      // ChargePercentChildCriteria.
      return DataPortal.FetchChild<ChargePercentList>(new ChargePercentChildCriteria(chargeID, maxPositionNo, isMissingElement, isUpdateOnlyChargeElement));
    }
    #endregion

    #region DataAccessPortal

    /// <summary>
    /// Serializable so that it can be passed through the data portal as the fetch criteria.
    /// </summary>
    [Serializable()]
    private class ChargePercentChildCriteria
    {
      #region Properties
      /// <summary>
      /// Fields are read-only and are set once in the constructor.
      /// </summary>
      private readonly int _chargeID;
      public int ChargeID
      {
        get { return _chargeID; }
      }

      private readonly int _maxPositionNo;
      public int MaxPositionNo
      {
        get { return _maxPositionNo; }
      }

      private readonly bool _isMissingElement;
      public bool IsMissingElement
      {
        get { return _isMissingElement; }
      }

      private readonly bool _updateOnlyChargeElement = true;
      public bool UpdateOnlyChargeElement
      {
        get { return _updateOnlyChargeElement; }
      }
      #endregion

      public ChargePercentChildCriteria(int chargeID, int maxPositionNo, bool isMissingElement, bool updateOnlyChargeElement)
      {
        _chargeID = chargeID;
        _maxPositionNo = maxPositionNo;
        _isMissingElement = isMissingElement;
        _updateOnlyChargeElement = updateOnlyChargeElement;
      }
    }
    #endregion

    #region DataAccessPortal

    private void DataPortal_Fetch(int criteria)
    {
      // List-changed events are turned off while rows are added, so the loop does not raise one
      // event per row, and are turned back on afterwards.
      RaiseListChangedEvents = false;
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargePercentGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeID", criteria));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            while (dr.Read())
              Add(new ChargePercent(dr));
          }
        }
      }
      RaiseListChangedEvents = true;
    }

    private void Child_Fetch(ChargePercentChildCriteria criteria)
    {
      RaiseListChangedEvents = false;
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargePercentGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeID", criteria.ChargeID));
          // Only when a missing element is being looked for does the query receive a position, and
          // MaxPositionNo supplies it.
          if (criteria.IsMissingElement)
            cmd.Parameters.Add(ctx.CreateParameter("@p_MissingChargeElementPosition", criteria.MaxPositionNo));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            while (dr.Read())
            {
              // Missing-element rows are built without an element list; otherwise each row loads
              // its element list up to MaxPositionNo.
              if (criteria.IsMissingElement)
                Add(new ChargePercent(dr, criteria.UpdateOnlyChargeElement));
              else
                Add(new ChargePercent(dr, criteria.MaxPositionNo, criteria.UpdateOnlyChargeElement));
            }
          }
        }
      }
      RaiseListChangedEvents = true;
    }
    #endregion

    #region Helper Method
    /// <summary>
    /// Set the parameter when adding specific object to the list.
    /// </summary>
    /// <param name="chargePercentID"></param>
    /// <param name="chargeID"></param>
    /// <param name="percentOfCharge"></param>
    /// <param name="isObsolete"></param>
    public void Add(int chargePercentID, int chargeID, decimal percentOfCharge, bool isObsolete)
    {
      // Get applies its own permission check and throws if no row has this ID.
      ChargePercent chargePercent = ChargePercent.Get(chargePercentID);
      chargePercent.ChargeID = chargeID;
      chargePercent.PercentOfCharge = percentOfCharge;
      chargePercent.IsObsolete = isObsolete;
      // The record is saved as a separate root before it is added, so the database already holds
      // the change; Save returns a new instance, which is the one kept.
      chargePercent = chargePercent.Save();
      Add(chargePercent);
    }
    #endregion
  }
}
