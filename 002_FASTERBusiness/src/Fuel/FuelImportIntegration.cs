/*
 * Inserts, deletes or moves a fuel import integration for a vendor by running a stored procedure
 * in the integration schema. Each public static method wraps its arguments in a private
 * serializable CSLA command and runs it through DataPortal.Execute. Each command's
 * DataPortal_Execute opens a multi-tenant connection and runs one procedure, and both the
 * connection and the command are disposed when it finishes. Insert and delete return a boolean
 * that the command sets inside DataPortal_Execute. The vendor detail update returns nothing.
 */
using System;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Fuel
{
    [Serializable()]
    public class FuelImportIntegration : BusinessBase<FuelImportIntegration>
    {
        public static Boolean FuelImportIntegrationInsert(int vendorID)
        {
            // The result is read from the command that DataPortal.Execute returns, not from the
            // instance built here. It is true when the procedure's scalar result is non-null.
            return DataPortal.Execute<FuelImportIntegrationInsertCommand>(new FuelImportIntegrationInsertCommand(vendorID)).IsFuelImportIntegrationInsert;
        }

        public static Boolean FuelImportIntegrationDelete(int vendorID)
        {
            // Same pattern as the insert: true only when the delete procedure returns a non-null
            // scalar.
            return DataPortal.Execute<FuelImportIntegrationDeleteCommand>(new FuelImportIntegrationDeleteCommand(vendorID)).IsFuelImportIntegrationDelete;
        }

        public static void FuelImportIntegrationVendorDetailUpdate(int integrationID, int newVendorID)
        {
            // The returned command is discarded, and the update command keeps no row count, so the
            // caller cannot tell whether any row changed.
            DataPortal.Execute<FuelImportIntegrationVendorDetailUpdateCommand>(new FuelImportIntegrationVendorDetailUpdateCommand(integrationID, newVendorID));
        }

        #region "Command : Insert"
        /// <summary>
        /// The vendor ID is fixed at construction. The outcome is carried back in
        /// _isFuelImportIntegrationInsert, which can only be read after DataPortal.Execute returns.
        /// </summary>
        [Serializable()]
        private class FuelImportIntegrationInsertCommand : CommandBase<FuelImportIntegrationInsertCommand>
        {
            readonly int _vendorID;

            /// <summary>
            /// Keeps its default of false until DataPortal_Execute assigns it from the procedure's
            /// result.
            /// </summary>
            bool _isFuelImportIntegrationInsert;
            public bool IsFuelImportIntegrationInsert
            {
                get { return _isFuelImportIntegrationInsert; }
            }

            public FuelImportIntegrationInsertCommand(int vendorID)
            {
                _vendorID = vendorID;
            }

            protected override void DataPortal_Execute()
            {
                using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.FuelImportIntegrationInsert"))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_VendorID", _vendorID));
                        // The created and modified dates come from two separate UtcNow reads, so
                        // they may differ slightly.
                        command.Parameters.Add(connectionManager.CreateParameter("@p_CreatedDate", System.DateTime.UtcNow));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_ModifiedDate", System.DateTime.UtcNow));
                        // Created and modified user are both taken from the current CSLA identity,
                        // which must be a ZENNOTIAIdentity or the cast throws.
                        command.Parameters.Add(connectionManager.CreateParameter("@p_CreatedUserID", ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_ModifiedUserID", ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
                        // The static object.Equals compares the first column of the first row with
                        // null. A procedure that returns no rows gives false.
                        _isFuelImportIntegrationInsert = !Equals(command.ExecuteScalar(), null);
                    }
                }
            }
        }
        #endregion
        #region "Command : Delete"
        [Serializable()]
        private class FuelImportIntegrationDeleteCommand : CommandBase<FuelImportIntegrationDeleteCommand>
        {
            readonly int _vendorID;

            bool _isFuelImportIntegrationDelete;
            public bool IsFuelImportIntegrationDelete
            {
                get { return _isFuelImportIntegrationDelete; }
            }

            public FuelImportIntegrationDeleteCommand(int vendorID)
            {
                _vendorID = vendorID;
            }

            protected override void DataPortal_Execute()
            {
                using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.FuelImportIntegrationDelete"))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_VendorID", _vendorID));
                        // Success uses the same rule as the insert: any non-null scalar counts as
                        // deleted, whatever its value.
                        _isFuelImportIntegrationDelete = !Equals(command.ExecuteScalar(), null);
                    }
                }
            }
        }
        #endregion
        #region "Command : Update VendorDetail"
        /// <summary>
        /// Carries both IDs to the server and exposes no result, unlike the insert and delete
        /// commands.
        /// </summary>
        [Serializable()]
        private class FuelImportIntegrationVendorDetailUpdateCommand : CommandBase<FuelImportIntegrationVendorDetailUpdateCommand>
        {
            readonly int _integrationID;
            readonly int _newVendorID;

            public FuelImportIntegrationVendorDetailUpdateCommand(int integrationID, int newVendorID)
            {
                _integrationID = integrationID;
                _newVendorID = newVendorID;
            }

            protected override void DataPortal_Execute()
            {
                using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.FuelImportIntegrationVendorDetailUpdate"))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_IntegrationID", _integrationID));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_NewVendorID", _newVendorID));
                        // ExecuteNonQuery's affected-row count is ignored here.
                        command.ExecuteNonQuery();
                    }
                }
            }
        }
        #endregion
    }
}
