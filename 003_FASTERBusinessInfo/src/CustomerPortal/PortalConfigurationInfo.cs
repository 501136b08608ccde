/*
 * Loads the customer portal's configuration as a read-only object and, on demand, the list of
 * organization entries tied to it. GetInfo goes through the data portal to DataPortal_Fetch, which
 * runs a parameterless stored procedure, copies the first row into the registered properties
 * through Fetch, and then computes a checksum over the loaded fields. The organization list is not
 * read during that fetch. The first get of its property calls
 * PortalOrganizationConfigurationInfoList.GetInfoList with the loaded ConfigurationID, which runs
 * a second procedure. Each row of that result becomes one PortalOrganizationConfigurationInfo
 * inside the list's Fetch.
 */
using System;
using System.Reflection;
using System.Data;
using System.Text;
using Csla;
using Csla.Core;
using Csla.Data;
using System.Data.SqlClient;
using System.Security;


using FASTER.Application.Common;

namespace FASTER.BusinessInfo.CustomerPortal
{
	/// <summary>
	/// PortalConfigurationInfo(read only object).
	/// This is a generated <see cref="PortalConfigurationInfo"/> business object. 
    /// This class is on  PortalConfigurationInfo.cs.
	/// </summary>
	[Serializable()]
	public class PortalConfigurationInfo : ReadOnlyBase<PortalConfigurationInfo>
	{
		#region Properties
		
		private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<string>("Organization", "Organization"));


		public string Organization
		{
			get { return GetProperty(OrganizationProperty); }
		}

