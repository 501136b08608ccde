/*
 * Holds one contact person linked to a customer appointment, as a CSLA child that its parent list
 * loads, inserts and deletes. Rows come in through the reader constructor, and new contacts come
 * in through the person-ID constructor. Inserting runs the maint.CustomerAppointmentContactInsert
 * stored procedure with the parent's appointment ID. Deleting runs the
 * maint.CustomerAppointmentContactDelete stored procedure, keyed by the appointment ID and person
 * ID pair. Neither operation opens a transaction of its own.
 */
using Csla;
using Csla.Data;
using System;
using System.Data;
using System.Security.Principal;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance.ServicePlanner
{
  /// <summary>
  /// CustomerAppointmentContact (editable child object).
  /// </summary>
  [Serializable]
  public class CustomerAppointmentContact : BusinessBase<CustomerAppointmentContact>
  {
    #region  Business Properties and Methods

    private static readonly PropertyInfo<int> CustomerAppointmentIDProperty = RegisterProperty<int>(c => c.CustomerAppointmentID);
    public int CustomerAppointmentID
    {
      get { return GetProperty<int>(CustomerAppointmentIDProperty); }
      set { SetProperty(CustomerAppointmentIDProperty, value); }
    }

    private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
    public int PersonID
    {
      get { return GetProperty<int>(PersonIDProperty); }
      set { SetProperty(PersonIDProperty, value); }
    }

    #endregion

    #region Private Methods

    private CustomerAppointmentContact()
    {
      MarkAsChild();
    }

    /// <summary>
    /// A new contact knows only its person; CustomerAppointmentID stays 0 until Insert is given the
    /// parent's ID.
    /// </summary>
    private CustomerAppointmentContact(int personID)
    {
      MarkAsChild();
      LoadProperty(PersonIDProperty, personID);
    }

    /// <summary>
    /// Built from the reader's current row; the caller advances the reader. Ending with MarkOld
    /// leaves it not new, so the parent's Update does not insert it again.
    /// </summary>
    private CustomerAppointmentContact(SafeDataReader dr)
    {
      MarkAsChild();

      Fetch(dr);

      MarkDirty(true);
      MarkOld();
    }

    /// <summary>
    /// Identity combines both keys as person then appointment; person 7 on appointment 42 gives
    /// "7:42", and an unsaved contact for person 7 gives "7:0".
    /// </summary>
    protected override object GetIdValue()
    {
      return string.Format("{0}:{1}", 
        ReadProperty<int>(PersonIDProperty),
        ReadProperty(CustomerAppointmentIDProperty)
      );
    }

    #endregion


    internal static CustomerAppointmentContact NewCustomerAppointmentContact(int personID)
    { return new CustomerAppointmentContact(personID); }

    internal static CustomerAppointmentContact GetCustomerAppointmentContact(SafeDataReader dr)
    { return new CustomerAppointmentContact(dr); }



    // the typical private Fetch method
    private void Fetch(SafeDataReader rdr)
    {
      LoadProperty(CustomerAppointmentIDProperty, rdr.GetInt32("CustomerAppointmentID"));
      LoadProperty(PersonIDProperty, rdr.GetInt32("PersonID"));
    }



    // called to insert this item into the database
    internal void Insert(int customerAppointmentID)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.CustomerAppointmentContactInsert"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_CustomerAppointmentID", customerAppointmentID));
          cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty)));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.CustomerAppointmentContactNew, this);

          // Store the parent's ID only after the procedure succeeds, then MarkOld so a later save
          // skips this item.
          LoadProperty(CustomerAppointmentIDProperty, customerAppointmentID);
          MarkOld();
        }
          
      }
    }

    // called when this item was deleted
    internal void DeleteSelf(int personID, int customerAppointmentID)
    {
      // Arguments arrive as person then appointment but Delete takes appointment then person, so
      // callers must keep this order.
      Delete(customerAppointmentID, personID);
    }

    // called to delete this item from the database
    internal void Delete(int customerAppointmentID, int personID)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.CustomerAppointmentContactDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_CustomerAppointmentID", customerAppointmentID));
          cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", personID));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.CustomerAppointmentContactDelete, this);
        }
      }
    }

  }  
}
