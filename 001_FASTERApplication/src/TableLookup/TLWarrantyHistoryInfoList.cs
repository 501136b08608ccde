using System;
using System.Linq;
using System.Security;
using Csla;
using System.Data;
using System.ComponentModel.DataAnnotations;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Business object class of TLWarrantyHistoryInfoList
    /// </summary>
    /// <remarks>
    /// 1) Latest version of CSLA preffered
    /// 2) Coding Standard Version 1.5
    /// 3) Class name and file name must be the same.
    /// 4) Read-only list of <see cref="TLWarrantyHistoryInfo"/>.
    /// </remarks>
    [Serializable]
    public class TLWarrantyHistoryInfoList : ReadOnlyListBase<TLWarrantyHistoryInfoList, TLWarrantyHistoryInfo>
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>
        /// No other constructor should be created to prevent CSLA / ClickOnce issues / initialization problems.
        /// </remarks>
        private TLWarrantyHistoryInfoList()
        { }

        #endregion Constructors    

        #region Factory Methods

        /// <summary>
        /// Checks if the current object instance can be obtained.     
        /// </summary>
        /// <returns>True if yes else False.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Factory method. Loads a <see cref="TLWarrantyHistoryInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched<see cref="TLWarrantyHistoryInfoList"/> collection .</returns>
        public static TLWarrantyHistoryInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,"TLWarrantyHistoryInfoList"));
            return DataPortal.Fetch<TLWarrantyHistoryInfoList>();
        }

        #endregion Factory Methods

        #region Data Access
        /// <summary>
        /// Loads a <see cref="TLWarrantyHistoryInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Suppress list-change notifications while rows are added so bound controls see one
            // refresh instead of one per row.
            this.RaiseListChangedEvents = false;
            // The list is read-only to callers, so it must be unlocked before Add can load rows,
            // and relocked at the end.
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLWarrantyHistoryGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // One item per row returned; an empty result leaves an empty,
                            // read-only list rather than failing.
                            var tLWarrantyHistoryInfo = new TLWarrantyHistoryInfo(dr);
                            Add(tLWarrantyHistoryInfo);
                        }
                    }
                }
            }

            // Relock before re-enabling notifications so no listener observes a writable list.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion Data Access
    }
}
