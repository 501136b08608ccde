using System;
using System.Data;
using System.Security;
using System.Security.Permissions;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Part
{

    #region PartNoteInfoList
    /// <summary>
    /// This is a read only object representing a Part Note business object.
    /// </summary>
    /// <remarks>
    /// </remarks>
    [Serializable()]
    public class PartNoteInfoList : ReadOnlyListBase<PartNoteInfoList, PartNoteInfo>
    {
        #region Constructors
        /// <summary>
        /// The private constructor is used only by the data portal. Callers use GetInfoList.
        /// </summary>
        private PartNoteInfoList()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the current user has the permission to get detailed information about PartNoteInfoList object.
        /// </summary>
        /// <returns>True if the user has permission, otherwise, false</returns>
        public static bool CanGetObject()
        {
            // This always returns true, so GetInfoList never throws a SecurityException.
            return true;
        }

        /// <summary>
        /// Method to get a list of PartNoteInfo.
        /// </summary>
        /// <param name="partID">The part ID</param>
        /// <returns>An PartNoteInfoList of the requested list of PartNoteInfo objects</returns>
        public static PartNoteInfoList GetInfoList(int partID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                string.Format(
                ExceptionResources.ObjectViewNotAllowed,
                "PartNoteInfoList"));
            // The partID is routed to DataPortal_Fetch(int) and becomes the @p_PartID filter.
            return DataPortal.Fetch<PartNoteInfoList>(partID);
        }

        /// <summary>
        /// Overridden. Gets list of PartNoteInfo objects.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Events are switched off and the list is unlocked so Add can run during loading. Both
            // are set back after the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager globalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = globalManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartNoteGet"))
                {
                    // Only @p_PartID is sent, so every note for the part is returned. This is the
                    // same call the existence check makes.
                    command.Parameters.Add(globalManager.CreateParameter("@p_PartID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // If the part has no notes, the result is an empty list.
                        while (dr.Read())
                            this.Add(new PartNoteInfo(dr));
                    }
                }
            }
            // This is not in a finally block, so the reset is skipped if loading throws.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
    #endregion
}
