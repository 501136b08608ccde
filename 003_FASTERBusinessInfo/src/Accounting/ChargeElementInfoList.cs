/*
 * Loads a read-only list of ChargeElementInfo objects from the Accounting.ChargeElementGet stored
 * procedure. Its four factory overloads differ only in which parameters they send. Each
 * GetInfoList overload passes a different criteria type to DataPortal.Fetch, and the data portal
 * routes the call to the DataPortal_Fetch whose parameter matches: none, bool, int or
 * ActiveElementIsObsolete. Every fetch unlocks the list, adds one ChargeElementInfo per row
 * through that class's reader constructor, then locks the list again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Serializable so the filled list can travel back through the data portal. ReadOnlyListBase
    /// rejects Add while IsReadOnly is true.
    /// </summary>
    [Serializable]
    public class ChargeElementInfoList : ReadOnlyListBase<ChargeElementInfoList, ChargeElementInfo>
    {
        #region Constructors
        private ChargeElementInfoList()
        {
            //NOTE: require use of factory method
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Carries the two filter values as one criteria object. A distinct type is needed because
        /// a plain int already selects DataPortal_Fetch(int) and a plain bool selects
        /// DataPortal_Fetch(bool).
        /// </summary>
        [Serializable]
        private class ActiveElementIsObsolete
        {
            private readonly int _chargePercentID;
            public int ChargePercentID
            {
                get { return _chargePercentID; }
            }

            private readonly bool _activeElementIsObsolete;
            public bool ActiveElementIsObsoleteStatus
            {
                get { return _activeElementIsObsolete; }
            }
            
            public ActiveElementIsObsolete(int chargePercentID, bool activeElementIsObsolete)
            {
                _activeElementIsObsolete = activeElementIsObsolete;
                _chargePercentID = chargePercentID;
            }
        }

        /// <summary>
        /// Returns true for every caller, so the SecurityException checks in the four GetInfoList
        /// overloads are not reached.
        /// </summary>
        public static bool CanGetObject()
        {
            // All users are allowed to retrieve a list of ChargeElement.
          return true;
        }

        public static ChargeElementInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "ChargeElementInfoList"));

            ChargeElementInfoList returnValue = DataPortal.Fetch<ChargeElementInfoList>();

            return returnValue;
        }

        public static ChargeElementInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "ChargeElementInfoList"));

            // The bool itself is the criteria, so the data portal calls DataPortal_Fetch(bool).
            // For example, GetInfoList(true) sends @p_IsObsolete = true.
            ChargeElementInfoList returnValue = DataPortal.Fetch<ChargeElementInfoList>(isObsolete);

            return returnValue;
        }

        public static ChargeElementInfoList GetInfoList(int chargePercentID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "ChargeElementInfoList"));

            // An int criteria ends in DataPortal_Fetch(int). For example, GetInfoList(7) sends
            // only @p_ChargePercentID = 7.
            ChargeElementInfoList returnValue = DataPortal.Fetch<ChargeElementInfoList>(chargePercentID);

            return returnValue;
        }

        public static ChargeElementInfoList GetInfoList(int chargePercentID, bool activeElementIsObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "ChargeElementInfoList"));

            // For example, GetInfoList(7, false) wraps both values, so
            // DataPortal_Fetch(ActiveElementIsObsolete) sends @p_ChargePercentID = 7 and
            // @p_ActiveElementIsObsolete = false.
            ChargeElementInfoList returnValue = DataPortal.Fetch<ChargeElementInfoList>(new ActiveElementIsObsolete(chargePercentID, activeElementIsObsolete));

            return returnValue;
        }

        private void DataPortal_Fetch()
        {
            // List-changed events are switched off and IsReadOnly is cleared, so Add is allowed
            // while rows load and no notification is raised per row. Both settings are restored
            // once the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager accessObject = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // No parameters are added here, so the procedure runs without any of the filter
                // parameters that the other overloads send.
                using (CommandWrapper command = accessObject.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeElementGet"))
                {
                    using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Each row becomes one ChargeElementInfo through its internal reader
                        // constructor. An empty result leaves an empty list rather than throwing,
                        // unlike ChargeElementInfo.GetInfo.
                        while (reader.Read())
                            Add(new ChargeElementInfo(reader));
                    }
                }
            }

            // The list is locked again only after the reader and the connection have been
            // disposed, so callers receive a list that rejects Add and Remove.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager accessObject = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = accessObject.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeElementGet"))
                {                               
                    // The flag is sent as @p_IsObsolete. The loading loop below is the same as in
                    // the parameterless fetch.
                    command.Parameters.Add(accessObject.CreateParameter("@p_IsObsolete", criteria));
                    
                    using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            Add(new ChargeElementInfo(reader));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager accessObject = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = accessObject.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeElementGet"))
                {
                    command.Parameters.Add(accessObject.CreateParameter("@p_ChargePercentID", criteria));

                    using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            Add(new ChargeElementInfo(reader));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(ActiveElementIsObsolete criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager accessObject = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = accessObject.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeElementGet"))
                {
                    command.Parameters.Add(accessObject.CreateParameter("@p_ChargePercentID", criteria.ChargePercentID));
                    command.Parameters.Add(accessObject.CreateParameter("@p_ActiveElementIsObsolete", criteria.ActiveElementIsObsoleteStatus));

                    using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            Add(new ChargeElementInfo(reader));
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
