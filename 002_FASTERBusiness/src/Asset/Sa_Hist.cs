using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Text;
using Csla;
using FASTER.Application.Common; 

namespace FASTER.Business.Asset
{
    /// <remarks>
    /// This class is used as for Asset.AssetSa_Hist table to keep Sa history.
    /// </remarks>
#if (!SILVERLIGHT)
    [Serializable]
#endif
    public class Sa_Hist : DeadlockRetryBusinessBase<Sa_Hist>
    {
        private static Int32 _forceInit;

        #region Business Properties

        private static readonly PropertyInfo<Int32> Sa_HistIDProperty = RegisterProperty<Int32>(x => x.Sa_HistID, "Sa_Hist ID");
        public Int32 Sa_HistID
        {
            get { return GetProperty(Sa_HistIDProperty); }
        }

        private static readonly PropertyInfo<Int32> AssetSaIDProperty = RegisterProperty<Int32>(x => x.AssetSaID, "AssetSa ID");
        public Int32 AssetSaID
        {
            get { return GetProperty(AssetSaIDProperty); }
            set { SetProperty(AssetSaIDProperty, value); }
        }

        private static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(x => x.AssetID, "Asset ID");
        public Int32 AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<Int32> DocumentIDProperty = RegisterProperty<Int32>(x => x.DocumentID, "Document ID");
        public Int32 DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        private static readonly PropertyInfo<Int32> SaIDProperty = RegisterProperty<Int32>(x => x.SaID, "Sa ID");
        public Int32 SaID
        {
            get { return GetProperty(SaIDProperty); }
            set { SetProperty(SaIDProperty, value); }
        }

        private static readonly PropertyInfo<Int32> MaintShopIDProperty = RegisterProperty<Int32>(x => x.MaintShopID, "MaintShop ID");
        public Int32 MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        private static readonly PropertyInfo<string> UpdateAppProperty = RegisterProperty<string>(x => x.UpdateApp, "Update App");
        public string UpdateApp
        {
            get { return GetProperty(UpdateAppProperty); }
            set { SetProperty(UpdateAppProperty, value); }
        }

        private static readonly PropertyInfo<SaDateCycle_HistList> SaDateCycle_HistListProperty = RegisterProperty<SaDateCycle_HistList>(x => x.SaDateCycle_HistList, "SaDateCycle_Hist List");
        public SaDateCycle_HistList SaDateCycle_HistList
        {
            get { return GetProperty(SaDateCycle_HistListProperty); }
            set { SetProperty(SaDateCycle_HistListProperty, value); }
        }

        private static readonly PropertyInfo<SaFuelCycle_HistList> SaFuelCycle_HistListProperty = RegisterProperty<SaFuelCycle_HistList>(x => x.SaFuelCycle_HistList, "SaFuelCycle_Hist List");
        public SaFuelCycle_HistList SaFuelCycle_HistList
        {
            get { return GetProperty(SaFuelCycle_HistListProperty); }
            set { SetProperty(SaFuelCycle_HistListProperty, value); }
        }

        private static readonly PropertyInfo<SaMeterCycle_HistList> SaMeterCycle_HistListProperty = RegisterProperty<SaMeterCycle_HistList>(x => x.SaMeterCycle_HistList, "SaMeterCycle_Hist List");
        public SaMeterCycle_HistList SaMeterCycle_HistList
        {
            get { return GetProperty(SaMeterCycle_HistListProperty); }
            set { SetProperty(SaMeterCycle_HistListProperty, value); }
        }

        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(p => p.Crc32, "Checksum");
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        /// <summary>
        /// This method is used by Csla.BusinessBase to retrieve as "Business Key".
        /// Implementation of this method is required.
        /// </summary>
        protected override object GetIdValue()
        {
            return Sa_HistID;
        }

        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #region Constuctors

        private Sa_Hist()
        {
            /* Require use of factory methods */
            _forceInit = 0;
        }

        internal Sa_Hist(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        internal Sa_Hist(NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            Fetch(rdr);

            if (isChild.Equals(true)) MarkAsChild();
        }

        #endregion

        #region Authorization Rules (CanXXX, AddObjectAuthorizationRules, can render button/command or not)

        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// This method is called when new SaHist is created by factory method.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
           return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns new Sa_Hist object.
        /// </summary>
        /// <returns>Sa_Hist</returns>
        public static Sa_Hist NewSa_Hist()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Sa_Hist"));
            return DataPortal.Create<Sa_Hist>();
        }

