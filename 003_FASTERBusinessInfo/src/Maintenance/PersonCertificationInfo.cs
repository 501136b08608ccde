/*
 * Holds one read-only person certification record, loaded by the "Maint.PersonCertificationGet"
 * stored procedure, either by its own ID or by a person ID plus certification ID pair. Each
 * GetInfo factory passes a different criteria type to the CSLA DataPortal, which calls the
 * DataPortal_Fetch overload that takes that type. Both overloads read only the first row, hand it
 * to Fetch to load every property, and throw if no row comes back. The internal reader constructor
 * calls the same Fetch, so list classes can build items from rows they are already reading. Every
 * date getter passes the stored value through Function.ToLocalTime on each read, so the field
 * keeps the value the reader returned.
 */
#region << Imports >>

using System;
using System.Security;
using System.Data;

using Csla;
using FASTER.Application.Common;

#endregion << Imports >>

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class PersonCertificationInfo : ReadOnlyBase<PersonCertificationInfo>
    {
        #region Property

        /// <summary>
        /// Each property is registered once per type with a display name, and its value lives in
        /// the CSLA field manager. The public getter has no setter, so the value can only be set
        /// through LoadProperty in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> PersonCertificationIDProperty =
            RegisterProperty<int>(typeof(PersonCertificationInfo), new PropertyInfo<int>("PersonCertificationID", "Person Certification ID"));
        public int PersonCertificationID
        {
            get { return GetProperty(PersonCertificationIDProperty); }
        }


        private static readonly PropertyInfo<int> CertificationIDProperty =
            RegisterProperty<int>(typeof(PersonCertificationInfo), new PropertyInfo<int>("CertificationID", "Certification ID"));
        public int CertificationID
        {
            get { return GetProperty(CertificationIDProperty); }
        }

        private static readonly PropertyInfo<int> PersonIDProperty =
            RegisterProperty<int>(typeof(PersonCertificationInfo), new PropertyInfo<int>("PersonID", "Person ID"));
        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
        }

        private static readonly PropertyInfo<string> PersonFirstNameProperty =
            RegisterProperty<string>(typeof(PersonCertificationInfo), new PropertyInfo<string>("PersonFirstName", "Person First Name"));
        public string PersonFirstName
        {
            get { return GetProperty(PersonFirstNameProperty); }
        }

        private static readonly PropertyInfo<string> PersonLastNameProperty =
            RegisterProperty<string>(typeof(PersonCertificationInfo), new PropertyInfo<string>("PersonLastName", "Person Last Name"));
        public string PersonLastName
        {
            get { return GetProperty(PersonLastNameProperty); }
        }

        /// <summary>
        /// No column maps to this property. Fetch builds it from the first and last name after
        /// loading both.
        /// </summary>
        private static readonly PropertyInfo<string> PersonFullNameProperty =
            RegisterProperty<string>(typeof(PersonCertificationInfo), new PropertyInfo<string>("PersonFullName", "Person Full Name"));
        public string PersonFullName
        {
            get { return GetProperty(PersonFullNameProperty); }
        }

        private static readonly PropertyInfo<string> CertificationNameProperty =
            RegisterProperty<string>(typeof(PersonCertificationInfo), new PropertyInfo<string>("CertificationName", "Certification Name"));
        public string CertificationName
        {
            get { return GetProperty(CertificationNameProperty); }
        }

        private static readonly PropertyInfo<DateTime> CertificationDateProperty =
            RegisterProperty<DateTime>(typeof(PersonCertificationInfo), new PropertyInfo<DateTime>("CertificationDate", "Certification Date"));
        public DateTime CertificationDate
        {
            // The conversion runs on every get, so callers never see the raw stored value. Code
            // that needs the stored value must use ReadProperty inside the class.
            get { return Function.ToLocalTime(GetProperty(CertificationDateProperty)); }
        }

        /// <summary>
        /// Unlike most properties here, this one is registered through a lambda and exposed
        /// publicly. It has a private setter that Fetch uses; the setter just forwards to
        /// LoadProperty.
        /// </summary>
        public static readonly PropertyInfo<string> FileExtensionProperty =
            RegisterProperty<string>(c => c.FileExtension);
        public string FileExtension
        {
            get { return GetProperty(FileExtensionProperty); }
            private set { LoadProperty(FileExtensionProperty, value); }
        }

        public static readonly PropertyInfo<string> FileNameProperty =
            RegisterProperty<string>(c => c.FileName);
        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
            private set { LoadProperty(FileNameProperty, value); }
        }

        /// <summary>
        /// This stays at its default of null when the Certificate column is DBNull, because Fetch
        /// skips the load in that case.
        /// </summary>
        public static readonly PropertyInfo<byte[]> CertificateProperty =
           RegisterProperty<byte[]>(c => c.Certificate);
        public byte[] Certificate
        {
            get { return GetProperty(CertificateProperty); }
            private set { LoadProperty(CertificateProperty, value); }
        }

        /// <summary>
        /// This is nullable because Fetch reads the column with GetNullableDateTime. The nullable
        /// value goes through Function.ToLocalTime like the other dates.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> ExpiryDateProperty =
            RegisterProperty<DateTime?>(typeof(PersonCertificationInfo), new PropertyInfo<DateTime?>("ExpiryDate", "Expiry Date"));
        public DateTime? ExpiryDate
        {
            get { return Function.ToLocalTime(GetProperty(ExpiryDateProperty)); }
        }


        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(PersonCertificationInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(PersonCertificationInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(PersonCertificationInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(PersonCertificationInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// This is read with GetNullableInt32, so rows without a technician give null instead of a
        /// number.
        /// </summary>
        private static readonly PropertyInfo<int?> TechnicianIDProperty =
            RegisterProperty<int?>(c => c.TechnicianID);
        public int? TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }

        /// <summary>
        /// Both shift times are nullable and converted to local time on read, the same way
        /// ExpiryDate is.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> LaborShiftStartTimeProperty =
            RegisterProperty<DateTime?>(c => c.LaborShiftStartTime);
        public DateTime? LaborShiftStartTime
        {
            get { return Function.ToLocalTime(GetProperty(LaborShiftStartTimeProperty)); }
        }

        private static readonly PropertyInfo<DateTime?> LaborShiftEndTimeProperty =
            RegisterProperty<DateTime?>(c => c.LaborShiftEndTime);
        public DateTime? LaborShiftEndTime
        {
            get { return Function.ToLocalTime(GetProperty(LaborShiftEndTimeProperty)); }
        }

        #endregion Property

        #region << Constructor >>
        /// <summary>
        /// Initializes a new instance of the PersonCertificationInfo class.
        /// </summary>
        private PersonCertificationInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// The caller has already advanced the reader to a row. This constructor maps only that
        /// current row and makes no data portal call of its own. PersonCertificationInfoList uses
        /// it for each row it reads.
        /// </summary>
        internal PersonCertificationInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion << Constructor >>

        #region Factory Methods
        /// <summary>
        /// This always returns true as written, so the SecurityException checks in the factories
        /// below never fire.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Passing a bare int makes the DataPortal call DataPortal_Fetch(int), which looks up the
        /// record by its PersonCertificationID.
        /// </summary>
        public static PersonCertificationInfo GetInfo(int personCertificationID)
        {
            if (!PersonCertificationInfo.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonCertificationInfo"));

            return DataPortal.Fetch<PersonCertificationInfo>(personCertificationID);
        }

        /// <summary>
        /// The two IDs are wrapped in Criteria so the DataPortal chooses the Criteria overload
        /// instead of the int one.
        /// </summary>
        public static PersonCertificationInfo GetInfo(int personID, int certificationID)
        {
            if (!PersonCertificationInfo.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonCertificationInfo"));

            return DataPortal.Fetch<PersonCertificationInfo>(new Criteria(personID, certificationID));
        }

        /// <summary>
        /// Only the first row is used; any further rows the procedure returns are ignored. An empty
        /// result throws DataPortalException instead of returning an object with empty values.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // The nested using blocks dispose the reader, then the command, then the connection
            // manager, even when Fetch or the throw leaves the block early.
            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.PersonCertificationGet"))
                {
                    cmd.Parameters.Add(ccm.CreateParameter("@p_PersonCertificationID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.PersonCertificationInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// The criteria object is marked Serializable because the DataPortal may serialize criteria
        /// when it sends them to the data access side.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _personID;
            private readonly int _certificationID;

            public int PersonID { get { return _personID; } }
            public int CertificationID { get { return _certificationID; } }

            public Criteria(int personID, int certificationID)
            {
                _personID = personID;
                _certificationID = certificationID;
            }
        }

        /// <summary>
        /// This calls the same procedure as the ID lookup but sends person and certification
        /// parameters instead. As before, it takes the first row or throws.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.PersonCertificationGet"))
                {
                    cmd.Parameters.Add(ccm.CreateParameter("@p_PersonID", criteria.PersonID));
                    cmd.Parameters.Add(ccm.CreateParameter("@p_CertificationID", criteria.CertificationID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.PersonCertificationInfoGet, this);
                    }
                }
            }
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Maps the current reader row onto the properties with LoadProperty, which sets values
        /// directly. The order matters in one place: the full name is built with ReadProperty from
        /// the first and last names loaded just before it. For example, "Ana" and "Ruiz" give "Ana
        /// Ruiz". If either part were null, string.Format would render it as empty, leaving a stray
        /// space.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PersonCertificationIDProperty, dr.GetInt32("PersonCertificationID"));
            LoadProperty(CertificationIDProperty, dr.GetInt32("CertificationID"));
            LoadProperty(PersonIDProperty, dr.GetInt32("PersonID"));
            LoadProperty(PersonFirstNameProperty, dr.GetString("FirstName"));
            LoadProperty(PersonLastNameProperty, dr.GetString("LastName"));
            LoadProperty(PersonFullNameProperty, string.Format("{0} {1}", ReadProperty(PersonFirstNameProperty), ReadProperty(PersonLastNameProperty)));
            LoadProperty(CertificationNameProperty, dr.GetString("CertificationName"));
            LoadProperty(CertificationDateProperty, dr.GetDateTime("CertificationDate"));

            // These two go through the private setters, which call LoadProperty, so the result is
            // the same as loading them directly.
            FileName = dr.GetNullableString("FileName");
            FileExtension = dr.GetNullableString("FileExtension");

            // The column is checked against DBNull first, because casting DBNull.Value to byte[]
            // would throw InvalidCastException.
            if (dr["Certificate"] != DBNull.Value)
            {
                LoadProperty(CertificateProperty, (byte[])dr["Certificate"]);
            }

            LoadProperty(ExpiryDateProperty, dr.GetNullableDateTime("ExpiryDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));

            // The technician and labor shift columns are all read with the nullable accessors, so
            // missing values load as null instead of failing.
            LoadProperty(TechnicianIDProperty, dr.GetNullableInt32("TechnicianID"));
            LoadProperty(LaborShiftStartTimeProperty, dr.GetNullableDateTime("LaborShiftStartTime"));
            LoadProperty(LaborShiftEndTimeProperty, dr.GetNullableDateTime("LaborShiftEndTime"));
        }
        #endregion
    }
}
