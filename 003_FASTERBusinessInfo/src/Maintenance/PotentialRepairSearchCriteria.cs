/*
 * Mutable holder for the potential repair search inputs, passed unchanged to
 * PotentialRepairSearchInfoList.GetInfoList. The list fetch treats an empty or null AssetNumber or
 * AssetOrganization and a DocumentID of 0 as absent and sends no parameter for them.
 * ExactMatchFlag chooses between the exact and contains procedures.
 */
using System;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class PotentialRepairSearchCriteria
    {
        private Boolean _exactMatchFlag;
        private int _documentID;
        /// <summary>
        /// The String.Empty defaults are overwritten by the constructor, so null can still be
        /// stored.
        /// </summary>
        private String _assetNumber = String.Empty;
        private string _assetOrganization = String.Empty;
        public PotentialRepairSearchCriteria(Boolean exactMatchFlag, String assetNumber, int documentID, string assetOrganization)
        {
            _exactMatchFlag = exactMatchFlag;
            _documentID = documentID;
            _assetNumber = assetNumber;
            _assetOrganization = assetOrganization;
        }

        public Boolean ExactMatchFlag
        {
            get { return _exactMatchFlag; }
            set { _exactMatchFlag = value; }
        }

        public int DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        public String AssetNumber
        {
            get { return _assetNumber; }
            set { _assetNumber = value; }
        }
        public string AssetOrganization
        {
            get { return _assetOrganization; }
            set { _assetOrganization = value; }
        }

    }
}
