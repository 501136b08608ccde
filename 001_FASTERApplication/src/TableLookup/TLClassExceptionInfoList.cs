using System;
using Csla;
using Csla.Data;
using Csla.Core;
using System.Data;
using FASTER.Application.Common;
using System.Data.SqlClient;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLClassExceptionInfoList (ReadOnly list object).<br />
    /// This is a generated base class of <see cref="TLClassExceptionInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a root collection.
    /// </remarks>
    [Serializable]
    public class TLClassExceptionInfoList : ReadOnlyListBase<TLClassExceptionInfoList, TLClassExceptionInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Factory method
        /// </summary>
        private TLClassExceptionInfoList() { }

        /// <summary>
        /// Returns a new list of class exception infos
        /// </summary>
        public static TLClassExceptionInfoList GetExceptionInfoList(int classID)
        {
            return Csla.DataPortal.Fetch<TLClassExceptionInfoList>
                (classID);
        }
        /// <summary>
        /// Returns a new list of class exception infos
        /// </summary>
        public static TLClassExceptionInfoList GetExceptionInfoList()
        {
            return Csla.DataPortal.Fetch<TLClassExceptionInfoList>();
        }

        /// <summary>
        /// Fetches the list of class exception infos
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // List change events are held back while rows are added so bound controls are not told
            // about each row one by one.
            RaiseListChangedEvents = false;
            // The read-only list must be opened for Add to work and is closed again after loading.
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassExceptionGet"))
                {
                    // Restricts the result to one class.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", criteria));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(dr);
                    }
                }
            }
            // If the read throws, these two lines are skipped and the flags stay as set above.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetches the list of class exception infos
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassExceptionGet"))
                {
                    // No parameter is sent here, so which rows come back depends on the
                    // procedure's handling of a missing @p_ClassID.
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(dr);
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Populates a new list of class exception infos
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            while (rdr.Read())
            {
                // Each info item reads its columns from the current row, so the reader must
                // already be advanced by Read.
                var info = new TLClassExceptionInfo(rdr);
                Add(info);
            }
        }
        #endregion
    }
}
