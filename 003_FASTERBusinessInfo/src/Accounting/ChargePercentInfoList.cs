using System;
using System.Security;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Read-only list of ChargePercent data 
    /// </summary>
    [Serializable()]
    public class ChargePercentInfoList : ReadOnlyListBase<ChargePercentInfoList, ChargePercentInfo>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ChargePercentInfoList"/> class.
        /// </summary>
        private ChargePercentInfoList()
        {
            // prevent direct creation
        }
        #endregion

        #region Factory Methods

        #region CanGetObject

        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>Returns true if the user has permission to view a new ChargePercentInfoList. Returns false if the user does not have permission.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region GetInfoList

        /// <summary>
        /// Gets the ChargePercentInfoList read only list.
        /// </summary>
        /// <returns>Returns a read only list of the charge percents of the given charge.</returns>
        /// <exception cref="SecurityException">Thrown if user does not have permission to view the charge percents.</exception>
        public static ChargePercentInfoList GetInfoList(int chargeID)
        {
            // CanGetObject always returns true, so this check never throws as written; it is the
            // single place to add a real permission rule.
            if (!CanGetObject())
                throw new SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "ChargePercentInfoList"));
			
            // The int overload of DataPortal_Fetch is chosen by the criteria type, so the argument
            // must stay an int.
            return DataPortal.Fetch<ChargePercentInfoList>(chargeID);
        }
        #endregion

        #endregion

        #region Data Access

        /// <summary>
        /// Gets a read-only collection of charge percents.
        /// </summary>
        /// <param name="criteria">The charge ID</param>
        [RunLocal]
        private void DataPortal_Fetch(int criteria)
        {

            // The list is filled in place, so list-change notifications are held back and the
            // read-only lock lifted before any Add; both are restored once the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargePercentGet"))
                {

                    // Only the charge ID is sent, so every split row the procedure returns for
                    // that charge is added; an unknown charge yields an empty list, not an error.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ChargeID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        while (dr.Read())
                            Add(new ChargePercentInfo(dr));
                    }
                }
                // The lock and notifications are restored only when the fetch completes; if the
                // query throws, the half-built list is never returned by the data portal.
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
        }
        #endregion
    }
}
