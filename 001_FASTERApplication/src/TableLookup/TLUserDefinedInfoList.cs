/*
 * Read-only list of all user-defined lookup entries. GetInfoList runs TLUserDefinedGetAll with no
 * parameters through the data portal and adds one TLUserDefinedInfo per returned row, in the order
 * the procedure returns them.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using System.Data;
    using System.Security;
    using Csla;
    using Csla.Silverlight;
    using Csla.Data;
    using Common = FASTER.Application.Common;
    using CommonExceptionLogger = FASTER.Application.Common.CommonExceptionLogger;

    [Serializable()]
    public class TLUserDefinedInfoList : ReadOnlyListBase<TLUserDefinedInfoList, TLUserDefinedInfo>
    {
        #region Factory Methods

        private TLUserDefinedInfoList() { /* require use of factory method */ }

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLUserDefinedInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLUserDefinedInfoList"));

            return DataPortal.Fetch<TLUserDefinedInfoList>();
        }

        private void DataPortal_Fetch()
        {
            // List change events are switched off during loading, so adding rows does not raise
            // one notification per item.
            this.RaiseListChangedEvents = false;
            // The list has to be writable for Add to work while loading; it is set back to
            // read-only once the reader is exhausted.
            IsReadOnly = false;
            using (Common.ZennotiaConnectionManager mgr = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (Common.CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUserDefinedGetAll"))
                {
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLUserDefinedInfo(dr));
                        }
                    }
                }
            }

            // Read-only mode and change events are restored only after every row has been added,
            // so callers get a finished, locked list.
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
