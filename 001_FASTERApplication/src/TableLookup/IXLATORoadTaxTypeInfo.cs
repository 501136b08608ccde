using System;
using Csla;
using Csla.Data;
using System.Data;
using System.Security;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// IXLATORoadTaxType Business Object (Read-Only).
  /// </summary>
  [Serializable()]
  public class IXLATORoadTaxTypeInfo : ReadOnlyBase<IXLATORoadTaxTypeInfo>
  {
    #region Business Properties and Methods

    //define the fields
    /// <summary>
    /// Get the Road Tax Type ID 
    /// </summary>
    public int RoadTaxTypeID
    {
      // Values are loaded only by Fetch through the private setters.
      get { return GetProperty(RoadTaxTypeIDProperty); }
      private set { LoadProperty(RoadTaxTypeIDProperty, value); }
    }

    /// <summary>
    /// Get the Road Tax Type Description
    /// </summary>
    public string RoadTaxTypeDesc
    {
      get { return GetProperty(RoadTaxTypeDescProperty); }
      private set { LoadProperty(RoadTaxTypeDescProperty, value); }
    }

    /// <summary>
    /// Get the Road Tax Type Description (Extended)
    /// </summary>
    public string RoadTaxTypeDescEx
    {
      get { return GetProperty(RoadTaxTypeDescExProperty); }
      private set { LoadProperty(RoadTaxTypeDescExProperty, value); }
    }

    #endregion

    #region Business Rules

    #endregion

    #region Factory Methods

    /// <summary>
    /// Private constructor to prevent direct creation
    /// </summary>
    private IXLATORoadTaxTypeInfo()
    {
      // Prevent creation of this object directly
    }

    /// <summary>
    /// Internal constructor to create the object
    /// </summary>
    /// <param name="dr">A valid SafeDataReader</param>
    internal IXLATORoadTaxTypeInfo(SafeDataReader dr)
    {
      // Builds an entry from the list reader's current row without advancing it.
      Fetch(dr);
    }

    /// <summary>
    /// Factory method. Loads a <see cref="IXLATORoadTaxTypeInfo" /> object, based on <see cref="RoadTaxTypeID" />.
    /// </summary>
    /// <param name="roadTaxTypeID">The Road Tax Type ID.</param>
    /// <returns>A reference to the fetched <see cref="IXLATORoadTaxTypeInfo" /> object.</returns>
    public static IXLATORoadTaxTypeInfo GetInfo(int roadTaxTypeID)
    {
      // Unlike the other lookups, this does no permission check, and a missing ID does not throw.
      return DataPortal.Fetch<IXLATORoadTaxTypeInfo>(roadTaxTypeID);
    }

    /// <summary>
    /// Loads a <see cref="IXLATORoadTaxTypeInfo" /> object from the database, based on given criteria.
    /// </summary>
    /// <param name="criteria">The Road Tax Type ID.</param>
    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cm = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATORoadTaxTypeGet"))
        {
          cm.Parameters.Add(connManager.CreateParameter("@p_RoadTaxTypeID", criteria));

          using (SafeDataReader dr = new SafeDataReader(cm.ExecuteReader(true)))
          {
            // With no row nothing is loaded, so the caller gets an object with default values
            // instead of an error.
            if (dr.Read())
              Fetch(dr);
          }
        }
      }
    }

    /// <summary>
    /// Loads the data from the given data reader.
    /// </summary>
    /// <param name="dr">The SafeDataReader object containing the data to load.</param>
    private void Fetch(SafeDataReader dr)
    {
      RoadTaxTypeID = dr.GetInt32("RoadTaxTypeID");
      RoadTaxTypeDesc = dr.GetString("RoadTaxTypeDesc");
      // Uses the ID and description set just above, so it must run after them. For example, ID 2
      // with "Annual" gives "2 [Annual]".
      RoadTaxTypeDescEx = String.Format("{0} [{1}]", RoadTaxTypeID, RoadTaxTypeDesc);
    }
    #endregion

    #region CSLA Properties
    /// <summary>
    /// Identifies the RoadTaxTypeID property.
    /// </summary>
    private static readonly PropertyInfo<Int32> RoadTaxTypeIDProperty = RegisterProperty<Int32>(c => c.RoadTaxTypeID);
    /// <summary>
    /// Identifies the RoadTaxTypeDesc property.
    /// </summary>
    private static readonly PropertyInfo<String> RoadTaxTypeDescProperty = RegisterProperty<String>(c => c.RoadTaxTypeDesc);

    /// <summary>
    /// Identifies the RoadTaxTypeDescEx property.
    /// </summary>
    private static readonly PropertyInfo<String> RoadTaxTypeDescExProperty = RegisterProperty<String>(c => c.RoadTaxTypeDescEx);
    #endregion
  }
}
