using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance.ServicePlanner
{
  /// <summary>
  /// CustomerAppointmentContactList (editable child list).
  /// </summary>
  [Serializable]
  public class CustomerAppointmentContactList : BusinessListBase<CustomerAppointmentContactList, CustomerAppointmentContact>
  {
    #region Business Methods

    /// <summary>
    /// Contains compares by GetIdValue, so adding the same person twice before saving adds only one
    /// item; a loaded row for that person has a different appointment ID and is not treated as a
    /// duplicate.
    /// </summary>
    public void AddCustomerAppointmentContactItem(int personID)
    {
      CustomerAppointmentContact item = CustomerAppointmentContact.NewCustomerAppointmentContact(personID);
      if (!Contains(item))
        Add(item);
    }

    /// <summary>
    /// Only the first match is removed, and the loop stops at once because removing during a
    /// foreach over the list would break the enumerator.
    /// </summary>
    public void RemoveCustomerAppointmentContactItem(int customerAppointmentID, int personID)
    {
      foreach (var item in this)
      {
        if (item.CustomerAppointmentID == customerAppointmentID && item.PersonID == personID)
        {
          // Remove on a child list moves an old item to DeletedList, so Update issues its delete
          // on the next save.
          this.Remove(item);
          break;
        }
      }
    }

    #endregion

    #region  Create and Fetch

    internal static CustomerAppointmentContactList NewCustomerAppointmentContactList()
    { return new CustomerAppointmentContactList(); }

    internal static CustomerAppointmentContactList GetCustomerAppointmentContactList(SafeDataReader dr)
    { return new CustomerAppointmentContactList(dr); }

    /// <summary>
    /// Root-level entry point that goes through the data portal; the SafeDataReader overload is for
    /// loading inside a parent's fetch.
    /// </summary>
    public static CustomerAppointmentContactList GetCustomerAppointmentContactList(int customerAppointmentID )
    {
      return DataPortal.Fetch<CustomerAppointmentContactList>(customerAppointmentID);
    }



    private CustomerAppointmentContactList()
    {
      MarkAsChild();
    }

    private CustomerAppointmentContactList(SafeDataReader dr)
    {
      MarkAsChild();
      Fetch(dr);
    }

    #endregion


    #region DataPortal Hooks

    // called to fetch DB data into the object

    private void DataPortal_Fetch(int criteria)
    {
      // Events stay off for the whole load; Fetch turns them back on at its end, and this line
      // repeats that.
      RaiseListChangedEvents = false;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.CustomerAppointmentContactGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_CustomerAppointmentID", criteria));

          using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
          {
            Fetch(dr);
          }//end safedatareader
        }//end command
      }//end connection

      RaiseListChangedEvents = true;
    }

    /// <summary>
    /// This method calls GetCustomerAppointmentContact to fill the list one item after another.
    /// </summary>
    /// <param name="dr"></param>
    private void Fetch(SafeDataReader dr)
    {
      // Suppress list changed events while loading.
      
      RaiseListChangedEvents = false;

      // An empty result set leaves the list empty.
      while (dr.Read())
      {
        Add(CustomerAppointmentContact.GetCustomerAppointmentContact(dr));
      }

      RaiseListChangedEvents = true;
    }

    /// <summary>
    /// Called in DataPortal_Update of parent class
    /// to update this object in the database, using a ListBase update.
    /// </summary>
    /// <param name="customerAppointmentID">The parent object's ID value</param>
    internal void Update(int customerAppointmentID)
    {
      // Suppress list changed events while updating.
      RaiseListChangedEvents = false;

      // Deletes run before inserts so that removing and re-adding the same person in one save does
      // not collide on the same key.
      foreach (CustomerAppointmentContact obj in DeletedList)
      {
        // Each deleted item uses its own stored appointment ID, not the parent's argument.
        obj.DeleteSelf(Convert.ToInt32(obj.PersonID), Convert.ToInt32(obj.CustomerAppointmentID));
      }
      // Clearing keeps a later save from deleting the same rows again.
      DeletedList.Clear();

      // Only new items are written; existing contacts have no editable data that would need an
      // update.
      foreach (CustomerAppointmentContact obj in this)
      {
        if (obj.IsNew)
        {
          obj.Insert(customerAppointmentID);
        }
      } // end foreach

      RaiseListChangedEvents = true;
    }
    #endregion



  }
}
