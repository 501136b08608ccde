/*
 * Adds one person as a contact to many assets in one call and returns the contact rows the
 * database produces. MassAssetContactAdd puts its arguments into the nested AssetContactAdd
 * command and runs it through the CSLA data portal. There the command binds its fields as
 * stored-procedure parameters and reads each returned row into an AssetContact in its own
 * AssetContactList. It then clears the cached person lists. The caller reads that list from the
 * command object the portal hands back.
 */
using System;
using System.Data;
using Csla.Core;
using Csla;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// The private constructor means outside code gets instances of this list only through
    /// MassAssetContactAdd.
    /// </summary>
    [Serializable]
    public class AssetContactList : BusinessListBase<AssetContactList, AssetContact>
    {

        #region Factory Methods

        private AssetContactList() { /* require use of factory methods */ }

        /// <summary>
        /// The asset IDs and the role list are passed through as strings and are not parsed here,
        /// so their format is whatever the stored procedure accepts.
        /// </summary>
        public static AssetContactList MassAssetContactAdd(
            string massAssetListIDs,
            string contactRoleList,
            int personID,
            DateTime? contactStartDate,
            DateTime? contactEndDate,
            bool canEmailService,
            bool canEmailPM,
            bool canEmailAlerts,
            bool canEmailAppointment,
            bool canTextService,
            bool canTextAlerts)
        {
            // DataPortal.Execute returns the command after DataPortal_Execute has run, and that
            // may be a different instance when the portal is remote. Reading the list from the
            // returned object, not from the one passed in, is what makes the filled list visible
            // here.
            AssetContactAdd cmd = DataPortal.Execute<AssetContactAdd>(
                new AssetContactAdd(massAssetListIDs,
                                   contactRoleList,
                                   personID,
                                   contactStartDate,
                                   contactEndDate,
                                   canEmailService,
                                   canEmailPM,
                                   canEmailAlerts,
                                   canEmailAppointment,
                                   canTextService,
                                   canTextAlerts));

            // This list is empty when the procedure returns no rows.
            return cmd.AssetContactList;
        }

       
        
        #endregion

        /// <summary>
        /// Clears cached person lists so later reads see the new contacts. The per-asset entries go
        /// through InvalidateAny on the formatted key, then the single PersonInfoList entry is
        /// invalidated.
        /// </summary>
        private static void InvalidateCache()
        {
            // Invalidate all Person by this business object
            DataPortalCache.InvalidateAny(
                String.Format(CacheKeyResources.PersonInfoList_AssetID, string.Empty));
            DataPortalCache.Invalidate(CacheKeyResources.PersonInfoList);
        }
        #region AssetContactAdd

        /// <summary>
        /// Carries the inputs to the data-portal server and the result list back, which is why it
        /// must be serializable.
        /// </summary>
        [Serializable()]
        public class AssetContactAdd : CommandBase<AssetContactAdd>
        {
           
            /// <summary>
            /// Starting empty rather than null means a command built with the parameterless
            /// constructor still sends a string.
            /// </summary>
            private string _massAssetListIDs = string.Empty;  // input               
            private string _contactRoleList;
            private int _personID;
            private DateTime? _contactStartDate; 
            private DateTime? _contactEndDate; 
            private bool _canEmailService;
            private bool _canEmailPM;
            private bool _canEmailAlerts;
            private bool _canEmailAppointment;
            private bool _canTextService;
            private bool _canTextAlerts;
            private bool _canTextPM;
            private bool _canTextAppointment;
            /// <summary>
            /// Created up front so DataPortal_Execute can add rows to it directly; the nested class
            /// can reach AssetContactList's private constructor.
            /// </summary>
            private AssetContactList _assetContactList = new AssetContactList();

            public string ContactRoleList
            {
                get { return _contactRoleList; }
            }

            public string MassAssetListIDs
            {
                get { return _massAssetListIDs; }
            }

            public int PersonID
            {
                get { return _personID; }
            }

            public DateTime? ContactStartDate
            {
                get { return _contactStartDate; }
            }
            
            public DateTime? ContactEndDate
            {
                get { return _contactEndDate; }
            }

            public bool CanEmailService
            {
                get { return _canEmailService; }
            }

            public bool CanEmailPM
            {
                get { return _canEmailPM; }
            }

            public bool CanEmailAlerts
            {
                get { return _canEmailAlerts; }
            }

            public bool CanEmailAppointment
            {
                get { return _canEmailAppointment; }
            }
            
            public bool CanTextService
            {
                get { return _canTextService; }
            }
            
            public bool CanTextAlerts
            {
                get { return _canTextAlerts; }
            }


            public bool CanTextPM
            {
                get { return _canTextPM; }
            }

            public bool CanTextAppointment
            {
                get { return _canTextAppointment; }
            }


            public AssetContactList AssetContactList
            {
                get { return _assetContactList; }
            }
     

            /// <summary>
            /// Opens a multi-tenant connection, runs the MassAssetContactInsert procedure and turns
            /// each result row into an AssetContact. The cache is invalidated only after the reader
            /// and connection are disposed, and only if nothing threw, so a failed call leaves
            /// cached lists as they were.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.MassAssetContactInsert"))
                    {
                        // Parameters must be bound before ExecuteReader runs the procedure.
                        SetValues(ctx, cmd);
                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            while (dr.Read())
                            {
                                // One AssetContact is added per returned row, in the order the
                                // procedure returns them.
                                _assetContactList.Add(new AssetContact(dr, true));
                            }
                        }
                    }
                }
                InvalidateCache(); 
            }

            /// <summary>
            /// Leaves every input at its field default: empty ID string, null role list and dates,
            /// zero person ID and false flags.
            /// </summary>
            public AssetContactAdd()
            {
            }

            /// <summary>
            /// Copies each argument into its field without validation, so null strings or dates
            /// reach the procedure as parameter values.
            /// </summary>
            public AssetContactAdd(
                string massAssetListIDs,
                string contactRoleList,
                int personID,
                DateTime? contactStartDate,
                DateTime? contactEndDate,
                bool canEmailService,
                bool canEmailPM,
                bool canEmailAlerts,
                bool canEmailAppointment,
                bool canTextService,
                bool canTextAlerts)
            {
                _massAssetListIDs = massAssetListIDs;
                _contactRoleList = contactRoleList;
                _personID = personID;
                _contactStartDate = contactStartDate;
                _contactEndDate = contactEndDate;
                _canEmailService = canEmailService;
                _canEmailPM = canEmailPM;
                _canEmailAlerts = canEmailAlerts;
                _canEmailAppointment = canEmailAppointment;
                _canTextService = canTextService;
                _canTextAlerts = canTextAlerts;
            }

            private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_MassAssetListIDs", MassAssetListIDs));
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetRoleID", ContactRoleList));
                cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", PersonID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ContactStartDate", ContactStartDate));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ContactEndDate", ContactEndDate));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailPM", CanEmailPM));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailService", CanEmailService));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailAlerts", CanEmailAlerts));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailAppointment", CanEmailAppointment));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextService", CanTextService));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextAlerts", CanTextAlerts));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextPM", CanTextPM));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextAppointment", CanTextAppointment));
                cmd.Parameters.Add(ctx.CreateParameter("@PermissionID", 80054));
            }
        }

        #endregion AssetContactAdd
    }
}
