/*
 * Loads read-only CSLA objects and lists for asset contacts, the roles of one contact, and asset
 * custom specifications, each from a stored procedure. The public static factories call
 * CanGetObject and then Csla.DataPortal.Fetch. The data portal runs the private DataPortal_Fetch
 * overload whose parameter type matches the criteria passed, or the parameterless one when none is
 * given. Single-object fetches read one row into registered properties through Fetch. List fetches
 * build one item per row through the item's internal reader constructor and then lock the list
 * read-only. Every fetch opens its own connection context from ZennotiaConnectionManager and
 * disposes it when finished.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Text;
using System.Security.Permissions;
using System.Security;


using FASTER.Application.Common;
using Csla;
using Csla.Validation;

namespace FASTER.BusinessInfo.Asset
{
    #region AssetTemplateContactInfo---------------------------------------------

    ///<summary>
    /// UDT AssetTemplateContact ReadOnly Information Object.
    /// </summary>    
    [Serializable()]
    public class AssetTemplateContactInfo : ReadOnlyBase<AssetTemplateContactInfo>
    {
        #region Business Properties and Methods
        #region Properties
        /// <summary>
        /// Asset Template Contact id property.
        /// </summary>
        /// <value>The Contact ID.</value>
        public int ContactID
        {
            get
            {
                // GetProperty runs CSLA's read authorization for the property before returning the
                // value. Code inside the class uses ReadProperty where no check is wanted, as
                // GetIdValue and the FullName composition do.
                return GetProperty(ContactIDProperty);
            }
        }

        /// <summary>
        /// Asset Template Person id property.
        /// </summary>
        /// <value>The Person ID.</value>
        public int PersonID
        {
            get
            {
                return GetProperty(PersonIDProperty);
            }
        }

        /// <summary>
        /// Asset Template AssetID id property.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
        }

        /// <summary>
        /// Asset Template Contact First Name property.
        /// </summary>
        /// <value>The First Name.</value>
        public string FirstName
        {
            get
            {
                return GetProperty(FirstNameProperty);
            }
        }

        /// <summary>
        /// Asset Template Contact Last Name property.
        /// </summary>
        /// <value>The Last Name.</value>
        public string LastName
        {
            get
            {
                return GetProperty(LastNameProperty);
            }
        }

        /// <summary>
        /// Asset Template Contact Primary Phone property.
        /// </summary>
        /// <value>The Primary Phone.</value>
        public string PrimaryPhone
        {
            get
            {
                return GetProperty(PrimaryPhoneProperty);
            }
        }

        /// <summary>
        /// Asset Template Contact Alternate Phone property.
        /// </summary>
        /// <value>The Alternate Phone.</value>
        public string AlternatePhone
        {
            get
            {
                return GetProperty(AlternatePhoneProperty);
            }
        }

        /// <summary>
        /// Asset Template Contact Fax property.
        /// </summary>
        /// <value>The Fax.</value>
        public string Fax
        {
            get
            {
                return GetProperty(FaxProperty);
            }

        }

        /// <summary>
        /// Asset Template Contact Email property.
        /// </summary>
        /// <value>The Email.</value>
        public string Email
        {
            get
            {
                return GetProperty(EmailProperty);
            }
        }

        /// <summary>
        /// Asset Template Contact CanEmailPM property.
        /// </summary>
        /// <value>The CanEmailPM.</value>
        public bool CanEmailPM
        {
            get
            {
                return GetProperty(CanEmailPMProperty);
            }

        }

        /// <summary>
        /// Asset Template Contact ContactStartDate property in __local__ time.
        /// </summary>
        /// <value>The ContactStartDate.</value>
        public DateTime? ContactStartDate
        {
            get
            {
                // The field keeps the value exactly as Fetch loaded it, and Function.ToLocalTime
                // is applied on every get. Callers therefore see local time while the stored value
                // itself is never changed after loading.
                return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ContactStartDateProperty));
            }

        }

        /// <summary>
        /// Asset Template Contact ContactEndDate property in __local__ time.
        /// </summary>
        /// <value>The ContactEndDate.</value>
        public DateTime? ContactEndDate
        {
            get
            {
                // Converted on each get in the same way as ContactStartDate. The stored value
                // stays as loaded from the ContactEndDate column.
                return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ContactEndDateProperty));
            }

        }

        /// <summary>
        /// Asset Template FullName property.
        /// </summary>
        /// <value>The FullName.</value>
        public string FullName
        {
            get
            {
                // No column supplies FullName. Fetch composes it once from FirstName,
                // MiddleInitial and LastName when the row is loaded.
                return GetProperty(FullNameProperty);
            }
        }

        /// <summary>
        /// Asset Template Middle Initial property.
        /// </summary>
        /// <value>The Middle Initial.</value>
        public string MiddleInitial
        {
            get
            {
                return GetProperty(MiddleInitialProperty);
            }

        }

        /// <summary>
        /// Asset Template CanEmailService property.
        /// </summary>
        /// <value>The CanEmailService.</value>
        public bool CanEmailService
        {
            get
            {
                return GetProperty(CanEmailServiceProperty);
            }

        }

        /// <summary>
        /// Asset Template CanEmailAlerts property.
        /// </summary>
        /// <value>The CanEmailAlerts.</value>
        public bool CanEmailAlerts
        {
            get
            {
                return GetProperty(CanEmailAlertsProperty);
            }

        }

        /// <summary>
        /// Asset Template CanEmailAppointment property.
        /// </summary>
        /// <value>The CanEmailAppointment.</value>
        public bool CanEmailAppointment
        {
            get
            {
                return GetProperty(CanEmailAppointmentProperty);
            }

        }


        /// <summary>
        /// Asset Template CanTextPM property.
        /// </summary>
        /// <value>The CanTextPM.</value>
        public bool CanTextPM
        {
            // The four CanText flags are loaded from their own columns at the end of Fetch, after
            // FullName has been composed.
            get { return GetProperty(CanTextPMProperty); }
        }

        /// <summary>
        /// Asset Template CanTextService property.
        /// </summary>
        /// <value>The CanTextService.</value>
        public bool CanTextService
        {
            get { return GetProperty(CanTextServiceProperty); }
        }

        /// <summary>
        /// Asset Template CanTextAlerts property.
        /// </summary>
        /// <value>The CanTextAlerts.</value>
        public bool CanTextAlerts
        {
            get { return GetProperty(CanTextAlertsProperty); }
        }

        /// <summary>
        /// Asset Template CanTextAppointment property.
        /// </summary>
        /// <value>The CanTextAppointment.</value>
        public bool CanTextAppointment
        {
            get { return GetProperty(CanTextAppointmentProperty); }
        }



        #endregion

        #region  Property Registration

        /// <summary>
        /// Registering with a lambda lets CSLA take the property name from the expression, so a
        /// renamed property stays in step with its registration. These static fields are the keys
        /// that GetProperty, ReadProperty and LoadProperty use to reach the stored values.
        /// </summary>
        private static readonly PropertyInfo<int> ContactIDProperty = RegisterProperty<int>(c => c.ContactID);
        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        private static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
        private static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
        private static readonly PropertyInfo<string> PrimaryPhoneProperty = RegisterProperty<string>(c => c.PrimaryPhone);
        private static readonly PropertyInfo<string> AlternatePhoneProperty = RegisterProperty<string>(c => c.AlternatePhone);
        private static readonly PropertyInfo<string> FaxProperty = RegisterProperty<string>(c => c.Fax);
        private static readonly PropertyInfo<string> EmailProperty = RegisterProperty<string>(c => c.Email);
        private static readonly PropertyInfo<bool> CanEmailPMProperty = RegisterProperty<bool>(c => c.CanEmailPM);
        /// <summary>
        /// The two dates are registered as DateTime? so that a NULL column read with
        /// GetNullableDateTime can be held as null.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> ContactStartDateProperty = RegisterProperty<DateTime?>(c => c.ContactStartDate);
        private static readonly PropertyInfo<DateTime?> ContactEndDateProperty = RegisterProperty<DateTime?>(c => c.ContactEndDate);
        private static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);
        private static readonly PropertyInfo<string> MiddleInitialProperty = RegisterProperty<string>(c => c.MiddleInitial);
        private static readonly PropertyInfo<bool> CanEmailServiceProperty = RegisterProperty<bool>(c => c.CanEmailService);
        private static readonly PropertyInfo<bool> CanEmailAlertsProperty = RegisterProperty<bool>(c => c.CanEmailAlerts);
        private static readonly PropertyInfo<bool> CanEmailAppointmentProperty = RegisterProperty<bool>(c => c.CanEmailAppointment);
        private static readonly PropertyInfo<bool> CanTextPMProperty = RegisterProperty<bool>(c => c.CanTextPM);
        private static readonly PropertyInfo<bool> CanTextServiceProperty = RegisterProperty<bool>(c => c.CanTextService);
        private static readonly PropertyInfo<bool> CanTextAlertsProperty = RegisterProperty<bool>(c => c.CanTextAlerts);
        private static readonly PropertyInfo<bool> CanTextAppointmentProperty = RegisterProperty<bool>(c => c.CanTextAppointment);




        #endregion

        #endregion

        #region Factory Methods
        /// <summary>
        /// The CSLA data portal creates instances through this non-public constructor before
        /// running DataPortal_Fetch. Outside code must go through GetInfo.
        /// </summary>
        private AssetTemplateContactInfo()
        {
            /* require use of factory methods */
        }


        /// <summary>
        /// AssetTemplateContactInfoList calls this for each row while walking its reader. The
        /// reader must already be positioned on a row by a successful Read, and this constructor
        /// copies that row without advancing the reader.
        /// </summary>
        internal AssetTemplateContactInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// CSLA uses the returned value as the object's identity value. Here it is the ContactID
        /// that Fetch loaded.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ContactIDProperty);
        }



        /// <summary>
        /// Returns true if user can view object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Each factory calls this first and throws SecurityException when it returns false. As
            // written it returns true for every caller.
            return true;
        }

        /// <summary>
        /// The contact ID is handed to the data portal as int criteria, which routes the call to
        /// DataPortal_Fetch(int).
        /// </summary>
        public static AssetTemplateContactInfo GetInfo(int contactID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateContactInfo"));
            return Csla.DataPortal.Fetch<AssetTemplateContactInfo>(contactID);
        }

        /// <summary>
        /// Calls faster.AssetContactGet with the contact ID. When the procedure returns no row, a
        /// DataPortalException carrying the AssetTemplateContactInfoGet resource message is thrown
        /// instead of returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // The nested using blocks dispose the reader, then the command, then the connection
            // context. This also happens when Fetch or the throw leaves the block early.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactGet"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContactID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows the procedure returns are
                        // ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetTemplateContactInfoGet, this);
                    }

                }
            }
        }

        /// <summary>
        /// Copies the current reader row into the properties with LoadProperty, which sets values
        /// without running authorization. The IDs, first and last name and every flag use the plain
        /// accessors. The phones, fax, email, middle initial and both dates use the Nullable
        /// accessors, so a NULL in those columns loads as null.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(ContactIDProperty, dr.GetInt32("ContactID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(PersonIDProperty, dr.GetInt32("PersonID"));
            LoadProperty(FirstNameProperty, dr.GetString("FirstName"));
            LoadProperty(LastNameProperty, dr.GetString("LastName"));
            LoadProperty(PrimaryPhoneProperty, dr.GetNullableString("PrimaryPhone"));
            LoadProperty(AlternatePhoneProperty, dr.GetNullableString("AlternatePhone"));
            LoadProperty(FaxProperty, dr.GetNullableString("Fax"));
            LoadProperty(EmailProperty, dr.GetNullableString("Email"));
            LoadProperty(CanEmailPMProperty, dr.GetBoolean("CanEmailPM"));
            LoadProperty(CanEmailServiceProperty, dr.GetBoolean("CanEmailService"));
            LoadProperty(CanEmailAlertsProperty, dr.GetBoolean("CanEmailAlerts"));
            LoadProperty(CanEmailAppointmentProperty, dr.GetBoolean("CanEmailAppointment"));
            LoadProperty(ContactStartDateProperty, dr.GetNullableDateTime("ContactStartDate"));
            LoadProperty(ContactEndDateProperty, dr.GetNullableDateTime("ContactEndDate"));

            // MiddleInitial must be loaded before the FullName branch below, because that branch
            // reads it back with ReadProperty.
            LoadProperty(MiddleInitialProperty, dr.GetNullableString("MiddleInitial"));


            //Multi-tennat added firstName middleInitial and lastName
            if (string.IsNullOrEmpty(ReadProperty(MiddleInitialProperty)))
                LoadProperty(FullNameProperty, string.Format("{0} {1}", ReadProperty(FirstNameProperty), ReadProperty(LastNameProperty)));
            else
                LoadProperty(FullNameProperty, string.Format("{0} {1} {2}", ReadProperty(FirstNameProperty), ReadProperty(MiddleInitialProperty), ReadProperty(LastNameProperty)));

            // None of these four flags feeds FullName, so loading them after the name composition
            // changes no result.
            LoadProperty(CanTextPMProperty, dr.GetBoolean("CanTextPM"));
            LoadProperty(CanTextServiceProperty, dr.GetBoolean("CanTextService"));
            LoadProperty(CanTextAlertsProperty, dr.GetBoolean("CanTextAlerts"));
            LoadProperty(CanTextAppointmentProperty, dr.GetBoolean("CanTextAppointment"));
        }

        #endregion

    }




    #endregion

    #region AssetTemplateContactInfoList---------------------------------------
    ///<summary>
    /// UDT AssetTemplateContact ReadOnly List Object. 
    /// </summary>    
    [Serializable()]
    public class AssetTemplateContactInfoList : ReadOnlyListBase<AssetTemplateContactInfoList, AssetTemplateContactInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Private, so a list is only created by the data portal through GetInfoList.
        /// </summary>
        private AssetTemplateContactInfoList()
        {
            /* require use of factory methods */
        }
        /// <summary>
        /// Returns true if user can view object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns every row the procedure yields for the asset. An asset with no contacts gives an
        /// empty list, not an exception.
        /// </summary>
        public static AssetTemplateContactInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateContactInfoList"));
            return Csla.DataPortal.Fetch<AssetTemplateContactInfoList>(assetID);
        }


        private void DataPortal_Fetch(int criteria)
        {// int assetID
            // ReadOnlyListBase rejects Add while IsReadOnly is true, so loading first clears that
            // flag. ListChanged events are switched off so that adding each item raises no event.
            // Both settings are restored once the reader is exhausted.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IncomingAssetContactGetAllByAssetID"))
                {

                    // The asset ID is the only parameter. The procedure decides which contact rows
                    // belong to the asset.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes a new AssetTemplateContactInfo through its internal
                            // reader constructor. Item order follows the order of the procedure's
                            // result rows.
                            this.Add(new AssetTemplateContactInfo(dr));
                        }
                    }
                }
            }
            // Setting IsReadOnly back to true makes the loaded list unchangeable for callers.
            // Events are re-enabled only after that.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        #endregion
    }


    #endregion

    #region AssetTemplateContactRoleInfo------------------------------------------

    ///<summary>
    /// UDT AssetTemplateContactRole ReadOnly Information Object.
    /// </summary>    
    [Serializable()]
    public class AssetTemplateContactRoleInfo : ReadOnlyBase<AssetTemplateContactRoleInfo>
    {
        #region Business Properties and Methods
        #region Properties
        /// <summary>
        /// Asset Template Contact id property.
        /// </summary>
        /// <value>The Contact ID.</value>
        public int ContactID
        {
            get
            {
                // Read through GetProperty like the contact getters, so CSLA read authorization
                // applies.
                return GetProperty(ContactIDProperty);
            }
        }

        /// <summary>
        /// Asset Template Contact AssetRoleID property.
        /// </summary>
        /// <value>The AssetRoleID.</value>
        public int AssetRoleID
        {
            get
            {
                return GetProperty(AssetRoleIDProperty);
            }

        }

        /// <summary>
        /// Asset Template Contact AssetRoleDesc property.
        /// </summary>
        /// <value>The AssetRoleDesc.</value>
        public string AssetRoleDesc
        {
            get
            {
                return GetProperty(AssetRoleDescProperty);
            }

        }



        #endregion

        #region  Property Registration

        /// <summary>
        /// The same lambda-based registration as in AssetTemplateContactInfo. These fields are this
        /// type's own property keys.
        /// </summary>
        private static readonly PropertyInfo<int> ContactIDProperty = RegisterProperty<int>(c => c.ContactID);
        private static readonly PropertyInfo<int> AssetRoleIDProperty = RegisterProperty<int>(c => c.AssetRoleID);
        private static readonly PropertyInfo<string> AssetRoleDescProperty = RegisterProperty<string>(c => c.AssetRoleDesc);




        #endregion


        #endregion

        #region Factory Methods
        /// <summary>
        /// This type has no fetch or public factory of its own. Instances are built only by
        /// AssetTemplateContactRoleInfoList through the internal reader constructor.
        /// </summary>
        private AssetTemplateContactRoleInfo()
        {
            /* require use of factory methods */
        }


        /// <summary>
        /// Expects a reader that AssetTemplateContactRoleInfoList has already advanced to a row.
        /// </summary>
        internal AssetTemplateContactRoleInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        protected override object GetIdValue()
        {
            // The identity value is the ContactID loaded by Fetch.
            return ReadProperty(ContactIDProperty);
        }



        /// <summary>
        /// Reads the contact ID, role ID and role description from the current row, all three with
        /// plain accessors.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(ContactIDProperty, dr.GetInt32("ContactID"));
            LoadProperty(AssetRoleIDProperty, dr.GetInt32("AssetRoleID"));
            LoadProperty(AssetRoleDescProperty, dr.GetString("AssetRoleDesc"));
        }

        #endregion

    }




    #endregion

    #region AssetTemplateContactRoleInfoList---------------------------------------
    ///<summary>
    /// UDT AssetTemplateContactRole ReadOnly List Object. 
    /// </summary>    
    [Serializable()]
    public class AssetTemplateContactRoleInfoList : ReadOnlyListBase<AssetTemplateContactRoleInfoList, AssetTemplateContactRoleInfo>
    {
        #region Factory Methods

        private AssetTemplateContactRoleInfoList()
        {
            /* require use of factory methods */
        }
        /// <summary>
        /// Returns true if user can view object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Takes a contact ID, not an asset ID. Returns every role row faster.AssetContactRoleGet
        /// yields for that contact, which may be none.
        /// </summary>
        public static AssetTemplateContactRoleInfoList GetInfoList(int contactID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateContactRoleInfoList"));
            return Csla.DataPortal.Fetch<AssetTemplateContactRoleInfoList>(contactID);
        }


        private void DataPortal_Fetch(int criteria)
        {
            // Follows the same unlock, load and relock sequence as AssetTemplateContactInfoList.
            // Add is only allowed while IsReadOnly is false, and events stay off during the bulk
            // load.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactRoleGet"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContactID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // One AssetTemplateContactRoleInfo is built per row, in result order.
                            this.Add(new AssetTemplateContactRoleInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        #endregion
    }


    #endregion

    #region AssetTemplateCustomSpecInfo------------------------------------------

    ///<summary>
    /// UDT AssetTemplateCustomSpec ReadOnly Information Object.
    /// </summary>    
    [Serializable()]
    public class AssetTemplateCustomSpecInfo : ReadOnlyBase<AssetTemplateCustomSpecInfo>
    {
        /// <summary>
        /// These properties are registered with explicit string names and friendly display names
        /// rather than lambdas. The compiler does not check the strings against the public
        /// properties, so renaming a property means changing its string here as well. The fields
        /// sit above the properties, unlike the contact types.
        /// </summary>
        private static readonly PropertyInfo<int> CustomSpecIDProperty = RegisterProperty<int>(typeof(AssetTemplateCustomSpecInfo), new PropertyInfo<int>("CustomSpecID", "Custom Specification ID"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateCustomSpecInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<int> CustomSpecCategoryIDProperty = RegisterProperty<int>(typeof(AssetTemplateCustomSpecInfo), new PropertyInfo<int>("CustomSpecCategoryID", "Custom Specification Category ID"));
        private static readonly PropertyInfo<int> CustomSpecTypeIDProperty = RegisterProperty<int>(typeof(AssetTemplateCustomSpecInfo), new PropertyInfo<int>("CustomSpecTypeID", "Custom Specification Type ID"));
        private static readonly PropertyInfo<string> CustomSpecTextProperty = RegisterProperty<string>(typeof(AssetTemplateCustomSpecInfo), new PropertyInfo<string>("CustomSpecText", "Custom Specification Text"));
        /// <summary>
        /// CustomSpecNumber is held as a string rather than a numeric type and is loaded with
        /// GetNullableString.
        /// </summary>
        private static readonly PropertyInfo<string> CustomSpecNumberProperty = RegisterProperty<string>(typeof(AssetTemplateCustomSpecInfo), new PropertyInfo<string>("CustomSpecNumber", "Custom Specification Number"));
        /// <summary>
        /// The quantity is decimal? so a NULL CustomSpecQty column, read with GetNullableDecimal,
        /// can be held as null.
        /// </summary>
        private static readonly PropertyInfo<decimal?> CustomSpecQtyProperty = RegisterProperty<decimal?>(typeof(AssetTemplateCustomSpecInfo), new PropertyInfo<decimal?>("CustomSpecQty", "Custom Specification Quantity"));
        private static readonly PropertyInfo<string> CustomSpecDescProperty = RegisterProperty<string>(typeof(AssetTemplateCustomSpecInfo), new PropertyInfo<string>("CustomSpecDesc", "Custom Specification Description"));
        private static readonly PropertyInfo<string> CustomSpecCategoryProperty = RegisterProperty<string>(typeof(AssetTemplateCustomSpecInfo), new PropertyInfo<string>("CustomSpecCategory", "Custom Specification Category"));
        private static readonly PropertyInfo<string> CustomSpecTypeProperty = RegisterProperty<string>(typeof(AssetTemplateCustomSpecInfo), new PropertyInfo<string>("CustomSpecType", "Custom Specification Type"));

        #region Business Properties and Methods
        /// <summary>
        /// All getters of this type read through GetProperty, so CSLA read authorization applies as
        /// in the contact types.
        /// </summary>
        public int CustomSpecID
        {
            get
            {
                return GetProperty(CustomSpecIDProperty);
            }

        }

        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }

        }


        public int CustomSpecCategoryID
        {
            get
            {
                return GetProperty(CustomSpecCategoryIDProperty);
            }

        }

        public int CustomSpecTypeID
        {
            get
            {
                return GetProperty(CustomSpecTypeIDProperty);
            }

        }

        public string CustomSpecText
        {
            get
            {
                return GetProperty(CustomSpecTextProperty);
            }

        }

        public string CustomSpecNumber
        {
            get
            {
                return GetProperty(CustomSpecNumberProperty);
            }

        }

        public decimal? CustomSpecQty
        {
            get
            {
                return GetProperty(CustomSpecQtyProperty);
            }

        }

        public string CustomSpecDesc
        {
            get
            {
                return GetProperty(CustomSpecDescProperty);
            }

        }

        public string CustomSpecCategory
        {
            get
            {
                return GetProperty(CustomSpecCategoryProperty);
            }

        }

        public string CustomSpecType
        {
            get
            {
                return GetProperty(CustomSpecTypeProperty);
            }

        }

        #endregion

        #region Factory Methods
        /// <summary>
        /// Only the data portal creates instances through this constructor, for Get. Lists use the
        /// reader constructor instead.
        /// </summary>
        private AssetTemplateCustomSpecInfo()
        {
            /* require use of factory methods */
        }


        /// <summary>
        /// Called for each row by all three AssetTemplateCustomSpecInfoList fetches. The reader
        /// must already be on a row.
        /// </summary>
        internal AssetTemplateCustomSpecInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// The identity value is the CustomSpecID loaded by Fetch.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(CustomSpecIDProperty);
        }

        /// <summary>
        /// Returns true if user can view object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The int ID routes to DataPortal_Fetch(int). That fetch throws DataPortalException when
        /// faster.AssetCustomSpecGet returns no row.
        /// </summary>
        public static AssetTemplateCustomSpecInfo Get(int customSpecID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateCustomSpecInfo"));
            return Csla.DataPortal.Fetch<AssetTemplateCustomSpecInfo>(customSpecID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetCustomSpecGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first returned row is used.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetCustomSpecInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// The four ID columns, CustomSpecText, CustomSpecCategory and CustomSpecType use the plain
        /// accessors. Number, quantity and description use the Nullable ones. Category and type are
        /// each loaded twice, as an ID and as text.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(CustomSpecIDProperty, dr.GetInt32("CustomSpecID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(CustomSpecCategoryIDProperty, dr.GetInt32("CustomSpecCategoryID"));
            LoadProperty(CustomSpecTypeIDProperty, dr.GetInt32("CustomSpecTypeID"));
            LoadProperty(CustomSpecTextProperty, dr.GetString("CustomSpecText"));
            LoadProperty(CustomSpecNumberProperty, dr.GetNullableString("CustomSpecNumber"));
            LoadProperty(CustomSpecQtyProperty, dr.GetNullableDecimal("CustomSpecQty"));
            LoadProperty(CustomSpecDescProperty, dr.GetNullableString("CustomSpecDesc"));
            LoadProperty(CustomSpecCategoryProperty, dr.GetString("CustomSpecCategory"));
            LoadProperty(CustomSpecTypeProperty, dr.GetString("CustomSpecType"));
        }

        #endregion

    }
    #endregion

    #region AssetTemplateCustomSpecInfoList---------------------------------------
    ///<summary>
    /// UDT AssetTemplateCustomSpec ReadOnly List Object. 
    /// </summary>    
    [Serializable()]
    public class AssetTemplateCustomSpecInfoList : ReadOnlyListBase<AssetTemplateCustomSpecInfoList, AssetTemplateCustomSpecInfo>
    {
        #region Factory Methods

        private AssetTemplateCustomSpecInfoList()
        {
            /* require use of factory methods */
        }
        /// <summary>
        /// Returns true if user can view object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The three GetInfoList overloads pick the query by their criteria. No argument fetches
        /// every spec, an int fetches by asset, and asset plus category fetches through
        /// CriteriaCategory. The data portal matches each call to the DataPortal_Fetch overload
        /// with the same parameter type.
        /// </summary>
        public static AssetTemplateCustomSpecInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateCustomSpecInfoList"));
            return Csla.DataPortal.Fetch<AssetTemplateCustomSpecInfoList>();
        }

        /// <summary>
        /// The two values are wrapped in one CriteriaCategory because the data portal takes a
        /// single criteria object.
        /// </summary>
        public static AssetTemplateCustomSpecInfoList GetInfoList(int assetID, string customSpecCategory)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateCustomSpecInfoList"));
            return Csla.DataPortal.Fetch<AssetTemplateCustomSpecInfoList>(new CriteriaCategory(assetID, customSpecCategory));
        }

        /// <summary>
        /// A bare int routes to DataPortal_Fetch(int), the by-asset query.
        /// </summary>
        public static AssetTemplateCustomSpecInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateCustomSpecInfoList"));
            return Csla.DataPortal.Fetch<AssetTemplateCustomSpecInfoList>(assetID);
        }

        /// <summary>
        /// No parameters are added, so faster.AssetCustomSpecGetAll returns whatever rows it yields
        /// without any filter from this code.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // The same unlock, load and relock sequence as the other lists, needed before Add can
            // succeed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetCustomSpecGetAll"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AssetTemplateCustomSpecInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetCustomSpecGetAllByAssetID"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AssetTemplateCustomSpecInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Reached only when the criteria object is a CriteriaCategory. Both the asset ID and the
        /// category text are sent, and the procedure does the matching.
        /// </summary>
        private void DataPortal_Fetch(CriteriaCategory criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetCustomSpecGetAllByCategory"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
                    // The category is sent exactly as the caller passed it to GetInfoList; no
                    // trimming or defaulting happens here.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecCategory", criteria.CustomSpecCategory));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AssetTemplateCustomSpecInfo(dr));
                        }
                    }
                }
            }
            // Relocked after loading, so callers cannot add to or remove from the result.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Carries the two filter values for the category fetch. It is marked Serializable because
        /// the CSLA data portal may serialize criteria when the fetch runs in another process.
        /// </summary>
        [Serializable()]
        private class CriteriaCategory
        {
            private readonly int _assetID;
            /// <summary>
            /// The string.Empty initializer is always overwritten by the constructor, so the field
            /// holds whatever the caller passed, null included.
            /// </summary>
            private readonly string _customSpecCategory = string.Empty;

            public int AssetID
            {
                get { return _assetID; }
            }

            public string CustomSpecCategory
            {
                get { return _customSpecCategory; }
            }

            /// <summary>
            /// Both fields are readonly, so the criteria cannot change after construction.
            /// </summary>
            public CriteriaCategory(int assetID, string customSpecCategory)
            {
                _assetID = assetID;
                _customSpecCategory = customSpecCategory;
            }
        }
        #endregion
    }


    #endregion

}
