/*
 * Read-only CSLA list of PartSubstituteInfo children for one part. It calls
 * Inventory.PartSubstituteGet with the part ID and a null substitute ID and turns each returned
 * row into a child.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartSubstituteInfoList : ReadOnlyListBase<PartSubstituteInfoList, PartSubstituteInfo>
    {
        #region Constructor

        /// <summary>
        /// Private, so lists come only from GetInfoList through the data portal.
        /// </summary>
        private PartSubstituteInfoList()
        {
        }

        #endregion
        #region Methods

        public static bool CanGetObject()
        {
            return true;
        }

        public static PartSubstituteInfoList GetInfoList(int partID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartSubstituteInfoList"));
            }
            return DataPortal.Fetch<PartSubstituteInfoList>(partID);
        }

        #endregion
        #region Data Access

        #region Fetch

        /// <summary>
        /// Turns off change notifications and the read-only lock so that Add is allowed while
        /// loading, then restores both. An empty result yields an empty list rather than an
        /// exception.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager mngr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mngr.CreateCommand(CommandType.StoredProcedure, "Inventory.PartSubstituteGet"))
                {
                    cmd.Parameters.Add(mngr.CreateParameter("@p_PartID", criteria));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_PartSubstituteID", null));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each child reads the current row through the internal constructor,
                            // which also runs its own available-quantity lookup.
                            Add(new PartSubstituteInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
        #endregion

    }
}
