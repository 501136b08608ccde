/*
 * Read-only row of a potential repair search, built only from an open NullableDataReader by the
 * internal constructor, which PotentialRepairSearchInfoList calls once per result row. Fetch
 * copies the ids, asset number, date and billable flag. It also composes two display strings: the
 * organization as description plus code in brackets, and a slash-joined repair description with a
 * Billable or Non-Billable marker. RepairID serves as the object's identifier.
 */
using FASTER.Application.Common;
using Csla;
using System;
using System.Data;

namespace FASTER.BusinessInfo.Maintenance
{ /// <summary>
    /// This class that will be used as child object not to be created to be used as main object
    /// </summary>
    [Serializable]
    public class PotentialRepairSearchInfo : ReadOnlyBase<PotentialRepairSearchInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        /// <summary>
        /// RepairID
        /// </summary>
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }

        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        /// <summary>
        /// DocumentID
        /// </summary>
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        /// <summary>
        /// AssetNumber
        /// </summary>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
        /// <summary>
        /// OrganizationEx
        /// </summary>
        public string OrganizationEx
        {
            get { return GetProperty(OrganizationExProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// CreatedDate
        /// </summary>
        public DateTime CreatedDate
        {
            // The date is stored as read from the row and passed through Function.ToLocalTime on
            // every get, so callers only see the converted value.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(c => c.IsBillable);
        /// <summary>
        /// IsBillable
        /// </summary>
        public bool IsBillable
        {
            get { return GetProperty(IsBillableProperty); }
        }

        private static readonly PropertyInfo<string> RepairDescProperty = RegisterProperty<string>(c => c.RepairDesc);
        /// <summary>
        /// Repair Desc
        /// </summary>
        public string RepairDesc
        {
            get { return GetProperty(RepairDescProperty); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        private PotentialRepairSearchInfo()
        { }

        /// <summary>
        /// The reader must already be positioned on a row; Fetch reads that row only and does not
        /// advance the reader.
        /// </summary>
        internal PotentialRepairSearchInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion
        ///<summary>
        /// Returns a value to use as the unique identifier
        /// </summary>
        /// <returns>An object containing the identifier value</returns>
        protected override object GetIdValue()
        {
            // The base class uses the RepairID as this object's identifier value.
            return ReadProperty(RepairIDProperty);
        }

        #region Data Access

        /// <summary>
        /// Load Potential repair search information
        /// </summary>
        /// <param name="dr">Data reader</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(RepairIDProperty, dr.GetInt32("RepairID"));
            LoadProperty(DocumentIDProperty, dr.GetInt32("DocumentID"));
            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
            // Example: OrganizationDesc "North Yard" and AssetOrganization "NY" give "North Yard
            // [NY]".
            LoadProperty(OrganizationExProperty, string.Format("{0} [{1}]", dr.GetString("OrganizationDesc"), dr.GetString("AssetOrganization")));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(IsBillableProperty, dr.GetBoolean("IsBillable"));

            // IsBillable is loaded on the line above so this read sees the current row's flag; the
            // two branches differ only in the Billable or Non-Billable segment. Example: Reason
            // "R", GroupDesc "G", ComponentDesc "C", ActionDesc "A", Schedule "S" on a billable
            // row give "R/G/C/A/Billable/S".
            if (ReadProperty(IsBillableProperty) == true)
            {
                LoadProperty(RepairDescProperty, string.Format("{0}/{1}/{2}/{3}/Billable/{4}", dr.GetString("Reason"), dr.GetString("GroupDesc"), dr.GetString("ComponentDesc"), dr.GetString("ActionDesc"), dr.GetString("Schedule")));
            }
            else
            {
                LoadProperty(RepairDescProperty, string.Format("{0}/{1}/{2}/{3}/Non-Billable/{4}", dr.GetString("Reason"), dr.GetString("GroupDesc"), dr.GetString("ComponentDesc"), dr.GetString("ActionDesc"), dr.GetString("Schedule")));
            }
        }

        #endregion
    }
}
