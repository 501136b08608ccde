/*
 * Loads the bill-code lookup table into a read-only list of TLBillCodeInfo items, one per row of
 * the bill-code stored procedure. Two factories choose between an unfiltered load and one that
 * keeps only rows whose IsObsolete column equals the argument. The filter runs in this code after
 * each row is read, not in the query.
 */
using System;
using Csla.Data;
using Csla;
using FASTER.Application.Common;
using System.Data.SqlClient;
using System.Data;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLBillCodeInfoList : ReadOnlyListBase<TLBillCodeInfoList, TLBillCodeInfo>
    {
        private TLBillCodeInfoList()
        { /* require use of factory method */ }
        
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLBillCodeInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBillCodeInfoList"));
            return DataPortal.Fetch<TLBillCodeInfoList>();
        }

        public static TLBillCodeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBillCodeInfoList"));
            return DataPortal.Fetch<TLBillCodeInfoList>(isObsolete);
        }

        private void DataPortal_Fetch()
        {            
            // Change notifications are off and the list is unlocked only while rows are added.
            // Both settings are restored after loading, which leaves the list read-only for
            // callers.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLBillCodeGet"))
                {   
                    // The procedure runs with no parameters here. Each row becomes an item through
                    // the reader constructor, which copies the current row.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLBillCodeInfo(dr));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLBillCodeGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Example: GetInfoList(false) keeps rows whose IsObsolete is false and
                            // drops the rest, yet every row is still returned by the database and
                            // read.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                this.Add(new TLBillCodeInfo(dr));
                            }
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
    }
}
