/*
 * Loads a read-only list of TLFuelSiteInfo items from faster.TLFuelSiteGet. The list holds every
 * site or only those whose IsObsolete flag equals a given value. Both factory methods check
 * CanGetObject and then use the data portal, which calls the DataPortal_Fetch overload that
 * matches the argument. Each fetch unlocks the list and silences change events while turning every
 * row into a TLFuelSiteInfo, then restores both.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLFuelSiteInfoList : ReadOnlyListBase<TLFuelSiteInfoList, TLFuelSiteInfo>
    {
        private TLFuelSiteInfoList() { }

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Retrieve Data

        public static TLFuelSiteInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLFuelInfoList"));
            return DataPortal.Fetch<TLFuelSiteInfoList>();
        }

        /// <summary>
        /// Goes to DataPortal_Fetch(bool). The database returns all sites, and filtering is done in
        /// memory.
        /// </summary>
        public static TLFuelSiteInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLFuelInfoList"));
            return DataPortal.Fetch<TLFuelSiteInfoList>(isObsolete);
        }

        private void DataPortal_Fetch()
        {
            // Add is refused while the list is read-only, and silencing events avoids one refresh
            // per added row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Called with no parameters, the procedure's rows fill the list. Each row goes to
                // the internal TLFuelSiteInfo constructor.
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuelSiteGet"))
                {
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLFuelSiteInfo(dr));
                        }
                    }
                }
            }
            // Locks the list again so callers get it read-only.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuelSiteGet"))
                {
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Example: criteria true keeps only the sites whose IsObsolete column
                            // is true. Sites that are not obsolete are skipped, so they never
                            // become objects.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                Add(new TLFuelSiteInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }


}
