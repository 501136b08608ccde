/*
 * Holds one read-only row about a fiscal-year beginning meter reading. The internal constructor
 * fills it once from a SafeDataReader, and getter-only properties expose the values through CSLA
 * registered fields. The two date properties convert to local time on every read. The stored
 * fields keep exactly what the reader returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Csla;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;
using System.Web;

namespace FASTER.BusinessInfo
{
  [Serializable()]
  public class BeginFYMeterReadingsInfo : ReadOnlyBase<BeginFYMeterReadingsInfo>
  {
    #region Proeprties Definitions

    /// <summary>
    /// Registered with the lambda form, so CSLA takes the property name from the expression; the
    /// name must stay in step with the public property of the same name.
    /// </summary>
    static readonly PropertyInfo<int> BeginFYMeterReadingIDProperty = RegisterProperty<int>(c => c.BeginFYMeterReadingID);
    static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
    static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
    static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
    static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
    static readonly PropertyInfo<string> BeginFiscalMonthProperty = RegisterProperty<string>(c => c.BeginFiscalMonth);
    static readonly PropertyInfo<string> UserNameProperty = RegisterProperty<string>(c => c.UserName);

    #endregion

    #region Proeprties Get / Set
    public int BeginFYMeterReadingID
    {
      get { return GetProperty(BeginFYMeterReadingIDProperty); }
    }

    public int CreatedUserID
    {
      get { return GetProperty(CreatedUserIDProperty); }
    }

    public DateTime CreatedDate
    {
      // Function.ToLocalTime runs on each get rather than at load time, so repeated reads convert
      // the raw loaded value again instead of converting twice.
      get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
    }

    public int ModifiedUserID
    {
      get { return GetProperty(ModifiedUserIDProperty); }
    }

    public DateTime ModifiedDate
    {
      get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
    }

    public string BeginFiscalMonth
    {
      get { return GetProperty(BeginFiscalMonthProperty); }
    }

    public string UserName
    {
      get { return GetProperty(UserNameProperty); }
    }

    #endregion

    #region Factory Methods
    /// <summary>
    /// Private Constructor
    /// </summary>
    private BeginFYMeterReadingsInfo()
    {
      /* require use of factory methods */
    }

    /// <summary>
    /// Called from the List
    /// </summary>
    internal BeginFYMeterReadingsInfo(SafeDataReader rdr)
    {
      // Only the Fetch call populates the object; no property has a setter, so the values stay as
      // loaded.
      Fetch(rdr);
    }

    private void Fetch(SafeDataReader rdr)
    {
      // Column names must match the result set exactly. SafeDataReader is CSLA's wrapper that
      // turns database nulls into type defaults, such as 0 for the ints and an empty string for
      // the strings.
      LoadProperty(BeginFYMeterReadingIDProperty, rdr.GetInt32("BeginFYMeterReadingID"));
      LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
      LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
      LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
      LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
      // BeginFiscalMonth is read and kept as text, with no parsing into a number or date.
      LoadProperty(BeginFiscalMonthProperty, rdr.GetString("BeginFiscalMonth"));
      LoadProperty(UserNameProperty, rdr.GetString("UserName"));
    }
    #endregion
  }
}