        /// <summary>
        /// Returns Sa_Hist object.
        /// </summary>
        /// <returns>Sa_Hist</returns>
        internal static Sa_Hist Get(Int32 documentID, string saIDString)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Sa_Hist"));
            return DataPortal.Fetch<Sa_Hist>(new Criteria(documentID, saIDString));
        }

        /// <summary>
        /// This method hides "Save()" in DeadlockRetryBusinessBase.
        /// It checks the delete, add and edit permissions and then calls the "Save" method in DeadlockRetryBusinessBase.
        /// </summary>
        /// <returns>Sa_Hist object after the Save operation.</returns>
        public new Sa_Hist Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Sa_Hist"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Sa_Hist"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Sa_Hist"));
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Creates the empty child lists.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(SaDateCycle_HistListProperty, SaDateCycle_HistList.NewSaDateCycle_HistList());
            LoadProperty(SaFuelCycle_HistListProperty, SaFuelCycle_HistList.NewSaFuelCycle_HistList());
            LoadProperty(SaMeterCycle_HistListProperty, SaMeterCycle_HistList.NewSaMeterCycle_HistList());
            base.DataPortal_Create();
        }

        /// <summary>
        /// This method is called when an existing Sa_Hist business object is trying to populated with data from Database.
        /// </summary>
        /// <param name="criteria">Criteria</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.Sa_HistGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_SaID", Convert.ToInt32(criteria.SaIDString)));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.Sa_HistGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Sa_Hist information will be populated from data reader.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(Sa_HistIDProperty, rdr.GetInt32("Sa_HistID"));
            LoadProperty(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(SaIDProperty, rdr.GetInt32("SaID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(UpdateAppProperty, rdr.GetString("UpdateApp"));

            // Children
            LoadProperty(SaDateCycle_HistListProperty, SaDateCycle_HistList.GetSaDateCycle_HistList(ReadProperty(Sa_HistIDProperty)));
            LoadProperty(SaFuelCycle_HistListProperty, SaFuelCycle_HistList.GetSaFuelCycle_HistList(ReadProperty(Sa_HistIDProperty)));
            LoadProperty(SaMeterCycle_HistListProperty, SaMeterCycle_HistList.GetSaMeterCycle_HistList(ReadProperty(Sa_HistIDProperty)));
            
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// This method is called when a new business object is being saved and it is marked as IsNew.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.Sa_HistInsert"))
                {
                    SetParameters(cm, cmd);
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_Sa_HistID", DbType.Int32));
                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.Sa_HistNew, this);
                    }
                    LoadProperty(Sa_HistIDProperty, (Int32)cmd.Parameters["@p_Sa_HistID"].Value);

                    // Children
                    UpdateChildren();
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// The Sa_Hist_child object will call this method to delete itself.
        /// </summary>
        private void Child_DeleteSelf()
        {
            Child_Delete();
        }

        /// <summary>
        /// This method is called when business object is marked for deletion.
        /// </summary>
        private void Child_Delete()
        {
            Logger.Info("Sa_Hist:Child_Delete");
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.Sa_HistDelete"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_Sa_HistID", ReadProperty(Sa_HistIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), (SaDateCycle_HistList.Count + SaFuelCycle_HistList.Count + SaMeterCycle_HistList.Count + 1), ExceptionResources.Sa_HistDelete, this);
                }
            }
        }

        /// <summary>
        /// This method is called when business object is marked for deletion.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(Sa_HistIDProperty));
        }

        /// <summary>
        /// This method is called when business object is marked for deletion.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Int32 criteria)
        {
            Logger.Info("Sa_Hist:DataPortal_Delete");
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.Sa_HistDelete"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_Sa_HistID", criteria));
                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry),
                            SaDateCycle_HistList.Count + SaFuelCycle_HistList.Count + SaMeterCycle_HistList.Count + 1,
                            ExceptionResources.Sa_HistDelete, this);
                    }
                }
            }
        }

        /// <summary>
        /// Update child(ren) when updating Parent.
        /// </summary>
        private void UpdateChildren()
        {
            Logger.Info("Sa_Hist:UpdateChildren");

            // update child 
            DataPortal.UpdateChild(ReadProperty(SaDateCycle_HistListProperty), this);
            DataPortal.UpdateChild(ReadProperty(SaFuelCycle_HistListProperty), this);
            DataPortal.UpdateChild(ReadProperty(SaMeterCycle_HistListProperty), this);
        }

        /// <summary>
        /// Set the Database SP parameter values
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", ReadProperty(AssetSaIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SaID", ReadProperty(SaIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UpdateApp", ReadProperty(UpdateAppProperty)));
        }

        /// <summary>
        /// Check that the stored record still exists and that its checksum is unchanged.
        /// </summary>
        private void CheckConcurrency(Int32 pmHistID)
        {
            Sa_Hist current = null;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.Sa_HistGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_Sa_HistID", pmHistID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                        if (rdr.Read())
                            current = new Sa_Hist(rdr);
                }
            }

            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Sa_Hist"), this);
            }
            else
            {
                if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                    throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Sa_Hist"), this);
            }
        }

        #endregion

        #region Public Methods
        public void AddDateCycleHist(int dateCycleID, DateTime previousDue, DateTime nextDue, int cycleLength, DateTime? doneAt)
        {
            ReadProperty(SaDateCycle_HistListProperty).Add(ReadProperty(Sa_HistIDProperty), dateCycleID, previousDue, nextDue, cycleLength, doneAt);
        }

        public void AddFuelCycleHist(int fuelID, int previousDue, int nextDue, int cycleLength, int? doneAt)
        {
            ReadProperty(SaFuelCycle_HistListProperty).Add(ReadProperty(Sa_HistIDProperty), fuelID, previousDue, nextDue, cycleLength, doneAt);
        }

        public void AddMeterCycleHist(int assetMeterID, int previousDue, int nextDue, int cycleLength, int? doneAt)
        {
            ReadProperty(SaMeterCycle_HistListProperty).Add(ReadProperty(Sa_HistIDProperty), assetMeterID, previousDue, nextDue, cycleLength, doneAt);
        }

        #endregion

        #region DocumentExistCommand

        /// <summary>
        /// Check if a document exists.
        /// </summary>
        public static bool DocumentExist(Int32 documentID)
        {
            var cmd = new DocumentExistCommand(documentID);
            cmd = DataPortal.Execute<DocumentExistCommand>(cmd);
            return cmd.Exist;
        }

        /// <summary>
        /// Check if a document exists with SaIDstring.
        /// </summary>
        public static bool DocumentExist(Int32 documentID, string saIDString)
        {
            var cmd = new DocumentExistCommand2(documentID, saIDString);
            cmd = DataPortal.Execute<DocumentExistCommand2>(cmd);
            return cmd.Exist;
        }
        
        /// <summary>
        /// Criteria
        /// </summary>
        [Serializable]
        private class Criteria
        {
            public Int32 DocumentID { get { return _documentID; } }
            public string SaIDString { get { return _saIDString; } }

            private readonly Int32 _documentID;
            private readonly string _saIDString; 

            public Criteria(Int32 documentID, string saIDString)
            {
                _documentID = documentID;
                _saIDString = saIDString;
            }


        }

        /// <summary>
        /// DocumentExistCommand
        /// </summary>
        [Serializable]
        private class DocumentExistCommand : CommandBase<DocumentExistCommand>
        {
            public bool Exist { get { return _exist; } }
            private readonly Int32 _documentID;
            private bool _exist;

            public DocumentExistCommand(Int32 documentID)
            {
                _exist = false;
                // set parameter and non-static variable
                _documentID = documentID;
            }

            protected override void DataPortal_Execute()
            {
                using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.Sa_HistGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", _documentID));
                        using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                            if (rdr.Read())
                                _exist = true;
                    }
                }
            }
        }

        /// <summary>
        /// Check if a document exist with SaIDstring.
        /// </summary>
        [Serializable]
        private class DocumentExistCommand2 : CommandBase<DocumentExistCommand2>
        {
            public bool Exist { get { return _exist; } }
            private bool _exist;
            private readonly Int32 _documentID;
            private readonly string _saIDString;

            public DocumentExistCommand2(Int32 documentID, string saIDString)
            {
                _exist = false;
                // set parameter and non-static variable
                _documentID = documentID;
                _saIDString = saIDString;
            }

            protected override void DataPortal_Execute()
            {
                using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.Sa_HistGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", _documentID));
                        cmd.Parameters.Add(cm.CreateParameter("@p_SaID", Convert.ToInt32(_saIDString)));
                        using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                            if (rdr.Read())
                                _exist = true;
                    }
                }
            }
        }

        #endregion

    }
}
