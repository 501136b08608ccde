/*
 * Holds one asset template as a read-only CSLA object, filled from the faster.AssetTemplateGet
 * stored procedure or from a reader row that another class already holds. GetInfo sends the asset
 * ID through the CSLA data portal, which creates the object with the private constructor and calls
 * DataPortal_Fetch. The internal constructor skips the portal and fills the object from the
 * reader's current row. Both paths end in Fetch, which loads every field and builds the two
 * bracketed display strings from values loaded just before them. Getters return the loaded values
 * as they are, except the two dates, which pass through Function.ToLocalTime on each read.
 */
using System;
using System.Data;
using Csla;

using FASTER.Application.Common;

using System.Security;
using System.Linq.Expressions;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Serializable so the CSLA data portal can carry the fetched object back to the caller across
    /// a process or network boundary.
    /// </summary>
    [Serializable]
    public class AssetTemplateInfo : ReadOnlyBase<AssetTemplateInfo>
    {
        #region Properties
        /// <summary>
        /// In this registration form the first string names the property the field backs and the
        /// second is its friendly display name.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets AssetID value.
        /// </summary>
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
        }

        /// <summary>
        /// The field holds the date as the reader returned it, and the getter converts it with
        /// Function.ToLocalTime on every call. Code that uses ReadProperty on this field therefore
        /// gets the unconverted value.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(AssetTemplateInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// Gets CreatedDate value.
        /// </summary>
        public DateTime CreatedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(AssetTemplateInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Gets CreatedUserID value.
        /// </summary>
        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }

        /// <summary>
        /// Stored and converted in the same way as CreatedDate: raw in the field, local time only
        /// through the getter.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(AssetTemplateInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Gets ModifiedDate value.
        /// </summary>
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(AssetTemplateInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Gets ModifiedUserID value.
        /// </summary>
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(typeof(AssetTemplateInfo), new PropertyInfo<string>("Class", "Class"));
        /// <summary>
        /// Gets Class value.
        /// </summary>
        public string Class
        {
            get { return GetProperty(ClassProperty); }
        }

        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(typeof(AssetTemplateInfo), new PropertyInfo<string>("ClassDesc", "Class Description"));
        /// <summary>
        /// Gets ClassDesc value.
        /// </summary>
        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
        }

        /// <summary>
        /// Not read from the database: Fetch builds this value from ClassDesc and Class after both
        /// have been loaded.
        /// </summary>
        private static readonly PropertyInfo<string> ClassDescExProperty = RegisterProperty<string>(typeof(AssetTemplateInfo), new PropertyInfo<string>("ClassDescEx", "Class Description Extended"));
        /// <summary>
        /// Gets extended class description
        /// </summary>
        public string ClassDescEx
        {
            get { return GetProperty(ClassDescExProperty); }
        }


        /// <summary>
        /// Registered through a lambda, so CSLA takes the property name from the expression rather
        /// than from a string. The vehicle equivalency fields and AssetOrganization use this form.
        /// </summary>
        private static readonly PropertyInfo<string> VehicleEquivalencyClassCodeProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClassCode);
        /// <summary>
        /// Gets the vehicle equivalency class code value.
        /// </summary>
        /// <value>The vehicle equivalency class code value.</value>
        public string VehicleEquivalencyClassCode
        {
            get { return GetProperty(VehicleEquivalencyClassCodeProperty); }
        }

        private static readonly PropertyInfo<string> VehicleEquivalencyClassDescProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClassDesc);
        /// <summary>
        /// Gets the vehicle equivalency class description value.
        /// </summary>
        /// <value>The vehicle equivalency class description value.</value>
        public string VehicleEquivalencyClassDesc
        {
            get { return GetProperty(VehicleEquivalencyClassDescProperty); }
        }

        /// <summary>
        /// Built in Fetch from the code and description fields, and empty when both of them are
        /// blank.
        /// </summary>
        private static readonly PropertyInfo<string> VehicleEquivalencyClassProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClass);
        /// <summary>
        /// Gets extended vehicle equivalency class description
        /// </summary>
        public string VehicleEquivalencyClass
        {
            get { return GetProperty(VehicleEquivalencyClassProperty); }
        }

        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(typeof(AssetTemplateInfo), new PropertyInfo<int>("MakeID", "Make ID"));
        /// <summary>
        /// Gets MakeID value.
        /// </summary>
        public int MakeID
        {
            get
            {
                return GetProperty(MakeIDProperty);
            }
        }

        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(typeof(AssetTemplateInfo), new PropertyInfo<string>("Make", "Make"));
        /// <summary>
        /// Gets MakeName value.
        /// </summary>
        public string Make
        {
            get { return GetProperty(MakeProperty); }
        }

        private static readonly PropertyInfo<int> ModelIDProperty = RegisterProperty<int>(typeof(AssetTemplateInfo), new PropertyInfo<int>("ModelID", "Model ID"));
        /// <summary>
        /// Gets ModelID value.
        /// </summary>
        public int ModelID
        {
            get
            {
                return GetProperty(ModelIDProperty);
            }
        }

        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(AssetTemplateInfo), new PropertyInfo<string>("Model", "Model"));
        /// <summary>
        /// Gets ModelName value.
        /// </summary>
        public string Model
        {
            get { return GetProperty(ModelProperty); }
        }

        /// <summary>
        /// Stored as a 16-bit value, matching the GetInt16 read in Fetch.
        /// </summary>
        private static readonly PropertyInfo<short> YearProperty = RegisterProperty<short>(typeof(AssetTemplateInfo), new PropertyInfo<short>("Year", "Year"));
        /// <summary>
        /// Gets Year value.
        /// </summary>
        public short Year
        {
            get { return GetProperty(YearProperty); }
        }

        private static readonly PropertyInfo<bool> IsTemplateProperty = RegisterProperty<bool>(typeof(AssetTemplateInfo), new PropertyInfo<bool>("IsTemplate", "Is Template"));
        /// <summary>
        /// Gets IsTemplate value.
        /// </summary>
        public bool IsTemplate
        {
            get { return GetProperty(IsTemplateProperty); }
        }

        private static readonly PropertyInfo<string> TemplateNameProperty = RegisterProperty<string>(typeof(AssetTemplateInfo), new PropertyInfo<string>("TemplateName", "Template Name"));
        /// <summary>
        /// Gets TemplateName value.
        /// </summary>
        public string TemplateName
        {
            get { return GetProperty(TemplateNameProperty); }
        }

        private static readonly PropertyInfo<string> CreatedByFirstNameProperty = RegisterProperty<string>(typeof(AssetTemplateInfo), new PropertyInfo<string>("CreatedByFirstName", "Created By First Name"));
        /// <summary>
        /// Gets CreatedByFirstName value.
        /// </summary>
        public string CreatedByFirstName
        {
            get
            {
                return GetProperty(CreatedByFirstNameProperty);
            }
        }

        private static readonly PropertyInfo<string> CreatedByLastNameProperty = RegisterProperty<string>(typeof(AssetTemplateInfo), new PropertyInfo<string>("CreatedByLastName", "Created By Last Name"));
        /// <summary>
        /// Gets CreatedByLastName value.
        /// </summary>
        public string CreatedByLastName
        {
            get
            {
                return GetProperty(CreatedByLastNameProperty);
            }
        }

        private static readonly PropertyInfo<string> ModifiedByFirstNameProperty = RegisterProperty<string>(typeof(AssetTemplateInfo), new PropertyInfo<string>("ModifiedByFirstName", "Modified By First Name"));
        /// <summary>
        /// Gets ModifiedByFirstName value.
        /// </summary>
        public string ModifiedByFirstName
        {
            get
            {
                return GetProperty(ModifiedByFirstNameProperty);
            }
        }

        private static readonly PropertyInfo<string> ModifiedByLastNameProperty = RegisterProperty<string>(typeof(AssetTemplateInfo), new PropertyInfo<string>("ModifiedByLastName", "Modified By Last Name"));
        /// <summary>
        /// Gets ModifiedByLastName value.
        /// </summary>
        public string ModifiedByLastName
        {
            get
            {
                return GetProperty(ModifiedByLastNameProperty);
            }
        }

        /// <summary>
        /// Loaded from its own column, not built from ModifiedByFirstName and ModifiedByLastName.
        /// </summary>
        private static readonly PropertyInfo<string> ModifiedByFullNameProperty = RegisterProperty<string>(typeof(AssetTemplateInfo), new PropertyInfo<string>("ModifiedByFullName", "Modified By Full Name"));
        /// <summary>
        /// Gets ModifiedByFullName value.
        /// </summary>
        public string ModifiedByFullName
        {
            get
            {
                return GetProperty(ModifiedByFullNameProperty);
            }
        }

        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Private and parameterless so that the CSLA data portal, through reflection, creates the
        /// instance that GetInfo fetches.
        /// </summary>
        private AssetTemplateInfo() { }        
        /// <summary>
        /// Used by the template list fetches, which hold a reader already positioned on a row. It
        /// reads only that current row and does not advance the reader.
        /// </summary>
        internal AssetTemplateInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region GetIdValue

        /// <summary>
        /// Gives CSLA the AssetID as this object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIDProperty);
        }
        #endregion

        #region CanGetObject
        /// <summary>
        /// Returns true unconditionally, so with this body the SecurityException branch in GetInfo
        /// is not reached.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Passes the int asset ID as criteria, and CSLA matches it to DataPortal_Fetch(int) by
        /// parameter type. A missing asset surfaces through the DataPortalException thrown in that
        /// method.
        /// </summary>
        public static AssetTemplateInfo GetInfo(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateInfo"));

            return DataPortal.Fetch<AssetTemplateInfo>(assetID);
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetTemplateGet"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is consumed, and any further rows are ignored. No row
                        // at all is reported as a DataPortalException carrying this object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetTemplateInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies one reader row into the fields with LoadProperty, which sets values without the
        /// authorization checks or change notification that a setter would run.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            // TemplateName and the two vehicle equivalency columns are read with
            // GetNullableString; the other string columns use GetString.
            LoadProperty(TemplateNameProperty, dr.GetNullableString("TemplateName"));
            LoadProperty(YearProperty, dr.GetInt16("Year"));
            LoadProperty(MakeIDProperty, dr.GetInt32("MakeID"));
            LoadProperty(MakeProperty, dr.GetString("Make"));
            LoadProperty(ModelIDProperty, dr.GetInt32("ModelID"));
            LoadProperty(ModelProperty, dr.GetString("Model"));
            LoadProperty(ClassProperty, dr.GetString("Class"));
            LoadProperty(ClassDescProperty, dr.GetString("ClassDesc"));
            // Must come after the Class and ClassDesc loads, because it reads those fields back.
            // For ClassDesc "Light Truck" and Class "LT" the result is "Light Truck [LT]".
            LoadProperty(ClassDescExProperty, string.Format("{0} [{1}]", ReadProperty(ClassDescProperty), ReadProperty(ClassProperty)));
            LoadProperty(VehicleEquivalencyClassCodeProperty, dr.GetNullableString("VehicleEquivalencyClassCode"));
            LoadProperty(VehicleEquivalencyClassDescProperty, dr.GetNullableString("VehicleEquivalencyClassDesc"));
            // When both code and description are null, empty or whitespace, the result is an empty
            // string rather than " []".
            if (string.IsNullOrWhiteSpace(ReadProperty(VehicleEquivalencyClassCodeProperty))
                && string.IsNullOrWhiteSpace(ReadProperty(VehicleEquivalencyClassDescProperty)))
            {
                LoadProperty(VehicleEquivalencyClassProperty, string.Empty);
            }
            else
            {
                // At least one of the two is non-blank here. Description "Passenger" with code
                // "P1" gives "Passenger [P1]". Because string.Format writes null as empty, a null
                // description with code "V2" gives " [V2]".
                LoadProperty(VehicleEquivalencyClassProperty, string.Format("{0} [{1}]", ReadProperty(VehicleEquivalencyClassDescProperty), ReadProperty(VehicleEquivalencyClassCodeProperty)));
            }
            LoadProperty(IsTemplateProperty, dr.GetBoolean("IsTemplate"));
            // Both dates are loaded exactly as the reader returns them; conversion to local time
            // happens only in the getters.
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedByFirstNameProperty, dr.GetString("CreatedByFirstName"));
            LoadProperty(CreatedByLastNameProperty, dr.GetString("CreatedByLastName"));
            LoadProperty(ModifiedByFirstNameProperty, dr.GetString("ModifiedByFirstName"));
            LoadProperty(ModifiedByLastNameProperty, dr.GetString("ModifiedByLastName"));
            LoadProperty(ModifiedByFullNameProperty, dr.GetString("ModifiedByFullName"));
            LoadProperty(AssetOrganizationProperty, dr.GetString("AssetOrganization"));
        }

        #endregion
    }
}
