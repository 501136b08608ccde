using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;
namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOMeterValidationOptionInfoList (read only list).<br/>
    /// This is a generated <see cref="IXLATOMeterValidationOptionInfoList"/> business object.
    /// </summary>
    [Serializable()]
    public class IXLATOMeterValidationOptionInfoList : ReadOnlyListBase<IXLATOMeterValidationOptionInfoList, IXLATOMeterValidationOptionInfo>
    {

        private IXLATOMeterValidationOptionInfoList()
        {
        }

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {

            return true;

        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOMeterValidationOptionInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOMeterValidationOptionInfoList"/> collection.</returns>
        public static IXLATOMeterValidationOptionInfoList GetInfoList()
        {

            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOMeterValidationOptionInfoList"));

            // Served through DataPortalCache, so callers may share one cached instance; table
            // changes appear only after that cache entry is refreshed.
            return DataPortalCache.DataPortalFetch<IXLATOMeterValidationOptionInfoList>();
        }
        #endregion
        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOMeterValidationOptionInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {

            // The list is made writable and silent only for the load loop below and is locked
            // again afterwards.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                // Called without parameters to return every validation option; zero rows gives an
                // empty list.
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOMeterValidationOptionGet"))
                {

                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {

                            IXLATOMeterValidationOptionInfo ixlatoMeterValidationOptionInfo = new IXLATOMeterValidationOptionInfo(dr);
                            this.Add(ixlatoMeterValidationOptionInfo);

                        }

                    }

                }

            }

            // Restored only on success; if the reader throws, the data portal discards the list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

    }
}
