/*
 * Runs a configured stored procedure for one integration and records the outcome. Execute writes a
 * Processing status, loads the integration's configuration list and looks up the procedure name.
 * It runs that procedure through BusinessHelper with the integration ID as the only parameter,
 * then writes a completion log and a Success status. A missing list, a missing name or a caught
 * exception goes instead through IntegrationLogForFailure, which writes an error log and a Failure
 * status. Every status change saves a new IntegrationExecutionHist and every message a new
 * IntegrationLog, so the history grows rather than being overwritten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FASTER.Application.Common;
using FASTER.Business.Integration;
using FASTER.BusinessInfo.Integration;

namespace FASTER.Business.Helper
{
    public class StoredProcedureAutomation
    {
        #region Constructor

        public StoredProcedureAutomation()
        {
        }

        #endregion

        #region Methods

        public void Execute(int integrationID)
        {
            // This try also covers the Processing status save. An exception thrown while writing a
            // failure inside the catch blocks below is not caught.
            try
            {
                //Mark integration processing status as processing
                SetExecutionStatus(integrationID, Convert.ToInt32(IntegrationExecutionStatus.Processing));
                IntegrationConfigurationInfoList integrationConfigurationInfoList =
                    IntegrationConfigurationInfoList.GetInfoList(integrationID);

                // A null or empty configuration list is treated the same as a missing procedure
                // name.
                if (integrationConfigurationInfoList != null && integrationConfigurationInfoList.Count > 0)
                {
                    // Returns string.Empty when the key is absent.
                    string storedProcedureName = GetConfigurationValue(integrationConfigurationInfoList,
                        StringResources.StoredProcedureNameKeyName);

                    // A whitespace-only name is also treated as missing.
                    if (!string.IsNullOrWhiteSpace(storedProcedureName))
                    {
                        WriteIntegrationLog(integrationID, IntegrationLogLevel.Verbose,
                            IntegrationLogMessageType.CustomMessage, StringResources.ImportStartedText, string.Empty);

                        Dictionary<string, dynamic> parametersList = new Dictionary<string, dynamic>();
                        // The procedure receives exactly one parameter, named by
                        // StringResources.IntegrationIDParameterName and holding the integration
                        // ID.
                        parametersList.Add(StringResources.IntegrationIDParameterName, integrationID);

                        // Trim strips padding from the configured value, so "  MyProc " runs as
                        // "MyProc".
                        BusinessHelper.AutomateStoredProcedureExecution(storedProcedureName.Trim(), parametersList);
                        // Success is recorded only after the procedure call returns without
                        // throwing.
                        IntegrationLogForSuccess(integrationID);
                    }
                    else
                    {
                        IntegrationLogForFailure(integrationID,
                            StringResources.IntegrationConfigurationNotAvailableText);
                    }
                }
                else
                {
                    IntegrationLogForFailure(integrationID, StringResources.IntegrationConfigurationNotAvailableText);
                }
            }
            catch (System.Data.SqlClient.SqlException sqlException)
            {
                Logger.Error(sqlException.Message);
                // SqlException is caught before the general handler. Error number 2812 is logged
                // with the fixed StoredProcedureCallFailed text, and other SQL errors log their
                // own message.
                if (sqlException.Number.Equals(2812))
                {
                    IntegrationLogForFailure(integrationID, StringResources.StoredProcedureCallFailed);
                }
                else
                {
                    IntegrationLogForFailure(integrationID, sqlException.Message);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                // The exception is not rethrown, so Execute returns normally after recording the
                // failure.
                IntegrationLogForFailure(integrationID, ex.Message);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the value of the first entry whose key matches keyNameToFilter under an ordinal,
        /// case-insensitive comparison, so a key stored as "storedprocedurename" matches a filter
        /// in any casing. If nothing matches, it returns string.Empty.
        /// </summary>
        private static string GetConfigurationValue(IntegrationConfigurationInfoList integrationConfigurationInfoList,
            string keyNameToFilter)
        {
            IntegrationConfigurationInfo itemInfo = integrationConfigurationInfoList.FirstOrDefault(item =>
                item.ConfigurationKeyName.Equals(keyNameToFilter, StringComparison.OrdinalIgnoreCase));

            if (itemInfo != null)
            {
                return itemInfo.ConfigurationKeyValue;
            }
            return string.Empty;
        }

        /// <summary>
        /// The log is saved before the status. If the log save throws, the Failure status is not
        /// written.
        /// </summary>
        private static void IntegrationLogForFailure(int integrationID, string messageToLog)
        {
            //Write integration log
            WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.CustomMessage,
                messageToLog, string.Empty);

            //Mark Integration as Failure
            SetExecutionStatus(integrationID, Convert.ToInt32(IntegrationExecutionStatus.Failure));
        }

        /// <summary>
        /// Same order as the failure path: the completion log first, then the Success status.
        /// </summary>
        private static void IntegrationLogForSuccess(int integrationID)
        {
            //Write integration log
            WriteIntegrationLog(integrationID, IntegrationLogLevel.Verbose, IntegrationLogMessageType.CustomMessage,
                StringResources.ImportProcessCompleted, string.Empty);

            //Mark Integration as Success
            SetExecutionStatus(integrationID, Convert.ToInt32(IntegrationExecutionStatus.Success));
        }

        /// <summary>
        /// Each call creates and saves a separate IntegrationLog. The enum values are cast to the
        /// integer IDs stored on the log. Every caller in this class passes an empty
        /// transactionData.
        /// </summary>
        private static void WriteIntegrationLog(int integrationID, IntegrationLogLevel integrationLogLevel,
            IntegrationLogMessageType messageType, string message, string transactionData)
        {
            var integrationLogObject = IntegrationLog.NewIntegrationLog();
            integrationLogObject.IntegrationID = integrationID;
            integrationLogObject.IntegrationLogLevelID = (int)integrationLogLevel;
            integrationLogObject.IntegrationLogMessageTypeID = (int)messageType;
            integrationLogObject.TransactionData = transactionData;
            integrationLogObject.Message = message;
            integrationLogObject.Save();
        }

        /// <summary>
        /// Each call saves a new history object instead of updating an earlier one.
        /// </summary>
        private static void SetExecutionStatus(int integrationID, int integrationExecutionStatusID)
        {
            var integrationExecutionStatus = IntegrationExecutionHist.NewIntegrationExecutionHist(null);
            integrationExecutionStatus.IntegrationID = integrationID;
            integrationExecutionStatus.IntegrationExecutionStatusID = integrationExecutionStatusID;
            integrationExecutionStatus.Save();
        }

        #endregion
    }
}
