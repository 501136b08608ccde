/*
 * Loads the organizations linked to one part list for a given user. GetInfoList wraps the part
 * list ID and user ID in the private Criteria and calls DataPortal.Fetch. The data portal runs
 * DataPortal_Fetch, which calls Inventory.PartListOrganizationGet and adds one
 * PartListOrganizationInfo per row. Unlike the sibling lists here, the user ID comes from the
 * caller and is not read from the current session.
 */
using System;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartListOrganizationInfoList : ReadOnlyListBase<PartListOrganizationInfoList, PartListOrganizationInfo>
    {
        #region ctor
        private PartListOrganizationInfoList()
        {
        }
        #endregion

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Both IDs are passed through unchecked, so a zero or negative value reaches the procedure
        /// as given.
        /// </summary>
        public static PartListOrganizationInfoList GetInfoList(int partListID, int userID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListOrganizationInfoList"));
            return DataPortal.Fetch<PartListOrganizationInfoList>(new Criteria(partListID, userID));
        }

        /// <summary>
        /// Without an access modifier this method is private. The CSLA data portal finds it by
        /// reflection, matching on the Criteria parameter type.
        /// </summary>
        void DataPortal_Fetch(Criteria criteria)
        {
            // Events are silenced and the list is unlocked so Add works while loading. The end of
            // the method restores both, lock first.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartListOrganizationGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartListID", criteria.PartListID));
                    // The user ID here is the one the caller passed to GetInfoList.
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", criteria.UserID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                        while (dr.Read())
                            Add(new PartListOrganizationInfo(dr));
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #region Criteria

        [Serializable]
        private class Criteria
        {
            private readonly int _partListID;
            private readonly int _userID;


            public int PartListID
            { get { return _partListID; } }

            /// <summary>
            /// The Criteria for the getting the organizations list
            /// </summary>
            /// <param name="partListID">Primary Key for the part list</param>
            /// <param name="userID">The userID as pass by the business web tier</param>
            public Criteria(int partListID, int userID)
            {
                _userID = userID;
                _partListID = partListID;
            }

            public int UserID
            {
                get
                {
                    return _userID;
                }
            }
        }
        #endregion
    }
}