		private static readonly PropertyInfo<bool> IsLoginProperty = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<bool>("IsLogin", "Is Login"));


		public bool IsLogin
		{
			get { return GetProperty(IsLoginProperty); }
		}


        private static readonly PropertyInfo<bool> IsLoanerProperty = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<bool>("IsLoaner", "Is Loaner"));


        public bool IsLoaner
        {
            get { return GetProperty(IsLoanerProperty); }
        }


		
		
	    /// <summary>
	    /// Fetch loads this field only when the Thumbnail column is not DBNull, so for a row
	    /// without an image the getter returns the property's unloaded default.
	    /// </summary>
	    public static Csla.PropertyInfo<byte[]> ThumbnailProperty = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<byte[]>("Thumbnail", "Thumbnail"));
		
		public byte[] Thumbnail
		{
			get	{ return GetProperty(ThumbnailProperty); }
		}
		
		 
		private static readonly PropertyInfo<string> ThumbnailExtensionProperty = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<string>("ThumbnailExtension", "Thumbnail Extension"));


		public string ThumbnailExtension
		{
			get { return GetProperty(ThumbnailExtensionProperty); }
		}

		private static readonly PropertyInfo<string> PageTitleProperty = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<string>("PageTitle", "Page Title"));


		public string PageTitle
		{
			get { return GetProperty(PageTitleProperty); }
		}

		private static readonly PropertyInfo<string> PortalMessageProperty = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<string>("PortalMessage", "Portal Message"));


		public string PortalMessage
		{
			get { return GetProperty(PortalMessageProperty); }
		}

		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));


		/// <summary>
		/// Each get passes the stored value through Function.ToLocalTime; the field itself keeps
		/// the value exactly as the reader returned it.
		/// </summary>
		public DateTime CreatedDate
		{
			get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
		}

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));


		public int CreatedUserID
		{
			get { return GetProperty(CreatedUserIDProperty); }
		}

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));


		/// <summary>
		/// Like CreatedDate, each read is converted through Function.ToLocalTime, while the stored
		/// field holds the raw reader value.
		/// </summary>
		public DateTime ModifiedDate
		{
			get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
		}

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));


		public int ModifiedUserID
		{
			get { return GetProperty(ModifiedUserIDProperty); }
		}

		/// <summary>
		/// No column feeds this field; Fetch fills it last with Function.GetChecksum computed over
		/// the field manager.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<System.UInt32> Crc32Property = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<System.UInt32>("Crc32", "Checksum"));


		public System.UInt32 Crc32
		{
			get { return GetProperty(Crc32Property); }
		}
				
		/// <summary>
		/// Fetch loads this key first, and it is also the argument the lazy organization list is
		/// fetched with, so it must hold a valid ID before that list is first read.
		/// </summary>
		private static readonly PropertyInfo<int> ConfigurationIDProperty = RegisterProperty(typeof(PortalConfigurationInfo), new PropertyInfo<int>("ConfigurationID", "Configuration ID"));


		public int ConfigurationID
		{
			get { return GetProperty(ConfigurationIDProperty); }
		}

		
		/// <summary>
		/// Registered as LazyLoad, and Fetch never loads it, so after a fetch this field does not
		/// yet exist in the field manager.
		/// </summary>
		private static readonly PropertyInfo<PortalOrganizationConfigurationInfoList> PortalOrganizationConfigurationInfoListProperty = RegisterProperty<PortalOrganizationConfigurationInfoList>(c => c.PortalOrganizationConfigurationInfoList, RelationshipTypes.LazyLoad);
		public PortalOrganizationConfigurationInfoList PortalOrganizationConfigurationInfoList
		{
			get
			{
				// The first get finds no field, logs, fetches the list from the database and
				// stores it with LoadProperty. Later gets find the field and return the same
				// cached list without another database call.
				if (!FieldManager.FieldExists(PortalOrganizationConfigurationInfoListProperty))
				{
				    FASTER.Application.Common.Logger.Info("PortalOrganizationConfigurationListProperty Child Loaded");
					LoadProperty<PortalOrganizationConfigurationInfoList>(PortalOrganizationConfigurationInfoListProperty, PortalOrganizationConfigurationInfoList.GetInfoList(ConfigurationID));
				}
				return GetProperty(PortalOrganizationConfigurationInfoListProperty); 
			}
			// Stores the list with LoadProperty and then raises a property-changed notification
			// for it.
			private set { LoadProperty(PortalOrganizationConfigurationInfoListProperty, value); OnPropertyChanged(PortalOrganizationConfigurationInfoListProperty); }
		}
		#endregion
		
		#region Constructor

		/// <summary>
		/// Parameterless and private, so callers obtain instances through GetInfo and the data
		/// portal rather than with new.
		/// </summary>
		private PortalConfigurationInfo() { }

        /// <summary>
        /// Fills the object from the reader's current row, so the caller must already have called
        /// Read and received true.
        /// </summary>
        internal PortalConfigurationInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
		#endregion

		
		#region Authorization Rules

        /// <summary>
        /// Returns true with no condition, so the SecurityException branch in GetInfo cannot be
        /// taken as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
		#endregion
		
		#region Override Methods


		#endregion
		
		#region Factory Methods
		
        public static PortalConfigurationInfo GetInfo()
        {
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PortalConfigurationInfo"));
				
			// Fetch is called with no criteria, so the data portal routes it to the parameterless
			// DataPortal_Fetch below.
			return DataPortal.Fetch<PortalConfigurationInfo>();
        }
		#endregion

		
        #region Data Access Methods
        /// <summary>
		/// Loads the current object from the database.
		/// </summary>
		private void DataPortal_Fetch()
        {
            using(ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameters are added, so the procedure alone decides which configuration row
                // this connection returns.
                using(CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Faster.PortalConfigurationGet"))
                {				
	
                    using(NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is consumed and any further rows are ignored; the
                        // return inside the using blocks still disposes the reader, command and
                        // manager.
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                            return;
                        }
                        // An empty result throws instead of returning an object with default
                        // values, so GetInfo either yields a populated configuration or fails.
                        throw new DataPortalException(ExceptionResources.PortalConfigurationInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Column names here must match the procedure's result set. ThumbnailExtension and
        /// PortalMessage are read with GetNullableString, while the other string columns use
        /// GetString.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ConfigurationIDProperty, rdr.GetInt32("ConfigurationID"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
            LoadProperty(IsLoginProperty, rdr.GetBoolean("IsLogin"));
            LoadProperty(IsLoanerProperty, rdr.GetBoolean("IsLoaner"));
            // The indexer yields DBNull.Value for a null column, and casting that to byte[] would
            // throw, so the cast runs only for a non-null value.
            if (rdr["Thumbnail"] != DBNull.Value)
            {
                LoadProperty(ThumbnailProperty, (byte[])rdr["Thumbnail"]);
            }
            LoadProperty(ThumbnailExtensionProperty, rdr.GetNullableString("ThumbnailExtension"));
            LoadProperty(PageTitleProperty, rdr.GetString("PageTitle"));
            LoadProperty(PortalMessageProperty, rdr.GetNullableString("PortalMessage"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            // Runs after every column has been loaded, so the field manager it is given already
            // holds the whole row; the lazy organization list is not part of it at this point.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        #endregion

	}


    /// <summary>
    /// Holds one row of the organization list for a configuration. It is built only through the
    /// internal reader constructor, which the list's Fetch calls once per row.
    /// </summary>
    [Serializable()]
    public class PortalOrganizationConfigurationInfo : ReadOnlyBase<PortalOrganizationConfigurationInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> ConfigurationIDProperty = RegisterProperty(typeof(PortalOrganizationConfigurationInfo), new PropertyInfo<int>("ConfigurationID", "ConfigurationID ID"));
        public int ConfigurationID
        {
            get { return GetProperty(ConfigurationIDProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty(typeof(PortalOrganizationConfigurationInfo), new PropertyInfo<string>("Organization", "Organization ID"));
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty(typeof(PortalOrganizationConfigurationInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Desc"));
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }
        #endregion

        #region Constructor

        private PortalOrganizationConfigurationInfo() { }

        /// <summary>
        /// Reads the reader's current row without advancing it; the list's loop has already called
        /// Read.
        /// </summary>
        internal PortalOrganizationConfigurationInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Class specific Authorization stuff.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Data Access Methods

        /// <summary>
        /// Copies three columns from the current row; the reader position is owned by the caller's
        /// loop.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ConfigurationIDProperty, rdr.GetInt32("ConfigurationID"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
            LoadProperty(OrganizationDescProperty, rdr.GetString("OrganizationDesc"));
        }



        #endregion
    }
    /// <summary>
    /// Child list of organization rows for one configuration, loaded through GetInfoList when
    /// PortalConfigurationInfo's lazy property is first read.
    /// </summary>
    [Serializable()]
    public class PortalOrganizationConfigurationInfoList : ReadOnlyListBase<PortalOrganizationConfigurationInfoList, PortalOrganizationConfigurationInfo>
    {
        #region Constructor

        private PortalOrganizationConfigurationInfoList()
        { /* require use of factory method */ }

        #endregion
        #region Authorization Rules


        public static bool CanGetObject()
        {
            return true;

        }
        #endregion

        #region Factory Methods

        public static PortalOrganizationConfigurationInfoList GetInfoList(int ConfigurationID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PortalOrganizationConfigurationInfoList"));

            // FetchChild treats the list as a child object and routes the ConfigurationID to
            // Child_Fetch(int) instead of a root DataPortal_Fetch.
            return DataPortal.FetchChild<PortalOrganizationConfigurationInfoList>(ConfigurationID);
        }

        protected void Child_Fetch(int ConfigurationID)
        {
            // List-changed events are switched off while rows are added in bulk and switched back
            // on after the reader is disposed.
            this.RaiseListChangedEvents = false;
            // turn off list checks

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Faster.PortalOrganizationConfigurationGet"))
                {
                    // The configuration key is the only filter passed, so the list holds whatever
                    // rows the procedure returns for that ID.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ConfigurationID", ConfigurationID));
                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {

                        // Fetch lifts IsReadOnly so Add is permitted, adds the rows, then sets it
                        // back to true.
                        this.Fetch(reader);
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }

        #endregion

        #region Data Access Methods

        #region Fetch

        /// <summary>
        /// 
        /// </summary>
        /// <param name="rdr"></param>
        protected void Fetch(NullableDataReader rdr)
        {
            // allowed to edit the collection again
            this.IsReadOnly = false;
            // A result with zero rows leaves the list empty without throwing, unlike the parent's
            // fetch, which throws when no row comes back.
            while (rdr.Read())
            {
                Add(new PortalOrganizationConfigurationInfo(rdr));
            }
            this.IsReadOnly = true;
        }
        #endregion


        #endregion

    }


}
