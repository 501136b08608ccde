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
  /// Read-only lookup entry for a product type, keyed by ProductTypeID. It has no derived extended
  /// text.
  /// </summary>
  [Serializable()]
  public class IXLATOProductTypeInfo : ReadOnlyBase<IXLATOProductTypeInfo>
  {
    #region Business Methods 

    /// <summary>
    /// Private constructor - use the factory methods to get an object
    /// </summary>
    private IXLATOProductTypeInfo()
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
    internal IXLATOProductTypeInfo(NullableDataReader dr)
    {
      // The reader must already be on a row. This constructor reads it and never advances the
      // reader.
      Fetch(dr);
    }

    private static readonly PropertyInfo<int> ProductTypeIDProperty = RegisterProperty<int>(typeof(IXLATOProductTypeInfo), new PropertyInfo<int>("ProductTypeID", "Product Type ID"));

    /// <summary>
    /// ProductTypeIDProperty
    /// </summary>
    public int ProductTypeID
    {
      get { return GetProperty(ProductTypeIDProperty); }
    }

    /// <summary>
    /// Returns the business key of this object
    /// </summary>
    protected override object GetIdValue()
    {
      // The ID acts as the CSLA identity, so entries with equal ProductTypeID are treated as
      // equal.
      return ReadProperty(ProductTypeIDProperty);
    }

    private static readonly PropertyInfo<string> ProductTypeProperty = RegisterProperty<string>(typeof(IXLATOProductTypeInfo), new PropertyInfo<string>("ProductType", "Product Type"));

    /// <summary>
    /// ProductTypeProperty
    /// </summary>
    public string ProductType
    {
      get { return GetProperty(ProductTypeProperty); }
    }

    #endregion

    #region Factory Methods

    /// <summary>
    /// Checks to see if the current user has rights to get this sub-object/data.
    /// </summary>
    public static bool CanGetObject()
    {
      // Always true, so GetInfo never raises the security exception.
      return true;
    }

    /// <summary>
    /// Factory method. Loads a <see cref="IXLATOProductTypeInfo" /> object from the database, populating its child fields.
    /// </summary>
    /// <param name="productTypeID">The ProductTypeID parameter of the IXLATOProductTypeInfo to fetch.</param>
    /// <returns>A reference to the fetched <see cref="IXLATOProductTypeInfo" /> object.</returns>
    public static IXLATOProductTypeInfo GetInfo(int productTypeID)
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOProductTypeInfo"));
      
      // An unknown ID results in an exception from DataPortal_Fetch, never a null.
      IXLATOProductTypeInfo returnValue = DataPortal.Fetch<IXLATOProductTypeInfo>(productTypeID);
      return returnValue;
    }
    
    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOProductTypeGet"))
        {
          cmd.Parameters.Add(connManager.CreateParameter("@p_ProductTypeID", criteria));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // Only the first row is used, and no row at all is reported as a data error.
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
              // If not found, Throw an Exception
              throw new DataPortalException(ExceptionResources.IXLATOProductTypeInfoGet, this);
            }
          }
        }
      }
    }

    private void Fetch(NullableDataReader dr)
    {

      LoadProperty(ProductTypeIDProperty, dr.GetInt32("ProductTypeID"));
      LoadProperty(ProductTypeProperty, dr.GetString("ProductType"));
    }
    #endregion

  }
}
