#nullable disable

using System;
using System.Data;
using Csla;
using System.Collections.Generic;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// List of <seealso cref="ActiveElement"/> Objects.
    /// </summary>
    [Serializable()]
    public class ActiveElementList: BusinessListBase<ActiveElementList, ActiveElement>
    {
        #region Constructors

        private ActiveElementList()
        {
            // The list is always a child of Active and is saved through its parent, never alone.
            MarkAsChild();
        }

        #endregion 

        #region Authorization Rules

        /// <summary>
        /// Indicates if <seealso cref="ActiveElementList"/> Object can be Fetched.
        /// </summary>
        /// <returns> True if <seealso cref="ActiveElementList"/> Object can be Fetched else false.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Creates a new <seealso cref="ActiveElementList"/> Child Object.
        /// </summary>
        /// <returns> New <seealso cref="ActiveElementList"/> Child Object.</returns>
        internal static ActiveElementList NewActiveElementList()
        {
            return DataPortal.CreateChild<ActiveElementList>();
        }

        #region Data Access

        /// <summary>
        /// Gets a <seealso cref="ActiveElementList"/> Child Object filtered by specified criteria from Datasource.
        /// </summary>
        /// <param name="activeID"> <seealso cref="Active"/> ID.</param>
        /// <returns> List of <seealso cref="ActiveElement"/> Objects.</returns>
        internal static ActiveElementList GetActiveElementList(int activeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, nameof(ActiveElementList)));

            return DataPortal.Fetch<ActiveElementList>(activeID);
        }

        /// <summary>
        /// Marks all Items to not steam changed notification and retrieves a filtered list from Datasource and then marks all Objects as old
        /// and marks Collection to steam changed notification.
        /// </summary>
        /// <remarks>
        /// Sets <seealso cref="RaiseListChangedEvents"/> to false to prevent streaming Collection changed notification during mass Item addition.
        /// No need to set to false for singular Item as appending already does same.
        /// </remarks>
        /// <param name="criteria"> <seealso cref="Active"/> ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Notifications are off during the bulk load so bound controls are not refreshed once
            // per row; they are switched back on after the reader closes.
            RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveElementGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row is built as a child already marked old, so loading does not
                            // make the list dirty or queue inserts.
                            Add(new ActiveElement(dr, true));
                        }
                    }
                }
            }
            // If the fetch throws before this line, notifications stay off on a list that is then
            // discarded anyway.
            RaiseListChangedEvents = true;
        }

        #endregion

        /// <summary>
        /// Adds a new <seealso cref="ActiveElement"/> Child Object to List.
        /// </summary>
        /// <param name="accountElementTypeID"> Account Element Type ID.</param>
        /// <param name="position"> <seealso cref="ActiveElement.PositionProperty"/></param>
        public void Add(int accountElementTypeID, int position)
        {
            // Throws SecurityException when the user lacks the GeneralLedger permission, so
            // nothing is added to the list.
            var activeElement = ActiveElement.NewActiveElement();

            activeElement.AccountElementTypeID = accountElementTypeID;
            activeElement.Position = position;

            // ActiveID stays unset here; the parent supplies it when the child is inserted.
            this.Add(activeElement);
        }

        /// <summary>
        /// Updates <seealso cref="ActiveElement"/> Child Object with specified key.
        /// </summary>
        /// <param name="activeElementID"> Account Element ID.</param>
        /// <param name="accountElementTypeID"> Account Element Type ID.</param>
        /// <param name="isObsolete">Indicates if Account Element Type is Obsolete.</param>
        public void Update(int activeElementID, int accountElementTypeID, bool isObsolete)
        {
            // Every item whose ID matches is changed; an unknown ID is silently ignored, and new
            // unsaved items, whose ID is zero, all match an ID of zero.
            foreach (var item in this)
            {
                if (activeElementID.Equals(item.ActiveElementID))
                {
                    item.IsObsolete = isObsolete;
                    // Changing the type changes the key, so the save re-runs the duplicate check
                    // through CheckUpdate.
                    item.AccountElementTypeID = accountElementTypeID;
                }
            }
        }
    }
}
