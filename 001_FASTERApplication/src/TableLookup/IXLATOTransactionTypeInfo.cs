/*
 * Loads one read-only transaction type, an ID and its description, by either value. GetInfo(int)
 * and GetInfo(string) both pass the CanGetObject check and call DataPortal.Fetch, which runs the
 * DataPortal_Fetch overload matching the argument type. Each overload calls
 * faster.IXLATOTransactionTypeGet, one with @p_TransactionTypeID and the other with
 * @p_TransactionTypeDesc. Fetch copies the first row, and the internal reader constructor uses the
 * same Fetch; when there is no row, a DataPortalException is raised.
 */
using System;
using System.Data;
using System.Net.Mail;
using System.Text;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// IXLATOTransactionTypeInfo (read only object).
  /// </summary>
  [Serializable]
  public partial class IXLATOTransactionTypeInfo : ReadOnlyBase<IXLATOTransactionTypeInfo>
  {
    #region Business methods

    public int TransactionTypeID
    {
      get { return GetProperty(TransactionTypeIDProperty); }
    }

    public string TransactionTypeDesc
    {
      get { return GetProperty(TransactionTypeDescProperty); }
    }

    #endregion
    #region Property Information

    /// <summary>
    /// These registrations name the property by string and pass a display label as the second
    /// argument. The first string must match the property name, because that name identifies the
    /// property to GetProperty and LoadProperty.
    /// </summary>
    private static readonly PropertyInfo<int> TransactionTypeIDProperty = RegisterProperty<int>(typeof(IXLATOTransactionTypeInfo), new PropertyInfo<int>("TransactionTypeID", "Transaction Type ID"));
    private static readonly PropertyInfo<string> TransactionTypeDescProperty = RegisterProperty<string>(typeof(IXLATOTransactionTypeInfo), new PropertyInfo<string>("TransactionTypeDesc", "Transaction Type Desc"));

    #endregion

    #region Constructor

    private IXLATOTransactionTypeInfo() { /* require use of factory methods */ }

    internal IXLATOTransactionTypeInfo(NullableDataReader dr)
    {
      Fetch(dr);
    }

    /// <summary>
    /// Gives the base class TransactionTypeID as this object's identity value, read with
    /// ReadProperty so no authorization check runs.
    /// </summary>
    protected override object GetIdValue()
    {
      return ReadProperty(TransactionTypeIDProperty);
    }

    #endregion
    #region Factory Methods

    public static bool CanGetObject()
    {
      return true;
    }

    public static IXLATOTransactionTypeInfo GetInfo(int transactionTypeID)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOTransactionTypeInfo"));

      return DataPortal.Fetch<IXLATOTransactionTypeInfo>(transactionTypeID);
    }

    public static IXLATOTransactionTypeInfo GetInfo(string transactionTypeDesc)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOTransactionTypeInfo"));

      return DataPortal.Fetch<IXLATOTransactionTypeInfo>(transactionTypeDesc);
    }

    #endregion

    #region Data Access

    private void DataPortal_Fetch(int criteria)
    {
      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOTransactionTypeGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionTypeID", criteria));
          using (var dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            // Only the first row is read; if a description matches several rows, the first one
            // returned is used.
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
              throw new DataPortalException(ExceptionResources.IXLATOTransactionTypeInfoGet, this);
          }
        }
      }
    }

    private void DataPortal_Fetch(string criteria)
    {
      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOTransactionTypeGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionTypeDesc", criteria));
          using (var dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
              throw new DataPortalException(ExceptionResources.IXLATOTransactionTypeInfoGet, this);
          }
        }
      }
    }

    /// <summary>
    /// Shared by both data-portal fetches and the reader constructor, so a column rename in the
    /// procedure has to be reflected here only once.
    /// </summary>
    private void Fetch(NullableDataReader dr)
    {
      LoadProperty(TransactionTypeIDProperty, dr.GetInt32("TransactionTypeID"));
      LoadProperty(TransactionTypeDescProperty, dr.GetString("TransactionTypeDesc"));
    }

    #endregion
  }
}
