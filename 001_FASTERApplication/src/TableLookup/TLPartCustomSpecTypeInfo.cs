using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TLPartCustomSpecTypeInfo (read only object).<br />
  /// This is a generated <see cref="TLPartCustomSpecTypeInfo"/> business object.
  /// </summary>
  /// <remarks>
  /// This class is an item of <see cref="TLPartCustomSpecTypeInfoList"/> collection.
  /// </remarks>
  [Serializable]
  public class TLPartCustomSpecTypeInfo : ReadOnlyBase<TLPartCustomSpecTypeInfo>
  {
    #region Business Properties
    
    /// <summary>
    /// Maintains metadata about <see cref="PartCustomSpecTypeID"/> property.
    /// </summary>
    private static readonly PropertyInfo<int> PartCustomSpecTypeIDProperty = RegisterProperty<int>(new PropertyInfo<int>("PartCustomSpecTypeID", "Part Custom Specification Type ID"));

    /// <summary>
    /// Gets the Part Custom Specification Type ID.
    /// </summary>
    /// <value>The Part Custom Specification Type ID.</value>
    public int PartCustomSpecTypeID
    {
      get { return GetProperty(PartCustomSpecTypeIDProperty); }
    }

    /// <summary>
    /// Maintains metadata about <see cref="PartCustomSpecType"/> property.
    /// </summary>
    private static readonly PropertyInfo<string> PartCustomSpecTypeProperty = RegisterProperty<string>(new PropertyInfo<string>("PartCustomSpecType", "Part Custom Specification Type"));

    /// <summary>
    /// Gets the Part Custom Specification Type.
    /// </summary>
    /// <value>The Part Custom Specification Type.</value>
    public string PartCustomSpecType
    {
      get { return GetProperty(PartCustomSpecTypeProperty); }
    }

    /// <summary>
    /// Maintains metadata about <see cref="IsObsolete"/> property.
    /// </summary>
    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

    /// <summary>
    /// Gets the Is Obsolete.
    /// </summary>
    /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
    }
    
    #endregion
    
    #region Constructor
    
    private TLPartCustomSpecTypeInfo()
    { /* require use of factory method */ }

    /// <summary>
    /// Called for each row of the list fetch, and by the single-item fetches below. The reader must
    /// be positioned on a row that has all three columns.
    /// </summary>
    internal TLPartCustomSpecTypeInfo(NullableDataReader dr)
    {
        Fetch(dr);
    }
    
    /// <summary>
    /// Returns the identity for the data object.
    /// </summary>
    /// <returns>Identity value in primitive form.</returns>
    protected override object GetIdValue()
    {
      return ReadProperty(PartCustomSpecTypeIDProperty);
    }
    #endregion
    #region Factory Methods
    /// <summary>
    /// Determines whether the current user can retrieve the requested object.
    /// </summary>
    /// <returns>A value indicating if fetching is allowed.</returns>
    public static bool CanGetObject()
    {
      return true;
    }
    /// <summary>
    /// Factory method. Loads a <see cref="TLPartCustomSpecTypeInfo"/> object, based on given parameters.
    /// </summary>
    /// <param name="partCustomSpecTypeID">The Part Custom Specification Type ID</param>
    /// <returns>A reference to the fetched <see cref="TLPartCustomSpecTypeInfo"/> object.</returns>
    public static TLPartCustomSpecTypeInfo GetInfo(int partCustomSpecTypeID)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCustomSpecTypeInfo"));

      return DataPortal.Fetch<TLPartCustomSpecTypeInfo>(partCustomSpecTypeID);
    }

    /// <summary>
    /// Factory method. Loads a <see cref="TLPartCustomSpecTypeInfo"/> object, based on given parameters.
    /// </summary>
    /// <param name="partCustomSpecType">The Part Custom Specification Type.</param>
    /// <returns>A reference to the fetched <see cref="TLPartCustomSpecTypeInfo"/> object.</returns>
    public static TLPartCustomSpecTypeInfo GetInfo(string partCustomSpecType)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCustomSpecTypeInfo"));

      return DataPortal.Fetch<TLPartCustomSpecTypeInfo>(partCustomSpecType);
    }
    #endregion
    #region Data Access
    /// <summary>
    /// The lookup is by ID. When no row matches, it throws instead of returning an empty object.
    /// </summary>
    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecTypeGet"))
        {
          cmd.Parameters.Add(cm.CreateParameter("@p_PartCustomSpecTypeID", criteria));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
								throw new DataPortalException(ExceptionResources.TLPartCustomSpecTypeInfoGet, this);
            }
          }
        }
      }
    }

    /// <summary>
    /// The lookup is by exact type name, through the same stored procedure used by the insert
    /// duplicate check. Only the first matching row is loaded.
    /// </summary>
    private void DataPortal_Fetch(string criteria)
    {
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecTypeGet"))
        {
          // The name is passed as a parameter, never concatenated into SQL, and null is passed
          // through as given.
          cmd.Parameters.Add(cm.CreateParameter("@p_PartCustomSpecType", criteria));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
								throw new DataPortalException(ExceptionResources.TLPartCustomSpecTypeInfoGet, this);
            }
          }
        }
      }
    }

    private void Fetch(NullableDataReader dr)
    {
      // Value properties
      LoadProperty(PartCustomSpecTypeIDProperty, dr.GetInt32("PartCustomSpecTypeID"));
      LoadProperty(PartCustomSpecTypeProperty, dr.GetString("PartCustomSpecType"));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
    }
    #endregion
  } // TLPartCustomSpecTypeInfo
} // FASTER.Application.TableLookup
