/*
 * Read-only view of one engine location, exposing its ID, description, obsolete flag and an
 * extended description. GetInfo fetches a single row by ID through the faster.TLEngineLocationGet
 * procedure. The internal reader constructor lets TLEngineLocationInfoList build one instance for
 * each row of a result it is already reading. Values are loaded only through Fetch, and the class
 * has no write path.
 */
using System;
using System.Security;
using CslaDataProvider = Csla.Data;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TLEngineLocationInfo (read only object).
  /// </summary>
  [Serializable()]
  public class TLEngineLocationInfo : ReadOnlyBase<TLEngineLocationInfo>
  {
    #region Properties

    private static readonly PropertyInfo<int> EngineLocationIDProperty = RegisterProperty<int>(typeof(TLEngineLocationInfo), new PropertyInfo<int>("EngineLocationID", "Engine Location ID"));
    /// <summary>
    /// Engine location ID
    /// </summary>
    /// <value>EngineLocationID</value>
    public int EngineLocationID
    {
      get { return GetProperty(EngineLocationIDProperty); }
    }

    private static readonly PropertyInfo<string> EngineLocationProperty = RegisterProperty<string>(typeof(TLEngineLocationInfo), new PropertyInfo<string>("EngineLocation", "Engine Location"));
    /// <summary>
    /// Engine location description
    /// </summary>
    /// <value>EngineLocation</value>
    public string EngineLocation
    {
      get { return GetProperty(EngineLocationProperty); }
    }

    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLEngineLocationInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
    /// <summary>
    /// Whether the engine location is obsolete
    /// </summary>
    /// <value>IsObsolete</value>
    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
    }

    /// <summary>
    /// Fetch loads no column into this property, so instances built here keep its default value.
    /// </summary>
    private static readonly PropertyInfo<string> EngineLocationExProperty = RegisterProperty<string>(typeof(TLEngineLocationInfo), new PropertyInfo<string>("EngineLocationEx", "Engine Location Extended"));
    /// <summary>
    /// Extended engine location description
    /// </summary>
    /// <value>EngineLocationEx</value>
    public string EngineLocationEx
    {
      get { return GetProperty(EngineLocationExProperty); }
    }
    #endregion

    #region Factory Methods

    /// <summary>
    /// Returns an existing <see cref="TLEngineLocationInfo"/> object.
    /// </summary>
    /// <param name="engineLocationID">ID of the engine location.</param>
    /// <returns>A reference to the fetched <see cref="TLEngineLocationInfo"/>.</returns>
    public static TLEngineLocationInfo GetInfo(int engineLocationID )
    {
      // CanGetObject always returns true, so this check never throws as written.
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLEngineLocationInfo"));
      return DataPortal.Fetch<TLEngineLocationInfo>(engineLocationID);
    }

    #endregion  

    #region Constructor
    private TLEngineLocationInfo() {  /* require use of factory methods */ }

    /// <summary>
    /// Reads the reader's current row without moving it forward; the caller must already have
    /// called Read and remains the owner of the reader.
    /// </summary>
    internal TLEngineLocationInfo(NullableDataReader dr)
    {
      Fetch(dr);
    }

    /// <summary>
    /// override to indicate the business object id
    /// </summary>
    protected override object GetIdValue()
    {
      return (this.ReadProperty(EngineLocationIDProperty));
    }
    #endregion

    #region Data Access

    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure,
          "faster.TLEngineLocationGet"))
        {
          cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_EngineLocationID", criteria));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // Only the first returned row is read. When no row matches the ID, DataPortalException
            // is raised with TLEngineLocationInfoGet.
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
              throw new DataPortalException(ExceptionResources.TLEngineLocationInfoGet, this);
          }
        }
      }
    }

    /// <summary>
    /// The column names must match the procedure's result set. The editable TLEngineLocation reads
    /// these same three columns.
    /// </summary>
    private void Fetch(NullableDataReader dr)
    {
      LoadProperty(EngineLocationIDProperty, dr.GetInt32("EngineLocationID"));
      LoadProperty(EngineLocationProperty, dr.GetString("EngineLocation"));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
    }

    #endregion

    #region Authorization

    public static bool CanGetObject()
    {
      return true;
    }
    #endregion  

  }
}
