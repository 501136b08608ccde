/*
 * DomainList loads every row returned by Security.DomainGet, called with no parameters, as a list
 * of child Domain objects. GetDomainList passes an empty Criteria so that the data portal routes
 * to DataPortal_Fetch.
 */
namespace FASTER.Application.Security
{
  using System;

  using FASTER.Application.Common;
  using Csla;
  using Csla.Data;
  using System.Data;
  using System.Linq;

  [Serializable()]
  public class DomainList : BusinessListBase<DomainList, Domain>
  {
    #region CONSTRUCTORS

    private DomainList()
    {
      /* Prevent direct creation */
    }

    #endregion

    #region DataPortal

    #region Criteria

    [Serializable()]
    protected class Criteria
    {
      public Criteria()
      {
      }
    }
    #endregion

    public static DomainList GetDomainList()
    {
      return DataPortal.Fetch<DomainList>(new Criteria());
    }

    /// <summary>
    /// Loads a DomainList collection from the database.
    /// </summary>
    protected void DataPortal_Fetch(Criteria criteria)
    {
      // Change events are off during the bulk load so that bound controls are not notified once
      // for each row.
      this.RaiseListChangedEvents = false;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.DomainGet"))
        {
          using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
          {
            Fetch(rdr);
          }
        }
      }
      this.RaiseListChangedEvents = true;
    }

    protected void Fetch(SafeDataReader rdr)
    {
      while (rdr.Read())
      {
        // Each row becomes a child marked old, so saving the list updates rather than inserts.
        Domain obj = new Domain(rdr, true);
        this.Add(obj);
      }
    }
    #endregion
  }
}
