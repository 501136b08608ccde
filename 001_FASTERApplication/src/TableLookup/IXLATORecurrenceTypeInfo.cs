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
  /// Read-only lookup entry for a recurrence type, keyed by RecurrenceTypeID.
  /// </summary>
  [Serializable()]
  public class IXLATORecurrenceTypeInfo : ReadOnlyBase<IXLATORecurrenceTypeInfo>
  {
    #region Business Methods 

    /// <summary>
    /// Private constructor - use the factory methods to get an object
    /// </summary>
    private IXLATORecurrenceTypeInfo()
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
    internal IXLATORecurrenceTypeInfo(NullableDataReader dr)
    {
      // The reader must be on a row, and this constructor does not advance it.
      Fetch(dr);
    }

    private static readonly PropertyInfo<int> RecurrenceTypeIDProperty = RegisterProperty<int>(typeof(IXLATORecurrenceTypeInfo), new PropertyInfo<int>("RecurrenceTypeID", "Recurrence Type ID"));

    /// <summary>
    /// RecurrenceTypeIDProperty
    /// </summary>
    public int RecurrenceTypeID
    {
      get { return GetProperty(RecurrenceTypeIDProperty); }
    }

    /// <summary>
    /// Returns the business key of this object
    /// </summary>
    protected override object GetIdValue()
    {
      // CSLA equality follows RecurrenceTypeID.
      return ReadProperty(RecurrenceTypeIDProperty);
    }

    private static readonly PropertyInfo<string> RecurrenceTypeProperty = RegisterProperty<string>(typeof(IXLATORecurrenceTypeInfo), new PropertyInfo<string>("RecurrenceType", "Recurrence Type"));

    /// <summary>
    /// RecurrenceTypeProperty
    /// </summary>
    public string RecurrenceType
    {
      get { return GetProperty(RecurrenceTypeProperty); }
    }

    #endregion

    #region Factory Methods

    /// <summary>
    /// Checks to see if the current user has rights to get this sub-object/data.
    /// </summary>
    public static bool CanGetObject()
    {
      // Always true, so GetInfo never throws the security exception.
      return true;
    }

    /// <summary>
    /// Factory method. Loads a <see cref="IXLATORecurrenceTypeInfo" /> object from the database, populating its child fields.
    /// </summary>
    /// <param name="recurrenceTypeID">The RecurrenceTypeID parameter of the IXLATORecurrenceTypeInfo to fetch.</param>
    /// <returns>A reference to the fetched <see cref="IXLATORecurrenceTypeInfo" /> object.</returns>
    public static IXLATORecurrenceTypeInfo GetInfo(int recurrenceTypeID)
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATORecurrenceTypeInfo"));
      
      // An unknown ID raises the not-found data error from DataPortal_Fetch rather than returning
      // null.
      IXLATORecurrenceTypeInfo returnValue = DataPortal.Fetch<IXLATORecurrenceTypeInfo>(recurrenceTypeID);
      return returnValue;
    }
    
    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATORecurrenceTypeGet"))
        {
          cmd.Parameters.Add(connManager.CreateParameter("@p_RecurrenceTypeID", criteria));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // Only the first returned row is read.
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
              // If not found, Throw an Exception
              throw new DataPortalException(ExceptionResources.IXLATORecurrenceTypeInfoGet, this);
            }
          }
        }
      }
    }

    private void Fetch(NullableDataReader dr)
    {
      
      LoadProperty(RecurrenceTypeIDProperty, dr.GetInt32("RecurrenceTypeID"));
      LoadProperty(RecurrenceTypeProperty, dr.GetString("RecurrenceType"));
    }
    #endregion

  }
}
