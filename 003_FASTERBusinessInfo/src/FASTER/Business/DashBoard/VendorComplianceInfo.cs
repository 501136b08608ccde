/*
 * Holds one read-only dashboard row pairing a vendor with its number of overdue orders. The
 * internal constructor loads it once from a NullableDataReader. The vendor name is passed through
 * Function.RemoveSpecialCharacterFromString before it is stored, so the property returns the
 * processed text rather than the raw column value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Csla;
using System.Data;
using FASTER.Application.Common;
using System.Web;

namespace FASTER.Business.DashBoard
{
  [Serializable()]
  public class VendorComplianceInfo : ReadOnlyBase<VendorComplianceInfo>
  {
    #region Proeprties Definitions

    static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
    static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
    static readonly PropertyInfo<int> NoOfOrdersOverDueProperty = RegisterProperty<int>(c => c.NoOfOrdersOverDue);

    #endregion

    #region Proeprties Get / Set

    public int VendorID
    {
      get { return GetProperty(VendorIDProperty); }
    }

    public string VendorName
    {
      get { return GetProperty(VendorNameProperty); }
    }

    public int NoOfOrdersOverDue
    {
      get { return GetProperty(NoOfOrdersOverDueProperty); }
    }

    #endregion

    #region Factory Methods
    /// <summary>
    /// Private Constructor
    /// </summary>
    private VendorComplianceInfo()
    {
      /* require use of factory methods */
    }

    /// <summary>
    /// Called from the List
    /// </summary>
    internal VendorComplianceInfo(NullableDataReader rdr)
    {
      Fetch(rdr);
    }

    private void Fetch(NullableDataReader rdr)
    {
      LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
      // The name is processed once at load time, so every later read of VendorName returns the
      // same processed string.
      LoadProperty(VendorNameProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("VendorName")));
      LoadProperty(NoOfOrdersOverDueProperty, rdr.GetInt32("NoOfOrdersOverDue"));
    }
    #endregion
  }
}
