using System;
using FASTER.Application.Common;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using Csla;

namespace FASTER.Business.Part
{
    /// <summary>
    /// Child list of organizations for one part list; the constructor marks it as a child, so it is
    /// saved only through its parent.
    /// </summary>
    [Serializable()]
    public class PartListOrganizationList : BusinessListBase<PartListOrganizationList, PartListOrganization>
    {
        #region List Authorization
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
        #endregion //List Authorization

        #region Factory Methods
        private PartListOrganizationList()
        {
            // Marking as child means this list cannot be saved alone; the parent's save drives the
            // inserts and deletes.
            MarkAsChild();
        }
        /// <summary>
        /// News the part list organization list.
        /// </summary>
        /// <returns></returns>
        internal static PartListOrganizationList NewPartListOrganizationList()
        {
            return DataPortal.CreateChild<PartListOrganizationList>();
        }

        /// <summary>
        /// Gets the part list organization list.
        /// </summary>
        /// <param name="partListID">The part list ID.</param>
        /// <returns></returns>
        internal static PartListOrganizationList GetPartListOrganizationList(int partListID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListOrganizationList"));
            return DataPortal.Fetch<PartListOrganizationList>(partListID);
        }

        #endregion //Factory Methods

        #region Data Access

        /// <summary>
        /// Loads a  collection.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Change events stay off during the load so each row added does not raise a
            // notification; they are turned back on after the reader closes.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListOrganizationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Rows come from the reader already marked old, so the load itself
                            // leaves nothing to insert.
                            Add(PartListOrganization.NewPartListOrganization(dr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Adds the specified part list ID.
        /// </summary>
        /// <param name="partListID">The part list ID.</param>
        /// <param name="organization">The organization.</param>
        public void Add(int partListID, string organization)
        {
            var instance = PartListOrganization.NewPartListOrganization();
            instance.PartListID = partListID;
            instance.Organization = organization;
            // No duplicate check here; a repeated organization is only refused when the row is
            // inserted on save.
            Add(instance);
        }

        /// <summary>
        /// Removes the specified organization.
        /// </summary>
        /// <param name="organization">The organization.</param>
        public void Remove(string organization)
        {
            // Case-sensitive match, and only the first matching entry is removed; no match leaves
            // the list unchanged.
            var toRemove = this.FirstOrDefault(partOrganization => string.Equals(partOrganization.Organization, organization));
            if (toRemove != null)
            {
                // Removing through the base list moves an old item to the deleted list, so the row
                // is deleted on the next save.
                base.Remove(toRemove);
            }
        }

        #endregion //Methods
    }
}
