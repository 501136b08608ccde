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
  /// Read-only lookup entry for a payment type, built either by the single-item data portal fetch
  /// or row by row from a list reader. Its business key is PaymentTypeID.
  /// </summary>
  [Serializable()]
  public class IXLATOPaymentTypeInfo : ReadOnlyBase<IXLATOPaymentTypeInfo>
  {
    #region Business Methods 

    /// <summary>
    /// Private constructor - use the factory methods to get an object
    /// </summary>
    private IXLATOPaymentTypeInfo()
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
    internal IXLATOPaymentTypeInfo(NullableDataReader dr)
    {
      // Used by the list fetch: the reader must already be positioned on a row, because this
      // constructor reads the current row and never advances it.
      Fetch(dr);
    }

    private static readonly PropertyInfo<int> PaymentTypeIDProperty = RegisterProperty<int>(typeof(IXLATOPaymentTypeInfo), new PropertyInfo<int>("PaymentTypeID", "Payment Type ID"));

    /// <summary>
    /// PaymentTypeIDProperty
    /// </summary>
    public int PaymentTypeID
    {
      get { return GetProperty(PaymentTypeIDProperty); }
    }

    /// <summary>
    /// Returns the business key of this object
    /// </summary>
    protected override object GetIdValue()
    {
      // Returning the ID makes two entries with the same PaymentTypeID count as the same object
      // for CSLA equality.
      return ReadProperty(PaymentTypeIDProperty);
    }

    private static readonly PropertyInfo<string> PaymentTypeProperty = RegisterProperty<string>(typeof(IXLATOPaymentTypeInfo), new PropertyInfo<string>("PaymentType", "Payment Type"));

    /// <summary>
    /// PaymentTypeProperty
    /// </summary>
    public string PaymentType
    {
      get { return GetProperty(PaymentTypeProperty); }
    }

    private static readonly PropertyInfo<string> PaymentTypeExProperty = RegisterProperty<string>(typeof(IXLATOPaymentTypeInfo), new PropertyInfo<string>("PaymentTypeEx", "Payment Type Extended"));

    /// <summary>
    /// PaymentID Extended PaymentType
    /// </summary>
    public string PaymentTypeEx
    {
      get { return GetProperty(PaymentTypeExProperty); }
    }

    #endregion

    #region Factory Methods

    /// <summary>
    /// Checks to see if the current user has rights to get this sub-object/data.
    /// </summary>
    public static bool CanGetObject()
    {
      // Every caller is allowed, so the security check in GetInfo never throws while this stays
      // true.
      return true;
    }

    /// <summary>
    /// Factory method. Loads a <see cref="IXLATOPaymentTypeInfo" /> object from the database, populating its child fields.
    /// </summary>
    /// <param name="paymentTypeID">The PaymentTypeID parameter of the IXLATOPaymentTypeInfo to fetch.</param>
    /// <returns>A reference to the fetched <see cref="IXLATOPaymentTypeInfo" /> object.</returns>
    public static IXLATOPaymentTypeInfo GetInfo(int paymentTypeID)
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPaymentTypeInfo"));
      
      // A missing ID does not return null; DataPortal_Fetch throws, and the data portal surfaces
      // that as an exception here.
      IXLATOPaymentTypeInfo returnValue = DataPortal.Fetch<IXLATOPaymentTypeInfo>(paymentTypeID);
      return returnValue;
    }
    
    private void DataPortal_Fetch(int criteria)
    {
      // The connection manager, command and reader are all disposed by the using blocks, even when
      // the not-found exception is thrown.
      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPaymentTypeGet"))
        {
          cmd.Parameters.Add(connManager.CreateParameter("@p_PaymentTypeID", criteria));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // Only the first row is read, so if the procedure returns more than one row for an ID,
            // the extra rows are ignored.
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
              // If not found, Throw an Exception
              throw new DataPortalException(ExceptionResources.IXLATOPaymentTypeInfoGet, this);
            }
          }
        }
      }
    }

    private void Fetch(NullableDataReader dr)
    {
      LoadProperty(PaymentTypeIDProperty, dr.GetInt32("PaymentTypeID"));
      LoadProperty(PaymentTypeProperty, dr.GetString("PaymentType"));
      // The extended text is built from values already loaded, so it must come after the two lines
      // above. For example, ID 3 with type "Cash" gives "3 [Cash]".
      LoadProperty(PaymentTypeExProperty, String.Format("{0} [{1}]", ReadProperty(PaymentTypeIDProperty), ReadProperty(PaymentTypeProperty)));
    }

    #endregion

  }
}
