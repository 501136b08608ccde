/*
 * Builds a new asset from a template as a CSLA root object that owns an identification part plus
 * child lists and single parts for engines, fuel, tires, meters, PM, warranties, notes, contacts
 * and more. DataPortal_Create gives every child slot a new instance. Callers edit the children and
 * then call Save, which checks the permissions taken from Asset before handing off to CSLA.
 * DataPortal_Insert runs in one transaction. It inserts the identification first to get the new
 * asset ID, then passes that ID to each child insert, saving meters before the parts that use
 * them.
 */
using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Asset;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetFromTemplate : BusinessBase<AssetFromTemplate>
    {
        #region Properties & Methods

        //declare members
        private static readonly PropertyInfo<AssetIdentificationFromTemplate>  AssetIdentificationProperty  = RegisterProperty(c => c.AssetIdentification);
        /// <summary>
        /// Each child is registered by lambda, so its property name comes from the expression; none
        /// has a setter, and all are filled only by LoadProperty in DataPortal_Create.
        /// </summary>
        private static readonly PropertyInfo<AssetUsageListFromTemplate> AssetUsageListProperty = RegisterProperty(c => c.AssetUsageList);
        private static readonly PropertyInfo<AssetEngineListFromTemplate> AssetEngineListProperty = RegisterProperty(c => c.AssetEngineList);
        private static readonly PropertyInfo<AssetFuelListFromTemplate> AssetFuelListProperty = RegisterProperty(c => c.AssetFuelList);
        private static readonly PropertyInfo<AssetTireListFromTemplate> AssetTireListProperty = RegisterProperty(c => c.AssetTireList);
        private static readonly PropertyInfo<AssetTransmissionListFromTemplate> AssetTransmissionListProperty = RegisterProperty(c => c.AssetTransmissionList);
        private static readonly PropertyInfo<AssetCustomSpecListFromTemplate> AssetCustomSpecListProperty = RegisterProperty(c => c.AssetCustomSpecList);
        private static readonly PropertyInfo<AssetAcquireFromTemplate> AssetAcquireProperty = RegisterProperty(c => c.AssetAcquire);
        private static readonly PropertyInfo<AssetDisposeFromTemplate> AssetDisposeProperty = RegisterProperty(c => c.AssetDispose);
        private static readonly PropertyInfo<AssetReplaceFromTemplate> AssetReplaceProperty = RegisterProperty(c => c.AssetReplace);
        private static readonly PropertyInfo<AssetBillFromTemplate> AssetBillProperty = RegisterProperty(c => c.AssetBill);
        private static readonly PropertyInfo<AssetMeterListFromTemplate> AssetMeterListProperty = RegisterProperty(c => c.AssetMeterList);
        private static readonly PropertyInfo<AssetPmListFromTemplate> AssetPmListProperty = RegisterProperty(c => c.AssetPmList);
        private static readonly PropertyInfo<SaList> SaListProperty = RegisterProperty(c => c.SaList);
        private static readonly PropertyInfo<AssetWarrantyListFromTemplate> AssetWarrantyListProperty = RegisterProperty(c => c.AssetWarrantyList);
        private static readonly PropertyInfo<AssetNoteListFromTemplate> AssetNoteListProperty = RegisterProperty(c => c.AssetNoteList);
        private static readonly PropertyInfo<AssetContactListFromTemplate> AssetContactListProperty = RegisterProperty(c => c.AssetContactList);
        
        /// <summary>
        /// AssetIdentification carries the AssetID that every other child is stored against once it
        /// has been inserted.
        /// </summary>
        public AssetIdentificationFromTemplate AssetIdentification {
            get { return GetProperty(AssetIdentificationProperty); }
        } //asset_identification

        public AssetUsageListFromTemplate AssetUsageList {
            get { return GetProperty(AssetUsageListProperty);}
        }

        public AssetEngineListFromTemplate AssetEngineList {
            get { return GetProperty(AssetEngineListProperty); }
        }

        public AssetFuelListFromTemplate AssetFuelList {
            get { return GetProperty(AssetFuelListProperty); }
        }

        public AssetTireListFromTemplate AssetTireList {
            get { return GetProperty(AssetTireListProperty); }
        }

        public AssetTransmissionListFromTemplate AssetTransmissionList {
            get { return GetProperty(AssetTransmissionListProperty); }
        }

        public AssetCustomSpecListFromTemplate AssetCustomSpecList {
            get { return GetProperty(AssetCustomSpecListProperty); }
        }

        public AssetAcquireFromTemplate AssetAcquire {
            get { return GetProperty(AssetAcquireProperty); }
        }

        public AssetDisposeFromTemplate AssetDispose {
            get { return GetProperty(AssetDisposeProperty); }
        }

        public AssetReplaceFromTemplate AssetReplace {
            get { return GetProperty(AssetReplaceProperty); }
        }

        public AssetBillFromTemplate AssetBill {
            get { return GetProperty(AssetBillProperty); }
        }

        public AssetMeterListFromTemplate AssetMeterList {
            get { return GetProperty(AssetMeterListProperty); }
        }

        public AssetPmListFromTemplate AssetPmList {
            get { return GetProperty(AssetPmListProperty); }
        }

        public SaList SaList {
            get { return GetProperty(SaListProperty); }
        }

        public AssetWarrantyListFromTemplate AssetWarrantyList {
            get { return GetProperty(AssetWarrantyListProperty); }
        }

        public AssetNoteListFromTemplate AssetNoteList {
            get { return GetProperty(AssetNoteListProperty); }
        }

        public AssetContactListFromTemplate AssetContactList {
            get { return GetProperty(AssetContactListProperty); }
        }

        #endregion //Properties & Methods

        #region Factory Methods

        private AssetFromTemplate() { }

        /// <summary>
        /// Identity is the AssetID of the identification child, so this reads through that child,
        /// which DataPortal_Create loads.
        /// </summary>
        protected override object GetIdValue() {return ReadProperty(AssetIdentificationProperty).AssetID;}

        /// <summary>
        /// All four permission checks delegate to the Asset class, so this type has exactly the
        /// add, view, delete and edit rights of Asset.
        /// </summary>
        public static bool CanAddObject()
        {
            return Asset.CanAddObject();
        }

        public static bool CanGetObject()
        {
            return Asset.CanGetObject();
        }

        public static bool CanDeleteObject()
        {
            return Asset.CanDeleteObject();
        }

        public static bool CanEditObject()
        {
            return Asset.CanEditObject();
        }

        public static AssetFromTemplate NewAssetFromTemplate()
        {
            // Without add rights this throws a SecurityException; otherwise DataPortal.Create runs
            // DataPortal_Create below.
            if(!CanAddObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetFromTemplate"));
            return DataPortal.Create<AssetFromTemplate>();
        }

        public static AssetFromTemplate Get(int assetFromTemplateID)
        {
            if(!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetFromTemplate"));

            // The ID is passed as the only element of an object array used as the fetch criteria.
            return DataPortal.Fetch<AssetFromTemplate>(new object[] {assetFromTemplateID});
        }

        //hide the supplied Delete method - use the Delete_Self
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetFromTemplateID)
        {
            // The Obsolete attribute has its error flag set to true, so any call to this method
            // fails to compile.
            if(!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetFromTemplate"));

            DataPortal.Delete<AssetFromTemplate>(new SingleCriteria<AssetFromTemplate, int>(assetFromTemplateID));
        }
        /// <summary>
        /// Saves the AssetFromTemplate object based on its state and context
        /// </summary>
        public new AssetFromTemplate Save()
        {
            Logger.Bug("Inside Save...");
            // The checks run in the order delete, add, edit, and the first one that fails throws a
            // SecurityException.
            if(IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetFromTemplate"));

            //if new check for add rights
            if(IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetFromTemplate"));

            //is old object check for edit rights
            if(!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetFromTemplate"));

            //finally call base save to invoke the insert/update/
            return base.Save();
        }
        #endregion //Factory Methods

        #region Data Access

        #region Client-side Code
        /// <summary>
        /// RunLocal creates the object on the client without a server trip; each child slot gets a
        /// new instance from its own factory, and then the object rules run.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(AssetIdentificationProperty, AssetIdentificationFromTemplate.NewAssetIdentificationFromTemplate());
            LoadProperty(AssetUsageListProperty, AssetUsageListFromTemplate.NewAssetUsageListFromTemplate());
            LoadProperty(AssetEngineListProperty, AssetEngineListFromTemplate.NewAssetEngineList());
            LoadProperty(AssetFuelListProperty, AssetFuelListFromTemplate.NewAssetFuelList());
            LoadProperty(AssetTireListProperty, AssetTireListFromTemplate.NewAssetTireList());
            LoadProperty(AssetTransmissionListProperty, AssetTransmissionListFromTemplate.NewAssetTransmissionList());
            LoadProperty(AssetCustomSpecListProperty, AssetCustomSpecListFromTemplate.NewAssetCustomSpecList());
            LoadProperty(AssetAcquireProperty, AssetAcquireFromTemplate.NewAssetAcquire());
            LoadProperty(AssetDisposeProperty, AssetDisposeFromTemplate.NewAssetDispose());
            LoadProperty(AssetReplaceProperty, AssetReplaceFromTemplate.NewAssetReplace());
            LoadProperty(AssetBillProperty, AssetBillFromTemplate.NewAssetBill());
            LoadProperty(AssetMeterListProperty, AssetMeterListFromTemplate.NewAssetMeterList());
            LoadProperty(AssetPmListProperty, AssetPmListFromTemplate.NewAssetPmList());
            LoadProperty(SaListProperty, FASTER.Business.Asset.SaList.NewSaList());
            LoadProperty(AssetWarrantyListProperty, AssetWarrantyListFromTemplate.NewAssetWarrantyList());
            LoadProperty(AssetNoteListProperty, AssetNoteListFromTemplate.NewAssetNoteList());
            LoadProperty(AssetContactListProperty, AssetContactListFromTemplate.NewAssetContactList());
            CheckObjectRules();
        }
        #endregion //client-side code
        #region Server-Side Code

        /// <summary>
        /// TransactionScope wraps the whole insert, so if any child insert throws, the scope is not
        /// completed and the writes made inside it are rolled back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // A connection manager is held open for the whole sequence;
            // AssetEngineFromTemplate.Insert requests one through the same GetMultiTennantManager
            // call.
            using(ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                //insert AssetIdentification
                AssetIdentification.Insert();
                // This must follow the identification insert: only after it does AssetID hold the
                // new asset's key, and every later child insert receives that key.
                var thisAssetID = AssetIdentification.AssetID;
                //insert new/changed/deleted child collections
                Logger.Bug("Inserted new Asset from Template: {0} ", thisAssetID);
                
                // For engines, only items still marked new are written, each stored against
                // thisAssetID.
                AssetEngineList.Insert(thisAssetID);
                
                AssetFuelList.Insert(thisAssetID);
                
                AssetTireList.Insert(thisAssetID);
                
                AssetTransmissionList.Insert(thisAssetID);
                
                AssetCustomSpecList.Insert(thisAssetID);
                
                AssetAcquire.Insert(thisAssetID);
                
                AssetDispose.Insert(thisAssetID);
                
                AssetBill.Insert(thisAssetID);
                
                var mList = AssetMeterList;
                // Meters are saved before AssetReplace and the PM, SA and warranty lists, because
                // the replacement looks up the new meters and the three lists receive this meter
                // list.
                mList.Insert(thisAssetID);
                // get the meterid here.
                if(AssetReplace.MeterTypeID.HasValue) {
                    // This finds the newly saved meter whose type matches. For example, with
                    // MeterTypeID 2 and new meters of types 1 and 2, MeterID becomes the type-2
                    // meter's ID; with no match, FirstOrDefault returns null and ?. leaves MeterID
                    // null.
                    AssetReplace.MeterID = AssetMeterInfoList.GetInfoList(thisAssetID).FirstOrDefault(x => x.MeterTypeID == AssetReplace.MeterTypeID)?.MeterID;
                }
                AssetReplace.Insert(thisAssetID);
                // The PM, SA and warranty inserts each receive both the asset ID and the meter
                // list that was just saved.
                AssetPmList.Insert(thisAssetID, mList);
                SaList.Insert(thisAssetID, mList);
                AssetWarrantyList.Insert(thisAssetID, mList);
                
                AssetNoteList.Insert(thisAssetID);
                
                AssetContactList.Insert(thisAssetID);
                
                // Usage rows are inserted last, after every other child has been written under the
                // same asset ID.
                AssetUsageList.Insert(thisAssetID);
            } //close conn
        }


        #endregion //Server-Side Code
        #endregion //Data Access
    }
}
