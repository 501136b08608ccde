/*
 * Holds the IndirectLabor children for one technician. GetIndirectLaborList passes the technician
 * ID through DataPortal.Fetch to DataPortal_Fetch, which reads Maint.IndirectLaborGet filtered by
 * that ID. NewIndirectLaborList starts an empty list through DataPortal.Create. Saving the list
 * runs DataPortal_Update, which hands the children to Child_Update inside one TransactionScope.
 */
using Csla;
using System;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla.Rules.CommonRules;
using System.Security;
using System.Data;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class IndirectLaborList : BusinessListBase<IndirectLaborList, IndirectLabor>
    {
        #region "Authorization Rules"


        #endregion

        #region Validation Rules

        #region Criteria

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so lists are obtained only through the factory methods.
        /// </summary>
        private IndirectLaborList() { }

        #endregion

        #region Factory Methods

        public static IndirectLaborList NewIndirectLaborList()
        {
            return DataPortal.Create<IndirectLaborList>();
        }

        public static IndirectLaborList GetIndirectLaborList(int technicianID)
        {
            return DataPortal.Fetch<IndirectLaborList>(technicianID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps the update in the calling process, and the Transactional attribute makes
        /// all child saves commit or roll back together.
        /// </summary>
        [RunLocal()]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Events stay off during the load so each Add does not raise a list-changed
            // notification.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(
                    CommandType.StoredProcedure, "Maint.IndirectLaborGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            // Each row becomes one child through the IndirectLabor constructor
                            // that takes the reader.
                            Add(new IndirectLabor(rdr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
