using System;
using System.Collections.Generic;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// AssetTemplateCompleteInfo (read only object).
    /// </summary>
    //--------------------------------------------------------------------------
    [Serializable]
    public class AssetTemplateCompleteInfo : ReadOnlyBase<AssetTemplateCompleteInfo>
    {

        #region  Variables


        private AssetTemplateIdentificationInfo _templateIdentificationInfo;
        private AssetTemplateEngineInfoList _templateEngineInfoList;
        private AssetTemplateFuelInfoList _templateFuelInfoList;
        private AssetTemplateTireInfoList _templateTireInfoList;
        private AssetTemplateTransmissionInfoList _templateTransmissionInfoList;
        private AssetTemplateCustomSpecInfoList _templateCustomSpecInfoList;
        private AssetLifeCycleCalculatedValuesInfo _templateLifeCycleInfo;
        private AssetTemplateAcquireInfo _templateAcquireInfo;
        private AssetTemplateBillInfo _templateBillInfo;
        private AssetTemplateReplaceInfo _templateReplaceInfo;
        private AssetTemplateMeterInfoList _templateMeterInfoList;
        private AssetTemplatePmInfoList _templatePmInfoList;
        /// <summary>
        /// These per-item lists are readonly and created once. DataPortal_Fetch only appends to
        /// them, so they line up index by index with the parent lists they were built from.
        /// </summary>
        private readonly List<AssetTemplatePmCyclesInfoList> _pmCycleList = new List<AssetTemplatePmCyclesInfoList>();
        private AssetTemplatePmCyclesInfoList _templatePmCyclesInfoList;
        private AssetTemplateSaInfoList _templateSaInfoList;
        private readonly List<AssetTemplateSaCyclesInfoList> _saCycleList = new List<AssetTemplateSaCyclesInfoList>();
        private AssetTemplateSaCyclesInfoList _templateSaCyclesInfoList;       
        private AssetTemplateWarrantyInfoList _templateWarrantyInfoList;
        private readonly List<AssetTemplateWarrantyCyclesInfoList> _warrantyCycleList = new List<AssetTemplateWarrantyCyclesInfoList>();
        private AssetTemplateWarrantyCyclesInfoList _templateWarrantyCyclesInfoList;
        private AssetTemplateNoteInfoList _templateNoteInfoList;
        private AssetTemplateContactInfoList _templateContactInfoList;
        private readonly List<AssetTemplateContactRoleInfoList> _contactRoleList = new List<AssetTemplateContactRoleInfoList>();
        private AssetTemplateContactRoleInfoList _templateContactRoleInfoList;
        private static readonly PropertyInfo<AssetTemplateUsageInfoList> AssetTemplateUsageInfoListProperty = RegisterProperty<AssetTemplateUsageInfoList>(c => c.AssetTemplateUsageInfoList);


        #endregion

        #region  Business Properties & Methods


        /// <summary>
        /// Gets a AssetTemplateIdentificationInfo object.
        /// </summary>
        public AssetTemplateIdentificationInfo TemplateIdentificationInfo
        {
            get { return _templateIdentificationInfo; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateEngineInfo.
        /// </summary>
        public AssetTemplateEngineInfoList TemplateEngineInfoList
        {
            get { return _templateEngineInfoList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateFuelInfo.
        /// </summary>
        public AssetTemplateFuelInfoList TemplateFuelInfoList
        {
            get { return _templateFuelInfoList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateTireInfo.
        /// </summary>
        public AssetTemplateTireInfoList TemplateTireInfoList
        {
            get { return _templateTireInfoList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateTransmissionInfo.
        /// </summary>
        public AssetTemplateTransmissionInfoList TemplateTransmissionInfoList
        {
            get { return _templateTransmissionInfoList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateCustomSpecInfo.
        /// </summary>
        public AssetTemplateCustomSpecInfoList TemplateCustomSpecInfoList
        {
            get { return _templateCustomSpecInfoList; }
        }

        /// <summary>
        /// Gets a AssetLifeCycleCalculatedValuesInfo object.
        /// </summary>
        public AssetLifeCycleCalculatedValuesInfo TemplateLifeCycleInfo
        {
            get { return _templateLifeCycleInfo; }
        }

        /// <summary>
        /// Gets a AssetTemplateAcquireInfo object.
        /// </summary>
        public AssetTemplateAcquireInfo TemplateAcquireInfo
        {
            get { return _templateAcquireInfo; }
        }

        /// <summary>
        /// Gets a AssetTemplateBillInfo object.
        /// </summary>
        public AssetTemplateBillInfo TemplateBillInfo
        {
            get { return _templateBillInfo; }
        }

        /// <summary>
        /// Gets a AssetTemplateReplaceInfo object.
        /// </summary>
        public AssetTemplateReplaceInfo TemplateReplaceInfo
        {
            get { return _templateReplaceInfo; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateMeterInfo.
        /// </summary>
        public AssetTemplateMeterInfoList TemplateMeterInfoList
        {
            get { return _templateMeterInfoList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplatePmInfo.
        /// </summary>
        public AssetTemplatePmInfoList TemplatePmInfoList
        {
            get { return _templatePmInfoList; }
        }

        /// <summary>
        /// Gets a read only list of PMCycleList
        /// </summary>
        public List<AssetTemplatePmCyclesInfoList> PMCycleList
        {
            // Returns the live List instance, so callers could add to it or remove from it. The
            // read-only wording applies only to the cycle lists inside it.
            get { return _pmCycleList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplatePmCyclesInfo.
        /// </summary>
        public AssetTemplatePmCyclesInfoList TemplatePmCyclesInfoList
        {
            get { return _templatePmCyclesInfoList; }
        }

        /// <summary>
        /// Gets a read only list of SACycleList
        /// </summary>
        public List<AssetTemplateSaCyclesInfoList> SaCycleList
        {
            get { return _saCycleList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateSaInfo.
        /// </summary>
        public AssetTemplateSaInfoList TemplateSaInfoList
        {
            get { return _templateSaInfoList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateSaCyclesInfo.
        /// </summary>
        public AssetTemplateSaCyclesInfoList TemplateSaCyclesInfoList
        {
            get { return _templateSaCyclesInfoList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateWarrantyInfo.
        /// </summary>
        public AssetTemplateWarrantyInfoList TemplateWarrantyInfoList
        {
            get { return _templateWarrantyInfoList; }
        }

        /// <summary>
        /// Gets a read only list of WarrantyCycleList
        /// </summary>
        public List<AssetTemplateWarrantyCyclesInfoList> WarrantyCycleList
        {
            get { return _warrantyCycleList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateWarrantyCyclesInfo.
        /// </summary>
        public AssetTemplateWarrantyCyclesInfoList TemplateWarrantyCyclesInfoList
        {
            get { return _templateWarrantyCyclesInfoList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateNoteInfo.
        /// </summary>
        public AssetTemplateNoteInfoList TemplateNoteInfoList
        {
            get { return _templateNoteInfoList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateContactInfo.
        /// </summary>
        public AssetTemplateContactInfoList TemplateContactInfoList
        {
            get { return _templateContactInfoList; }
        }

        /// <summary>
        /// Gets a read only list of ContactRoleList
        /// </summary>
        public List<AssetTemplateContactRoleInfoList> ContactRoleList
        {
            get { return _contactRoleList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateContactRoleInfo.
        /// </summary>
        public AssetTemplateContactRoleInfoList TemplateContactRoleInfoList
        {
            get { return _templateContactRoleInfoList; }
        }

        /// <summary>
        /// Gets a read only list of AssetTemplateUsageInfo.
        /// </summary>
        public AssetTemplateUsageInfoList AssetTemplateUsageInfoList
        {
            get { return GetProperty(AssetTemplateUsageInfoListProperty); }
        }


        /// <summary>
        /// Returns the Asset ID as the Id of this object
        /// </summary>
        /// <returns>Returns the Asset ID</returns>
        protected override object GetIdValue()
        {
            // The identity comes from the identification child, so it is only available after
            // DataPortal_Fetch has loaded that child; calling it earlier throws a
            // NullReferenceException.
            return _templateIdentificationInfo.AssetID;
        }

        /// <summary>
        /// Method to determine if a user can get the object
        /// </summary>
        /// <returns>Returns true if allowed, false if not allowed</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region  Factory Methods


        /// <summary>
        /// Factory method for returning a AssetTemplateCompleteInfo object from
        /// stored procedures.
        /// </summary>
        /// <param name="assetTemplateID">A AssetTemplateID value.</param>
        /// <returns>A reference to the AssetTemplateCompleteInfo object.</returns>
        public static AssetTemplateCompleteInfo GetInfo(int assetTemplateID)
        {
            // CanGetObject always returns true here, so the SecurityException branch is never
            // taken unless that method changes.
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateCompleteInfo"));
            }

            // The Criteria object carries the template ID through the data portal, so it must stay
            // serializable for any remote portal configuration.
            return DataPortal.Fetch<AssetTemplateCompleteInfo>(new Criteria(assetTemplateID));
        }


        /// <summary>
        /// Private so that instances come only through GetInfo and the data portal, which passes a
        /// Criteria into DataPortal_Fetch.
        /// </summary>
        private AssetTemplateCompleteInfo()
        {
            //Prevent Direct Creation
        }


        #endregion

        #region  Criteria


        /// <summary>
        /// Criteria class for AssetTemplateCompleteInfo return object.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// AssetTemplateID value for Stored Procedure execution
            /// </summary>
            private readonly int _assetTemplateID;
            public int AssetTemplateID
            {
                get { return _assetTemplateID; }
            }


            public Criteria(int assetTemplateID)
            {
                _assetTemplateID = assetTemplateID;
            }
        }


        #endregion  // Criteria

        #region  Data Access


        /// <summary>
        /// Loads all Properties into the new object.
        /// </summary>
        /// <param name="criteria">The Criteria for the new Object.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            try
            {
                // Each child is fetched through its own factory, so one template load makes many
                // separate database calls. If any call throws, the whole fetch fails and no
                // partially filled object is returned.
                _templateIdentificationInfo = AssetTemplateIdentificationInfo.GetInfo(criteria.AssetTemplateID);
                _templateEngineInfoList = AssetTemplateEngineInfoList.GetInfoList(criteria.AssetTemplateID);
                _templateFuelInfoList = AssetTemplateFuelInfoList.GetInfoList(criteria.AssetTemplateID);
                _templateTireInfoList = AssetTemplateTireInfoList.GetInfoList(criteria.AssetTemplateID);
                _templateTransmissionInfoList = AssetTemplateTransmissionInfoList.GetInfoList(criteria.AssetTemplateID);
                _templateCustomSpecInfoList = AssetTemplateCustomSpecInfoList.GetInfoList(criteria.AssetTemplateID);
                _templateLifeCycleInfo = AssetLifeCycleCalculatedValuesInfo.GetInfo(criteria.AssetTemplateID);
                _templateAcquireInfo = AssetTemplateAcquireInfo.GetInfo(criteria.AssetTemplateID);
                _templateReplaceInfo = AssetTemplateReplaceInfo.GetInfo(criteria.AssetTemplateID);
                _templateBillInfo = AssetTemplateBillInfo.GetInfo(criteria.AssetTemplateID);
                _templateMeterInfoList = AssetTemplateMeterInfoList.GetInfoList(criteria.AssetTemplateID);
                // The PM list must be loaded before the loop below, because the loop reads its
                // Count and each AssetPmID.
                _templatePmInfoList = AssetTemplatePmInfoList.GetInfoList(criteria.AssetTemplateID);
                // The usage list is kept as a registered CSLA property, not in a plain field. It
                // is read back through GetProperty.
                LoadProperty(AssetTemplateUsageInfoListProperty, FASTER.BusinessInfo.Asset.AssetTemplateUsageInfoList.GetAssetTemplateUsageInfoList(criteria.AssetTemplateID));
                // Builds one cycle list per PM, in the same order as TemplatePmInfoList.
                // PMCycleList[i] therefore belongs to TemplatePmInfoList[i]. With three PMs, there
                // are three cycle fetches and PMCycleList.Count is 3. With no PMs, the list stays
                // empty.
                for (int i = 0; i < _templatePmInfoList.Count; i++)
                {
                    // This field is overwritten on every pass. After the loop it holds only the
                    // last PM's cycles, or null when there are no PMs. Use PMCycleList to get all
                    // of them.
                    _templatePmCyclesInfoList = AssetTemplatePmCyclesInfoList.GetInfoList(criteria.AssetTemplateID, _templatePmInfoList[i].AssetPmID); //Fetch the Cycle Info For Each PM
                    _pmCycleList.Add(_templatePmCyclesInfoList);
                }
                // The SA list must be loaded before the loop below, because the loop count comes
                // from it.
                _templateSaInfoList = AssetTemplateSaInfoList.GetInfoList(criteria.AssetTemplateID);
                for (int i = 0; i < _templateSaInfoList.Count; i++)
                {
                    _templateSaCyclesInfoList = AssetTemplateSaCyclesInfoList.GetInfoList(criteria.AssetTemplateID, _templateSaInfoList[i].AssetSaID); //Fetch the Cycle Info For Each SA
                    _saCycleList.Add(_templateSaCyclesInfoList);
                }
                // The warranty list must be loaded before the loop below, because the loop reads
                // its Count and each AssetWarrantyID.
                _templateWarrantyInfoList = AssetTemplateWarrantyInfoList.GetInfoList(criteria.AssetTemplateID);
                // Builds one cycle list per warranty. WarrantyCycleList[i] lines up with
                // TemplateWarrantyInfoList[i], and the list is empty when there are no warranties.
                for (int i = 0; i < _templateWarrantyInfoList.Count; i++)
                {
                    // This field keeps only the last warranty's cycles after the loop, or null
                    // when there are none.
                    _templateWarrantyCyclesInfoList = AssetTemplateWarrantyCyclesInfoList.GetInfoList(criteria.AssetTemplateID, _templateWarrantyInfoList[i].AssetWarrantyID); //Fetch the Cycle Info For Each Warranty
                    _warrantyCycleList.Add(_templateWarrantyCyclesInfoList);
                }
                _templateNoteInfoList = AssetTemplateNoteInfoList.GetInfoList(criteria.AssetTemplateID);
                // The contact list must be loaded before the role loop, because roles are fetched
                // by each contact's ContactID, not by the template ID.
                _templateContactInfoList = AssetTemplateContactInfoList.GetInfoList(criteria.AssetTemplateID);
                // Builds one role list per contact. ContactRoleList[i] lines up with
                // TemplateContactInfoList[i].
                for (int i = 0; i < _templateContactInfoList.Count; i++)
                {
                    // This field ends up holding only the last contact's roles, or null when there
                    // are no contacts.
                    _templateContactRoleInfoList = AssetTemplateContactRoleInfoList.GetInfoList(_templateContactInfoList[i].ContactID); //Fetch the Role Info For Each Contact
                    _contactRoleList.Add(_templateContactRoleInfoList);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion  // Data Access

    }

}
