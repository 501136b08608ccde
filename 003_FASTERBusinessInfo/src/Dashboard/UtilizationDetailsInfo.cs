/*
 * Holds one read-only utilization detail row for an asset: its ID, its number, an integer
 * utilization value and its organization. The internal constructor reads the current row of a
 * NullableDataReader through Fetch. The private parameterless constructor leaves all four
 * properties at their defaults.
 */
namespace FASTER.BusinessInfo.Dashboard
{
    using System;
    using System.Text;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Security.Principal;
    using Csla;
    using Csla.Serialization;
    using FASTER.Application.Common;

    /// <summary>
    /// Unlike UtilizationInfo, no text column here goes through the special-character helper, and
    /// Utilization is an int rather than a decimal.
    /// </summary>
    [Serializable()]
    public class UtilizationDetailsInfo : ReadOnlyBase<UtilizationDetailsInfo>
    {

        #region Business Properties (Readonly)

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }
        /// <summary>
        /// Read with GetInt32, while the summary UtilizationInfo reads its Utilization column with
        /// GetDecimal.
        /// </summary>
        private static readonly PropertyInfo<int> UtilizationProperty = RegisterProperty<int>(c => c.Utilization);
        public int Utilization
        {
            get { return GetProperty(UtilizationProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }

        #endregion

        #region Constructors

        private UtilizationDetailsInfo()
        { }

        /// <summary>
        /// Reads only the current row, so the caller must have advanced the reader with Read first.
        /// </summary>
        internal UtilizationDetailsInfo(NullableDataReader rdr)
        {
            this.Fetch(rdr);
        }
        #endregion

        #region Data Access
        /// <summary>
        /// All four values are loaded exactly as read, and each named column must be present in the
        /// result set.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(UtilizationProperty, rdr.GetInt32("Utilization"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
        }
        #endregion
    }
}
