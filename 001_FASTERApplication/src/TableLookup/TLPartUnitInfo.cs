/*
 * Holds one part unit as a read-only CSLA object. It is looked up by code and description through
 * faster.TLPartUnitGet, or built from a reader row by TLPartUnitInfoList. GetInfo wraps both
 * values in a private Criteria that the data portal routes to DataPortal_Fetch. That path and the
 * reader constructor both fill the fields through the shared Fetch.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using System.Data.SqlClient;
using System.Data;

using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
  #region TLPartUnitInfo

  /// <summary>
  /// TLPartUnitInfo (read only object).<br/>
  /// This is a generated <see cref="TLPartUnitInfo"/> base object.
  /// </summary>
  [Serializable()]
  public class TLPartUnitInfo : ReadOnlyBase<TLPartUnitInfo>
  {
    #region Attributes

    private static readonly PropertyInfo<int> PartUnitIDProperty = RegisterProperty<int>(typeof(TLPartUnitInfo), new PropertyInfo<int>("PartUnitID", "Part Unit ID"));
        private static readonly PropertyInfo<String> PartUnitProperty = RegisterProperty<String>(typeof(TLPartUnitInfo), new PropertyInfo<String>("PartUnit", "Part Unit"));
        private static readonly PropertyInfo<String> PartUnitDescProperty = RegisterProperty<String>(typeof(TLPartUnitInfo), new PropertyInfo<String>("PartUnitDesc", "Part Unit Description"));
        /// <summary>
        /// Here the display text puts the code first with no leading space, so code EA with
        /// description Each gives "EA [Each]". TLPartUnit builds " Each [EA]" instead.
        /// </summary>
        private static readonly PropertyInfo<string> PartUnitDescExProperty = RegisterProperty<string>(typeof(TLPartUnitInfo), new PropertyInfo<string>("PartUnitDescEx", "Part Unit Description Extended"));
        private static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<Boolean>(typeof(TLPartUnitInfo), new PropertyInfo<Boolean>("IsObsolete", "Is Obsolete"));
        #endregion

    #region Business Properties and Methods

      public Int32 PartUnitID
      {
          get { return GetProperty(PartUnitIDProperty); }
      }

      public String PartUnit
      {
          get { return GetProperty(PartUnitProperty); }
      }

      public String PartUnitDesc
      {
          get { return GetProperty(PartUnitDescProperty); }
      }

      public string PartUnitDescEx
      {
          get { return GetProperty(PartUnitDescExProperty); }
      }

      public Boolean IsObsolete
      {
        get { return GetProperty(IsObsoleteProperty); }
      }

    /// <summary>
    /// Identity follows the unit code, as in TLPartUnit.
    /// </summary>
    protected override object GetIdValue()
    {
        return ReadProperty(PartUnitProperty);
    }

    #endregion

    #region Factory Methods

    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Both values are sent to the lookup procedure. DataPortalException is thrown when it returns
    /// no row.
    /// </summary>
    public static TLPartUnitInfo GetInfo(string partUnit, string partUnitDesc)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(
                                ExceptionResources.ObjectViewNotAllowed,
                                "TLPartUnitInfo"));

      return DataPortal.Fetch<TLPartUnitInfo>(new Criteria(partUnit,partUnitDesc));
    }

    #endregion

    #region Constructor

    private TLPartUnitInfo() { }

    /// <summary>
    /// This constructor does not advance the reader, so the caller must already have called Read
    /// and positioned it on a row.
    /// </summary>
    internal TLPartUnitInfo(NullableDataReader dr)
    {
      Fetch(dr);
    }
    #endregion

    #region Data Access

    /// <summary>
    /// The class is serializable so it can cross the data portal. It only carries the two lookup
    /// values into DataPortal_Fetch.
    /// </summary>
    [Serializable()]
    private class Criteria
    {
        private readonly string _partUnit = string.Empty;
        private readonly string _partUnitDesc = string.Empty;
        public string PartUnit
        {
            get { return _partUnit; }
        }
        public string PartUnitDesc
        {
            get { return _partUnitDesc; }
        }

        public Criteria(string partUnit, string partUnitDesc)
        {
            _partUnit = partUnit;
            _partUnitDesc = partUnitDesc;
        }
    }

      /// <summary>
      /// Only the first row the reader returns is used. No row raises TLPartUnitInfoGet.
      /// </summary>
      private void DataPortal_Fetch(Criteria criteria)
      {
          using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
          {
              using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUnitGet"))
              {
                  cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnit", criteria.PartUnit));
                  cmd.Parameters.Add(ctx.CreateParameter("@p_PartUnitDesc", criteria.PartUnitDesc));
                  using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                  {
                      if (dr.Read())
                       Fetch(dr);
                      else
                          throw new DataPortalException(ExceptionResources.TLPartUnitInfoGet, this);
                      }
              }
          }
      }
      /// <summary>
      /// The display text is built last, because it reads the code and description loaded just
      /// before it.
      /// </summary>
      private void Fetch(NullableDataReader dr)
      {
          LoadProperty(PartUnitIDProperty, dr.GetInt32("PartUnitID"));
          LoadProperty(PartUnitProperty, dr.GetString("PartUnit"));
          LoadProperty(PartUnitDescProperty, dr.GetString("PartUnitDesc"));
          LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
          LoadProperty(PartUnitDescExProperty, string.Format("{0} [{1}]", ReadProperty(PartUnitProperty),
                  ReadProperty(PartUnitDescProperty)));
      }

    #endregion
  }

  #endregion
}
