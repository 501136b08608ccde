/*
 * Loads one charge element as a read-only CSLA business object, either on its own through GetInfo
 * or row by row from a reader that ChargeElementInfoList supplies. GetInfo packs the charge
 * percent ID and the charge element ID into a Criteria object and hands it to the CSLA data
 * portal. The data portal calls DataPortal_Fetch(Criteria), which runs the
 * Accounting.ChargeElementGet stored procedure and copies the first row into the registered
 * properties through Fetch. Fetch is the only place values are loaded, and the public properties
 * only read them back, converting the two dates to local time, so the object has no setters or
 * save path.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using Csla;
using Csla.Core;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Derives from CSLA's ReadOnlyBase, so the instance exposes data without edit tracking. It is
    /// Serializable because the data portal may move it between processes when it returns it.
    /// </summary>
    [Serializable]
    public class ChargeElementInfo : ReadOnlyBase<ChargeElementInfo>
    {
        #region Attributes

        /// <summary>
        /// Each field below registers a CSLA managed property under a name and a display name.
        /// CSLA's per-property authorization and metadata key on the registered name, so it stays
        /// equal to the public property's name.
        /// </summary>
        private static readonly PropertyInfo<int> ChargeElementIDProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<int>("ChargeElementID", "Charge Element ID"));

        public int ChargeElementID
        {
            // ReadProperty returns the loaded value directly and skips CSLA's per-property read
            // authorization. Every getter from here through EqualsJoinOn works this way.
            get { return ReadProperty(ChargeElementIDProperty); }
        }

        private static readonly PropertyInfo<int> ActiveElementIDProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<int>("ActiveElementID", "Active Element ID"));

        public int ActiveElementID
        {
            get { return ReadProperty(ActiveElementIDProperty); }
        }

        private static readonly PropertyInfo<int> ChargePercentIDProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<int>("ChargePercentID", "Charge Percent ID"));

        public int ChargePercentID
        {
            get { return ReadProperty(ChargePercentIDProperty); }
        }

        /// <summary>
        /// StaticRB and the other optional fields that follow use nullable types to match the
        /// GetNullable* reader calls that Fetch makes for them. A null therefore stays distinct
        /// from false or zero.
        /// </summary>
        private static readonly PropertyInfo<bool?> StaticRBProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<bool?>("StaticRB", "Static RB"));

        public bool? StaticRB
        {
            get { return ReadProperty(StaticRBProperty); }
        }

        private static readonly PropertyInfo<string> StaticTextProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<string>("StaticText", "Static Text"));

        public string StaticText
        {
            get { return ReadProperty(StaticTextProperty); }
        }

        private static readonly PropertyInfo<bool?> AccountRBProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<bool?>("AccountRB", "Account RB"));

        public bool? AccountRB
        {
            get { return ReadProperty(AccountRBProperty); }
        }

        private static readonly PropertyInfo<int?> AccountIDProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<int?>("AccountID", "Account ID"));

        public int? AccountID
        {
            get { return ReadProperty(AccountIDProperty); }
        }

        private static readonly PropertyInfo<bool?> ColumnRBProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<bool?>("ColumnRB", "Column RB"));

        public bool? ColumnRB
        {
            get { return ReadProperty(ColumnRBProperty); }
        }

        private static readonly PropertyInfo<int?> ColumnTableIDProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<int?>("ColumnTableID", "Column Table ID"));

        public int? ColumnTableID
        {
            get { return ReadProperty(ColumnTableIDProperty); }
        }

        private static readonly PropertyInfo<string> ColumnProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<string>("Column", "Column"));

        public string Column
        {
            get { return ReadProperty(ColumnProperty); }
        }

        private static readonly PropertyInfo<int?> StartingPositionProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<int?>("StartingPosition", "Starting Position"));

        public int? StartingPosition
        {
            get { return ReadProperty(StartingPositionProperty); }
        }

        private static readonly PropertyInfo<int?> LengthProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<int?>("Length", "Length"));

        public int? Length
        {
            get { return ReadProperty(LengthProperty); }
        }

        private static readonly PropertyInfo<string> EqualsWhereProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<string>("EqualsWhere", "Equals Where"));

        public string EqualsWhere
        {
            get { return ReadProperty(EqualsWhereProperty); }
        }

        private static readonly PropertyInfo<bool?> EqualsStaticRBProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<bool?>("EqualsStaticRB", "Equals Static RB"));

        public bool? EqualsStaticRB
        {
            get { return ReadProperty(EqualsStaticRBProperty); }
        }

        private static readonly PropertyInfo<string> EqualsStaticTextProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<string>("EqualsStaticText", "Equals Static Text"));

        public string EqualsStaticText
        {
            get { return ReadProperty(EqualsStaticTextProperty); }
        }

        private static readonly PropertyInfo<bool?> EqualsColumnRBProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<bool?>("EqualsColumnRB", "Equals Column RB"));

        public bool? EqualsColumnRB
        {
            get { return ReadProperty(EqualsColumnRBProperty); }
        }

        private static readonly PropertyInfo<int?> EqualsTableIDProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<int?>("EqualsTableID", "Equals Table ID"));

        public int? EqualsTableID
        {
            get { return ReadProperty(EqualsTableIDProperty); }
        }

        private static readonly PropertyInfo<string> EqualsJoinOnProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<string>("EqualsJoinOn", "Equals Join On"));

        public string EqualsJoinOn
        {
            get { return ReadProperty(EqualsJoinOnProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        public bool IsObsolete
        {
            // From IsObsolete onward the getters use GetProperty, which applies CSLA's
            // per-property read authorization before returning the value, unlike the ReadProperty
            // getters above.
            get { return GetProperty(IsObsoleteProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        public DateTime CreatedDate
        {
            // The date passes through Function.ToLocalTime on every read, and the value kept by
            // LoadProperty is not changed. ModifiedDate below works the same way.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<string> ElementTypeDescProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<string>("ElementTypeDesc", "Element Type Description"));

        public string ElementTypeDesc
        {
            get { return GetProperty(ElementTypeDescProperty); }
        }

        private static readonly PropertyInfo<int> PositionProperty = RegisterProperty(
            typeof(ChargeElementInfo), new PropertyInfo<int>("Position", "Position"));

        public int Position
        {
            get { return GetProperty(PositionProperty); }
        }

        /// <summary>
        /// Registered from a lambda, so CSLA takes the property name from the expression rather
        /// than from a string literal. It is the only property in this class registered that way,
        /// and it is given no display name.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(
            c => c.Organization);
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Private and parameterless so callers must go through GetInfo. The data portal still
        /// creates the instance through this constructor before calling DataPortal_Fetch.
        /// </summary>
        private ChargeElementInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// ChargeElementInfoList calls this for each row it reads. The reader must already be
        /// positioned on a row, because Fetch reads columns without calling Read.
        /// </summary>
        internal ChargeElementInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Supplies ChargeElementID to CSLA as the object's identity value, so instances loaded for
        /// the same ID match wherever CSLA compares by that value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ChargeElementIDProperty);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Bundles both lookup keys into one serializable argument, because the data portal passes
        /// a single criteria object. The argument's type is what routes the call to
        /// DataPortal_Fetch(Criteria).
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _chargePercentID;
            public int ChargePercentID
            {
                get { return _chargePercentID; }
            }

            private readonly int _chargeElementID;
            public int ChargeElementID
            {
                get { return _chargeElementID; }
            }

            /// <summary>
            /// Both values are stored as given with no range check, so a zero or negative ID
            /// reaches the stored procedure unchanged.
            /// </summary>
            public Criteria(int chargePercentID, int chargeElementID)
            {
                _chargePercentID = chargePercentID;
                _chargeElementID = chargeElementID;
            }
        }

        /// <summary>
        /// Returns true for every caller, so the SecurityException branch in GetInfo is not reached
        /// while this stays as it is.
        /// </summary>
        public static bool CanGetObject()
        {
            // All users are allowed to retrieve a ChargeElement.
            return true;
        }

        public static ChargeElementInfo GetInfo(int chargePercentID, int chargeElementID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "ChargeElementInfo"));

            // DataPortal.Fetch picks DataPortal_Fetch(Criteria) by the argument's type. For
            // example, GetInfo(5, 12) sends @p_ChargePercentID = 5 and @p_ChargeElementID = 12 to
            // the stored procedure.
            ChargeElementInfo returnValue = DataPortal.Fetch<ChargeElementInfo>(new Criteria(chargePercentID, chargeElementID));

            return returnValue;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            // The connection manager, the command and the reader each sit in a using block. They
            // are disposed in reverse order even when Fetch or the no-row exception throws.
            using (ZennotiaConnectionManager accessObject = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = accessObject.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeElementGet"))
                {
                    command.Parameters.Add(accessObject.CreateParameter("@p_ChargePercentID", criteria.ChargePercentID));
                    command.Parameters.Add(accessObject.CreateParameter("@p_ChargeElementID", criteria.ChargeElementID));

                    using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is used and any extra rows are ignored. If the
                        // procedure returns no row, the fetch fails with a DataPortalException
                        // rather than returning an empty object.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.ChargeElementInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one reader row into the managed properties with LoadProperty, which sets values
        /// without authorization checks or change notifications. Each column name used here must
        /// match a column that the stored procedure returns.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(ChargeElementIDProperty, dr.GetInt32("ChargeElementID"));
            LoadProperty(ActiveElementIDProperty, dr.GetInt32("ActiveElementID"));
            LoadProperty(ChargePercentIDProperty, dr.GetInt32("ChargePercentID"));
            // The columns from StaticRB through EqualsJoinOn are read with the nullable getters,
            // so they may be NULL in the result. The other columns are read with the non-nullable
            // getters.
            LoadProperty(StaticRBProperty, dr.GetNullableBoolean("StaticRB"));
            LoadProperty(StaticTextProperty, dr.GetNullableString("StaticText"));
            LoadProperty(AccountRBProperty, dr.GetNullableBoolean("AccountRB"));
            LoadProperty(AccountIDProperty, dr.GetNullableInt32("AccountID"));
            LoadProperty(ColumnRBProperty, dr.GetNullableBoolean("ColumnRB"));
            LoadProperty(ColumnTableIDProperty, dr.GetNullableInt32("ColumnTableID"));
            LoadProperty(ColumnProperty, dr.GetNullableString("Column"));
            LoadProperty(StartingPositionProperty, dr.GetNullableInt32("StartingPosition"));
            LoadProperty(LengthProperty, dr.GetNullableInt32("Length"));
            LoadProperty(EqualsWhereProperty, dr.GetNullableString("EqualsWhere"));
            LoadProperty(EqualsStaticRBProperty, dr.GetNullableBoolean("EqualsStaticRB"));
            LoadProperty(EqualsStaticTextProperty, dr.GetNullableString("EqualsStaticText"));
            LoadProperty(EqualsColumnRBProperty, dr.GetNullableBoolean("EqualsColumnRB"));
            LoadProperty(EqualsTableIDProperty, dr.GetNullableInt32("EqualsTableID"));
            LoadProperty(EqualsJoinOnProperty, dr.GetNullableString("EqualsJoinOn"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ElementTypeDescProperty, dr.GetString("ElementTypeDesc"));
            LoadProperty(PositionProperty, dr.GetInt32("Position"));
            LoadProperty(OrganizationProperty, dr.GetString("Organization"));
        }

        #endregion
    }
}
