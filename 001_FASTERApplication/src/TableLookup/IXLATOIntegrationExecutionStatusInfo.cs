/*
 * Loads one integration execution status value as a read-only CSLA object. GetInfo passes the
 * status string to the data portal. The portal calls DataPortal_Fetch, which runs the
 * faster.IXLATOIntegrationExecutionStatusGet procedure with that string. The shared Fetch then
 * copies the IntegrationExecutionStatus column from the first returned row. If no row comes back,
 * a DataPortalException is thrown.
 */
using System;
using Csla;
using System.Data;
using FASTER.Application.Common;
namespace FASTER.Application.TableLookup
{
    /// <summary>
    ///  IXLATOIntegrationExecutionStatusInfo class (read only object)
    /// </summary>
    [Serializable]
    public class IXLATOIntegrationExecutionStatusInfo : ReadOnlyBase<IXLATOIntegrationExecutionStatusInfo>
    {
        #region Properties

        #region IntegrationExecutionStatus
        /// <summary>
        /// Registered with the display name "Integration Execution Status". It has no setter, so
        /// only LoadProperty in Fetch gives it a value.
        /// </summary>
        private static readonly PropertyInfo<string> IntegrationExecutionStatusProperty = RegisterProperty<string>(typeof(IXLATOIntegrationExecutionStatusInfo), new PropertyInfo<string>("IntegrationExecutionStatus", "Integration Execution Status"));
        public string IntegrationExecutionStatus
        {
            get { return GetProperty(IntegrationExecutionStatusProperty); }
        }

        #endregion

        #endregion

        #region Constructors

        private IXLATOIntegrationExecutionStatusInfo() { }


        /// <summary>
        /// Builds an instance from a reader already positioned on a row, without a data portal
        /// call.
        /// </summary>
        internal IXLATOIntegrationExecutionStatusInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }


        #endregion

        #region Data Access


        public static IXLATOIntegrationExecutionStatusInfo GetInfo(string integrationExecutionStatus)
        {
			// The data portal picks the private DataPortal_Fetch(string) overload because the
			// criteria is a string.
			return DataPortal.Fetch<IXLATOIntegrationExecutionStatusInfo>(integrationExecutionStatus);
        }


        private void Fetch(NullableDataReader dr)
        {
			LoadProperty(IntegrationExecutionStatusProperty, dr.GetString("IntegrationExecutionStatus")); 

        }




        private void DataPortal_Fetch(string criteria) 
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOIntegrationExecutionStatusGet"))
                {
					cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationExecutionStatus", criteria));
                                        
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used; any further rows are ignored.
                        if (dr.Read())
                        {
							Fetch(dr);
                        }
                        else
                        {
                            // The message template is formatted with the requested status, so the
                            // error names the value that was not found.
                            throw new DataPortalException(string.Format(ExceptionResources.IXLATOIntegrationExecutionStatusInfoGet, criteria), this);
                        }
                    }
                }
            }
        }

        #endregion
	}
}
