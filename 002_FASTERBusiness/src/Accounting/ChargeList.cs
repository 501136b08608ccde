/*
 * Holds all the charges that share one ActiveID, reading them with a single Accounting.ChargeGet
 * call and turning each row into a child Charge. One fetch path uses the ActiveID alone and gives
 * charges without percent lists. The other passes a private ChargeCriteria, whose position number,
 * missing-element flag and update-only flag go to every Charge so that each loads its
 * ChargePercentList. Saving the list runs in one transaction scope and lets the framework save
 * each child through Charge.Child_Insert and Child_Update.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Security;
using FASTER.Application.Common;
using System.Security;
using System.Xml.Serialization;


namespace FASTER.Business.Accounting
{
    /// <summary>
    /// This class represents a collection of Charge objects
    /// </summary>
    [Serializable()]
    public class ChargeList : BusinessListBase<ChargeList, Charge>
    {
        #region Constructor

        public ChargeList()
        { }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Both checks test the ChargeFetch permission.
        /// </summary>
        public static bool CanGetObject()
        {            
            return AccountingPermission.Check(AccountingPerm.ChargeFetch);
        }

        public static bool CanEditObject()
        {
            return AccountingPermission.Check(AccountingPerm.ChargeFetch);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a list of Charge objects
        /// </summary>
        /// <returns>A list of Charge objects</returns>
        public static ChargeList NewChargeList()
        {
            // Creates an empty child list without a database call.
            return DataPortal.CreateChild<ChargeList>();
        }

        /// <summary>
        /// This method is used to populate a list of Charge objects
        /// </summary>
        /// <param name="activeID">the Active ID</param>
        /// <param name="maxElementNo">the maximun element number</param>
        /// <param name="updateOnlyChargeElement">A value indicating if only the database record for the charge will be updated, and keeping the current elements</param>
        /// <returns>A list of Charge objects</returns>
        public static ChargeList GetChargeList(int activeID, int maxElementNo, bool updateOnlyChargeElement)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ChargeList"));

            // isMissingElement is false here, and maxElementNo reaches each charge's percent list
            // as MaxPositionNo.
            return DataPortal.Fetch<ChargeList>(new ChargeCriteria (activeID, maxElementNo, false, updateOnlyChargeElement));
        }

        public static ChargeList GetMissingElementChargeList(int activeID, int missingElementPosition, bool updateOnlyChargeElement)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ChargeList"));

            // Runs the same query as GetChargeList, but the position is a missing element position
            // and isMissingElement is true. The percent list factory receives both values.
            return DataPortal.Fetch<ChargeList>(new ChargeCriteria(activeID, missingElementPosition, true, updateOnlyChargeElement));
        }

        /// <summary>
        /// This method is used to populate a list of Charge objects
        /// </summary>
        /// <param name="activeID">the Active ID</param>
        /// <returns>A list of Charge objects</returns>
        public static ChargeList GetChargeList(int activeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ChargeList"));

            // Uses the int overload of DataPortal_Fetch, so the charges come back without the
            // update-only flag or percent lists.
            return DataPortal.Fetch<ChargeList>(activeID);
        }

        public ChargeList Save()
        {
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ChargeList"));


            // Returns the saved instance from the data portal, which callers should keep in place
            // of this one.
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Carries the fetch arguments through the data portal and is set only by its constructor.
        /// </summary>
        [Serializable()]
        private class ChargeCriteria
        {
            private readonly int _activeID;
            public int ActiveID
            {
                get { return _activeID; }
            }

            private readonly int _maxPositionNo;
            public int MaxPositionNo
            {
                get { return _maxPositionNo; }
            }

            private readonly bool _isMissingElement;
            public bool IsMissingElement
            {
                get { return _isMissingElement; }
            }

            private readonly bool _updateOnlyChargeElement = true;
            public bool UpdateOnlyChargeElement
            {
                get { return  _updateOnlyChargeElement; }
            }

            public ChargeCriteria(int activeID, int maxPositionNo, bool isMissingElement, bool updateOnlyChargeElement )
            {
                _activeID = activeID;
                _maxPositionNo = maxPositionNo;
                _isMissingElement = isMissingElement;
                _updateOnlyChargeElement = updateOnlyChargeElement;
            }
        }

        /// <summary>
        /// RunLocal keeps creation on the client, and there is nothing to load.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The base list's Child_Update saves each child charge, which runs that charge's
            // concurrency check and update inside this transaction scope.
            Child_Update();
        }

        //called to retrieve an existing object
        private void DataPortal_Fetch(int criteria)
        {
            // Returns one row per charge with the given ActiveID, and each row becomes a child
            // charge marked as existing.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new Charge(dr));
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(ChargeCriteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveID", criteria.ActiveID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Every charge receives the same position number and flags from the
                            // criteria.
                            Add(new Charge(dr, criteria.MaxPositionNo, criteria.IsMissingElement, criteria.UpdateOnlyChargeElement));
                        }
                    }
                }
            }
        }

        #endregion
    }
}
