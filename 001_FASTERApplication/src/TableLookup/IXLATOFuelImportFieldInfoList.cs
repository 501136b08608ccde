using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOFuelImportFieldList (read only list).<br />
    /// This is a generated base class of <see cref="IXLATOFuelImportFieldInfoList"/> business object.
    /// </summary>
    [Serializable]
    public class IXLATOFuelImportFieldInfoList : ReadOnlyListBase<IXLATOFuelImportFieldInfoList, IXLATOFuelImportFieldInfo>
    {
        #region ObjectAuthorizationRules

        /// <summary>
        /// Checks if the current user can get this object.
        /// </summary>
        /// <returns><c>true</c> if the user can get this object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            // Always true, so GetInfoList never throws SecurityException while this stays as it
            // is.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOFuelImportFieldInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOFuelImportFieldInfoList"/> collection.</returns>
        public static IXLATOFuelImportFieldInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOFuelImportFieldInfoList"));

            // Goes through DataPortalCache, so repeated calls may return a shared list instead of
            // querying again.
            return DataPortalCache.DataPortalFetch<IXLATOFuelImportFieldInfoList>();
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATOFuelImportFieldInfoList"/> class.
        /// </summary>
        private IXLATOFuelImportFieldInfoList()
        {
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Called by Csla.DataPortal to load the collection.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Turned off so adding each row does not raise a ListChanged event per item during the
            // load.
            this.RaiseListChangedEvents = false;
            // The list must be writable for Add to succeed; it is made read-only again once
            // loading ends.
            this.IsReadOnly = false;
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOFuelImportFieldGet"))
            {
                // The procedure is called with neither ID nor description, and every row it
                // returns becomes one item.
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    while (dr.Read())
                    {
                        this.Add(new IXLATOFuelImportFieldInfo(dr));
                    }
                }
            }
            // Restored in reverse order so callers see a read-only list before change events
            // resume.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
