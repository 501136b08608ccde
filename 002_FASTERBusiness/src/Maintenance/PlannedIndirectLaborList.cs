/*
 * Keeps a list of PlannedIndirectLabor children that starts empty through
 * NewPlannedIndirectLaborList and DataPortal.Create, and is then filled by the caller. Saving runs
 * DataPortal_Update, which passes the children to Child_Update inside one TransactionScope so they
 * commit or roll back together.
 */
using Csla;
using System;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla.Rules.CommonRules;
using System.Security;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class PlannedIndirectLaborList : BusinessListBase<PlannedIndirectLaborList, PlannedIndirectLabor>
    {
        #region "Authorization Rules"


        #endregion

        #region Validation Rules

        #region Criteria

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so lists are obtained only through the factory method.
        /// </summary>
        private PlannedIndirectLaborList() { }

        #endregion

        #region Factory Methods


        public static PlannedIndirectLaborList NewPlannedIndirectLaborList()
        {
            return DataPortal.Create<PlannedIndirectLaborList>();
        }
    	#endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps the save in the calling process, and the transaction attribute covers
        /// every child save.
        /// </summary>
        [RunLocal()]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        #endregion
    }
}
