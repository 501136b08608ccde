using System;
using Csla;
using Csla.Data;
using System.Data;
using System.Security;
using Csla.Validation;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// Read-only lookup entry for a purchase type, keyed by PurchaseTypeID and carrying a
  /// description.
  /// </summary>
  [Serializable()]
  public class IXLATOPurchaseTypeInfo : ReadOnlyBase<IXLATOPurchaseTypeInfo>
  {
    #region Business Methods 

    /// <summary>
    /// Private constructor - use the factory methods to get an object
    /// </summary>
    private IXLATOPurchaseTypeInfo()
    {
      // prevent direct creation
    }

    /// <summary>
    /// Create a new object from a data reader
    /// </summary>
    /// <param name="dr">A valid IDataReader</param>
    /// <remarks>
    /// This is internal because the objects creation factory method is restricted to the Application Layer only 
    /// </remarks>
    internal IXLATOPurchaseTypeInfo(NullableDataReader dr)
    {
      // The caller supplies a reader positioned on the current row, and the reader is not advanced
      // here.
      Fetch(dr);
    }

    private static readonly PropertyInfo<int> PurchaseTypeIDProperty = RegisterProperty<int>(typeof(IXLATOPurchaseTypeInfo), new PropertyInfo<int>("PurchaseTypeID", "Purchase Type ID"));

    /// <summary>
    /// PurchaseTypeIDProperty
    /// </summary>
    public int PurchaseTypeID
    {
      get { return GetProperty(PurchaseTypeIDProperty); }
    }

    /// <summary>
    /// Returns the business key of this object
    /// </summary>
    protected override object GetIdValue()
    {
      // Equality in CSLA follows PurchaseTypeID.
      return ReadProperty(PurchaseTypeIDProperty);
    }

    private static readonly PropertyInfo<string> PurchaseTypeDescProperty = RegisterProperty<string>(typeof(IXLATOPurchaseTypeInfo), new PropertyInfo<string>("PurchaseTypeDesc", "Purchase Type Description"));

    /// <summary>
    /// PurchaseTypeDescProperty
    /// </summary>
    public string PurchaseTypeDesc
    {
      get { return GetProperty(PurchaseTypeDescProperty); }
    }

    #endregion

    #region Factory Methods

    /// <summary>
    /// Checks to see if the current user has rights to get this sub-object/data.
    /// </summary>
    public static bool CanGetObject()
    {
      // Always true, so the permission check in GetInfo can never fail.
      return true;
    }

    /// <summary>
    /// Factory method. Loads a <see cref="IXLATOPurchaseTypeInfo" /> object from the database, populating its child fields.
    /// </summary>
    /// <param name="purchaseTypeID">The PurchaseTypeID parameter of the IXLATOPurchaseTypeInfo to fetch.</param>
    /// <returns>A reference to the fetched <see cref="IXLATOPurchaseTypeInfo" /> object.</returns>
    public static IXLATOPurchaseTypeInfo GetInfo(int purchaseTypeID)
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPurchaseTypeInfo"));
      
      // A missing ID makes DataPortal_Fetch throw, so this never returns an empty object.
      IXLATOPurchaseTypeInfo returnValue = DataPortal.Fetch<IXLATOPurchaseTypeInfo>(purchaseTypeID);
      return returnValue;
    }
    
    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPurchaseTypeGet"))
        {
          cmd.Parameters.Add(connManager.CreateParameter("@p_PurchaseTypeID", criteria));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // Only one row is consumed. If none comes back, the not-found data error is raised.
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
              // If not found, Throw an Exception
              throw new DataPortalException(ExceptionResources.IXLATOPurchaseTypeInfoGet, this);
            }
          }
        }
      }
    }

    private void Fetch(NullableDataReader rdr)
    {
      LoadProperty(PurchaseTypeIDProperty, rdr.GetInt32("PurchaseTypeID"));
      LoadProperty(PurchaseTypeDescProperty, rdr.GetString("PurchaseTypeDesc"));
    }

    #endregion

  }
}
