/*
 * Holds the configuration entries of one integration as a CSLA editable list of
 * IntegrationConfiguration children. GetList fetches them with the same Get procedure the child
 * uses for its delete check and turns each row into a child. Saving the list pushes every changed
 * child through its Child_Insert or Child_Update.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Integration
{

    [Serializable()]
    public class IntegrationConfigurationList : BusinessListBase<IntegrationConfigurationList, IntegrationConfiguration>
    {

        #region Factory Methods

        private IntegrationConfigurationList() { }

        public static IntegrationConfigurationList NewIntegrationConfigurationList()
        {
            return DataPortal.Create<IntegrationConfigurationList>();
        }

        /// <summary>
        /// An integration with no configuration rows gives an empty list; no error is raised here,
        /// unlike the child's CheckConcurrency.
        /// </summary>
        public static IntegrationConfigurationList GetList(int integrationID)
        {
            return DataPortal.Fetch<IntegrationConfigurationList>(integrationID);
        }

        #endregion


        #region Data Portal
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // BusinessListBase's Child_Update walks the deleted and current children through the
            // child data portal, all inside this TransactionScope.
            Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationConfigurationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", criteria));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // The reader constructor marks each object old and as a child, so Add
                            // places it in the list as an unchanged existing row.
                            IntegrationConfiguration obj = new IntegrationConfiguration(dr);
                            this.Add(obj);
                        }
                    }
                }
            }
        }

        #endregion

    }

}
