/*
 * Holds the charge elements of one charge percent record as a child list of business objects,
 * loaded from the Accounting.ChargeElementGet stored procedure. The factory methods check the view
 * permission and then call the data portal. The portal runs DataPortal_Fetch for a single ID, or
 * Child_Fetch when an element-number limit is also passed. Both fetch routes turn each returned
 * row into a ChargeElement and append it. Callers can then append new elements by ID pair or
 * overwrite the fields of existing elements matched by ChargeElementID.
 */
using System.Security;
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;


namespace FASTER.Business.Accounting
{
    /// <summary>
    /// Serializable so the list can travel through the CSLA data portal along with its parent.
    /// </summary>
    [Serializable()]
    public class ChargeElementList : BusinessListBase<ChargeElementList, ChargeElement>
    {

        #region Business Methods

        /// <summary>
        /// Private so that instances come only from the factory methods. MarkAsChild flags the list
        /// as owned by a parent object, so it is saved through that parent and not on its own.
        /// </summary>
        private ChargeElementList()
        {
            /* Constructor is intentionally private */
            MarkAsChild();
        }



        #endregion

        #region Authorization Rules

        /// <summary>
        /// All three checks test the same PoolVehicleChargeView permission, so any user who passes
        /// the view check also passes the add and edit checks.
        /// </summary>
        public static bool CanGetObject()
        {
            return AccountingPermission.Check(Application.Security.AccountingPerm.PoolVehicleChargeView);
        }
        public static bool CanAddObject()
        {
            return AccountingPermission.Check(Application.Security.AccountingPerm.PoolVehicleChargeView);
        }
        public static bool CanEditObject()
        {
            return AccountingPermission.Check(Application.Security.AccountingPerm.PoolVehicleChargeView);
        }




        #endregion

        #region Factory Methods

        internal static ChargeElementList NewChargeElementList()
        {
            return DataPortal.CreateChild<ChargeElementList>();
        }

        /// <summary>
        /// Throws SecurityException before touching the database when the view check fails;
        /// otherwise the data portal runs DataPortal_Fetch with the ID as its criteria.
        /// </summary>
        internal static ChargeElementList GetChargeElementList(int chargePercentID)
        {
            if (!ChargeElementList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "ChargeElementList"));

            return DataPortal.Fetch<ChargeElementList>(chargePercentID);
        }

        internal static ChargeElementList GetChargeElementList(int chargePercentID, int maxElementNo)
        {
            if (!ChargeElementList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "ChargeElementList"));

            return DataPortal.FetchChild<ChargeElementList>(new ChargeElementChildCriteria(chargePercentID, maxElementNo));
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            int chargePercentID = criteria;

            // Turned off so that adding each row does not fire its own ListChanged event; it is
            // turned back on once loading ends.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeElementGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ChargePercentID", chargePercentID));
                    // Reads until no rows remain, so an empty result leaves an empty list.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new ChargeElement(dr));
                    }
                }
            }
            RaiseListChangedEvents = true;

        }

        /// <summary>
        /// Runs the same procedure as DataPortal_Fetch, with the extra element-number parameter
        /// taken from the criteria object.
        /// </summary>
        private void Child_Fetch(ChargeElementChildCriteria criteria)
        {

            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeElementGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ChargePercentID", criteria.ChargePercentID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_MaxElementNo", criteria.MaxElementNo));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new ChargeElement(dr));
                    }
                }
            }
            RaiseListChangedEvents = true;

        }

        /// <summary>
        /// Builds the element through the ChargeElement factory and sets both IDs before adding it,
        /// so the element already holds them when it joins the list.
        /// </summary>
        public void Add(int activeElementID, int chargePercentID)
        {
            var element = ChargeElement.NewChargeElement();
            element.ActiveElementID = activeElementID;
            element.ChargePercentID = chargePercentID;
            Add(element);

        }

        /// <summary>
        /// Scans every element and overwrites all fifteen fields on each one whose ChargeElementID
        /// matches. Null arguments are copied as given, and when no element matches, nothing
        /// changes and no error is raised.
        /// </summary>
        public void Update(int chargePercentID, int chargeElementID, bool? staticRB, string staticText, bool? accountRB, int? accountID,
            bool? columnRB, int? columnTableID, string column, int? startingPosition, int? length, string equalsWhere,
            bool? equalsStaticRB, string equalsStaticText, bool? equalsColumnRB, int? equalsTableID, string equalsJoinOn)
        {
            foreach (ChargeElement tmp in this)
            {
                if (chargeElementID.Equals(tmp.ChargeElementID))
                {
                    tmp.StaticRB = staticRB;
                    tmp.StaticText = staticText;
                    tmp.AccountRB = accountRB;
                    tmp.AccountID = accountID;
                    tmp.ColumnRB = columnRB;
                    tmp.ColumnTableID = columnTableID;
                    tmp.Column = column;
                    tmp.StartingPosition = startingPosition;
                    tmp.Length = length;
                    tmp.EqualsWhere = equalsWhere;
                    tmp.EqualsStaticRB = equalsStaticRB;
                    tmp.EqualsStaticText = equalsStaticText;
                    tmp.EqualsColumnRB = equalsColumnRB;
                    tmp.EqualsTableID = equalsTableID;
                    tmp.EqualsJoinOn = equalsJoinOn;
                }
  
            }

        }


        /// <summary>
        /// Immutable criteria that carries both fetch arguments through the data portal; it is
        /// marked serializable so the portal can send it along.
        /// </summary>
        [Serializable()]
        private class ChargeElementChildCriteria
        {
            private readonly int _chargePercentID;
            private readonly int _maxElementNo;

            public int ChargePercentID
            {
                get { return _chargePercentID; }
            }

            public int MaxElementNo
            {
                get { return _maxElementNo; }
            }


            public ChargeElementChildCriteria(int chargePercentID, int maxElementNo)
            {
                _chargePercentID = chargePercentID;
                _maxElementNo = maxElementNo;
            }
        }
        #endregion
    }
}
