/*
 * Holds a read-only snapshot of one technician row, loaded either from the faster.TLTechnicianGet
 * stored procedure or from a row a parent list hands in. The static factories check CanGetObject
 * and call DataPortal.Fetch, which picks the DataPortal_Fetch overload by criteria type: a bare
 * int means a technician ID, and a Criteria object means a person ID. Both overloads read the
 * first row into Fetch. Fetch first calls FetchWebService for the ID and obsolete flag, then loads
 * the person, shop, labor, role and contact columns and builds PersonFullName. The internal
 * constructors let TLTechnicianInfoList build children directly from its own open reader.
 */
using System;
using System.Linq;
using System.Security;
using System.Text;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Security;

using FASTER.Application.Common;


namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Contains Info object which represents the 
    /// required persistent attributes of the business 
    /// object.
    /// This is a child object of <see cref="TLTechnicianInfoList"/>.
    /// </summary>
    [Serializable()]
    public class TLTechnicianInfo : ReadOnlyBase<TLTechnicianInfo>
    {
        /// <summary>
        /// Private, so instances come only from the static factories or the internal reader
        /// constructors.
        /// </summary>
        private TLTechnicianInfo()
        { /* require use of factory method */ }

        #region Business Properties

        /// <summary>
        /// Each PropertyInfo registers a field in CSLA's managed property store; the getters read
        /// it through GetProperty, and values are set only through LoadProperty in the fetch
        /// methods.
        /// </summary>
        private static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(c => c.TechnicianID);
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }

        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
        }

        public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
        }

        public static readonly PropertyInfo<int> LaborRateIDProperty = RegisterProperty<int>(c => c.LaborRateID);
        public int LaborRateID
        {
            get { return GetProperty(LaborRateIDProperty); }
        }

        private static readonly PropertyInfo<decimal> IndirectRateProperty = RegisterProperty<decimal>(c => c.IndirectRate);
        public decimal IndirectRate
        {
            get { return GetProperty(IndirectRateProperty); }
        }

        public static readonly PropertyInfo<int> LaborShiftIDProperty = RegisterProperty<int>(c => c.LaborShiftID);
        public int LaborShiftID
        {
            get { return GetProperty(LaborShiftIDProperty); }
        }

        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        public static readonly PropertyInfo<string> PersonFirstNameProperty = RegisterProperty<string>(c => c.PersonFirstName);
        public string PersonFirstName
        {
            get { return GetProperty(PersonFirstNameProperty); }
        }

        public static readonly PropertyInfo<string> PersonLastNameProperty = RegisterProperty<string>(c => c.PersonLastName);
        public string PersonLastName
        {
            get { return GetProperty(PersonLastNameProperty); }
        }

        public static readonly PropertyInfo<string> PersonMiddleInitialProperty = RegisterProperty<string>(c => c.PersonMiddleInitial);
        public string PersonMiddleInitial
        {
            get { return GetProperty(PersonMiddleInitialProperty); }
        }

        /// <summary>
        /// Not a column: Fetch derives this value from the first, middle and last names after they
        /// are loaded.
        /// </summary>
        public static readonly PropertyInfo<string> PersonFullNameProperty = RegisterProperty<string>(c => c.PersonFullName);
        public string PersonFullName
        {
            get { return GetProperty(PersonFullNameProperty); }
        }


        public static readonly PropertyInfo<string> RoleNameProperty = RegisterProperty<string>(c => c.RoleName);
        public string RoleName
        {
            get { return GetProperty(RoleNameProperty); }
        }

        private static readonly PropertyInfo<int> RoleIDProperty = RegisterProperty<int>(c => c.RoleID);
        public int RoleID
        {
            get { return GetProperty(RoleIDProperty); }
        }

        /// <summary>
        /// Loaded only when the column is not DBNull, so it can be null.
        /// </summary>
        public static readonly PropertyInfo<byte[]> TechnicianThumbnailProperty = RegisterProperty<byte[]>(c => c.TechnicianThumbnail);
        public byte[] TechnicianThumbnail
        {
            get { return GetProperty(TechnicianThumbnailProperty); }
        }

        /// <summary>
        /// Read with GetNullableString, so it may be null.
        /// </summary>
        private static readonly PropertyInfo<string> PINCodeProperty = RegisterProperty<string>(c => c.PINCode);
        public string PINCode
        {
            get { return GetProperty(PINCodeProperty); }
        }

        /// <summary>
        /// Nullable because GetNullableInt32 maps a DBNull column to null.
        /// </summary>
        private static readonly PropertyInfo<int?> UserIDProperty = RegisterProperty<int?>(c => c.UserID);
        public int? UserID
        {
            get { return GetProperty(UserIDProperty); }
        }

        private static readonly PropertyInfo<string> EmployeeNumberProperty = RegisterProperty<string>(c => c.EmployeeNumber);
        public string EmployeeNumber
        {
            get { return GetProperty(EmployeeNumberProperty); }
            private set { LoadProperty(EmployeeNumberProperty, value); }
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Checks that the current user has permissions to Get the object
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so the SecurityException branches in GetInfo and
            // GetInfoByPersonID are not taken as written.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Returns a read-only child object.
        /// </summary>
        internal TLTechnicianInfo(NullableDataReader dr)
        { Fetch(dr); }

        /// <summary>
        /// The bool only selects this overload over the one-argument constructor; its value is
        /// never read. Only TechnicianID and IsObsolete are loaded, and every other property stays
        /// unloaded.
        /// </summary>
        internal TLTechnicianInfo(NullableDataReader dr, bool isWebService)
        { FetchWebService(dr); }

        /// <summary>
        /// Returns a <see cref="TLTechnicianInfo"/> object.
        /// </summary>
        /// <param name="technicianID">The Id of the TLTechnician.</param>
        /// <returns>A TLTechnicianInfo object.</returns>
        public static TLTechnicianInfo GetInfo(int technicianID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnicianInfo"));

            // An int criteria routes to DataPortal_Fetch(int), which treats it as a technician ID.
            return DataPortal.Fetch<TLTechnicianInfo>(technicianID);
        }

        public static TLTechnicianInfo GetInfoByPersonID(int personID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnicianInfo"));
            // Wrapping the person ID in Criteria is what sends this call to
            // DataPortal_Fetch(Criteria); passing the int directly would reach the technician-ID
            // overload instead.
            return DataPortal.Fetch<TLTechnicianInfo>(new Criteria(personID));
        }

        /// <summary>
        /// Loads a <see cref="TLTechnicianInfo"/> object by its technician Id.
        /// </summary>
        /// <param name="criteria">The Id of the TLTechnician.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_TechnicianID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; if the procedure returns none, a
                        // DataPortalException is thrown rather than an empty object being
                        // returned.
                        if (dr.Read())
                            Fetch(dr);
                        else throw new DataPortalException(ExceptionResources.TLTechnicianInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianGet"))
                {
                    // Same procedure as the technician-ID fetch, filtered by @p_PersonID instead;
                    // if several rows match, only the first is loaded.
                    cmd.Parameters.Add(manager.CreateParameter("@p_PersonID", criteria.PersonID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else throw new DataPortalException(ExceptionResources.TLTechnicianInfoGet, this);
                    }
                }
            }
        }

        #region Data Access

        /// <summary>
        /// Loads only the two columns the by-name procedure supplies. Fetch reuses it, so both load
        /// paths set these fields the same way.
        /// </summary>
        private void FetchWebService(NullableDataReader rdr)
        {
            this.LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            this.LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        }

        /// <summary>
        /// Loads a <see cref="TLTechnicianInfo"/> object from the database.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Runs first so TechnicianID and IsObsolete are set before the remaining columns are
            // read.
            FetchWebService(rdr);

            this.LoadProperty(PersonIDProperty, rdr.GetInt32("PersonID"));
            this.LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            // FirstName, LastName and RoleName are read with GetString. MiddleInitial, PINCode and
            // EmployeeNumber use the nullable variant and may come back null.
            this.LoadProperty(PersonFirstNameProperty, rdr.GetString("FirstName"));
            this.LoadProperty(PersonLastNameProperty, rdr.GetString("LastName"));
            this.LoadProperty(PersonMiddleInitialProperty, rdr.GetNullableString("MiddleInitial"));
            this.LoadProperty(LaborRateIDProperty, rdr.GetInt32("LaborRateID"));
            this.LoadProperty(IndirectRateProperty, rdr.GetDecimal("IndirectRate"));
            this.LoadProperty(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));
            this.LoadProperty(RoleNameProperty, rdr.GetString("RoleName"));
            this.LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            this.LoadProperty(PINCodeProperty, rdr.GetNullableString("PINCode"));
            this.LoadProperty(RoleIDProperty, rdr.GetInt32("RoleID"));
            // A null or whitespace-only middle initial is left out. For example, first "First",
            // middle " " and last "Last" give "First Last", while middle "M" gives "First M Last".
            if (this.ReadProperty(PersonMiddleInitialProperty) == null || this.ReadProperty(PersonMiddleInitialProperty).Trim() == string.Empty)
                this.LoadProperty(PersonFullNameProperty, string.Format("{0} {1}", this.ReadProperty(PersonFirstNameProperty), this.ReadProperty(PersonLastNameProperty)));
            else this.LoadProperty(PersonFullNameProperty, string.Format("{0} {1} {2}", this.ReadProperty(PersonFirstNameProperty), this.ReadProperty(PersonMiddleInitialProperty), this.ReadProperty(PersonLastNameProperty)));

            // The DBNull check guards the byte[] cast, which would throw on DBNull; when the
            // column is null, the thumbnail is not loaded and the getter returns null.
            if ((rdr["TechnicianThumbnail"]) != DBNull.Value)
                this.LoadProperty(TechnicianThumbnailProperty, (byte[])rdr["TechnicianThumbnail"]);
            this.LoadProperty(UserIDProperty, rdr.GetNullableInt32("UserID"));
            this.LoadProperty(EmployeeNumberProperty, rdr.GetNullableString("EmployeeNumber"));
        }

        #endregion

        #endregion

        /// <summary>
        /// Gives CSLA TechnicianID as this object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return TechnicianID;
        }

        /// <summary>
        /// Checks Technician privilege with its current RoleID
        /// </summary>
        public bool CheckPermission(string permissionCode)
        {
            // Delegates to Role.CheckRolePermission with the RoleID set by Fetch. An object built
            // through the web-service constructor never loads RoleID, so in that case the check
            // runs against the property's default value.
            return Role.CheckRolePermission(RoleID, permissionCode);
        }


        /// <summary>
        /// Exists as a type separate from a plain int so that DataPortal can tell a person-ID
        /// lookup from a technician-ID lookup. It is marked serializable because DataPortal may
        /// carry criteria across a process boundary.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _personID;

            public int PersonID
            {
                get { return _personID; }
            }

            public Criteria(int personID)
                : base()
            {
                _personID = personID;
            }
        }

    }
}
