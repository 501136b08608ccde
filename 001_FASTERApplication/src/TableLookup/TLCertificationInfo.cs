/*
 * Provides read-only certification lookups. TLCertificationInfo holds one certification row plus
 * its list of linked certification classes, and TLCertificationInfoList collects those items.
 * Every path calls the faster.TLCertificationGet procedure through a multi-tenant connection
 * manager and maps each row with Fetch. Because Fetch itself calls
 * TLCertificationCertificationClassInfoList.GetInfoList with the row's ID, each item triggers one
 * further data portal fetch. A list of N certifications therefore makes N child fetches, each
 * while the outer reader is still open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Security.Principal;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// One certification row. Instances come from GetInfo or from the internal reader constructor
    /// used by the list.
    /// </summary>
    [Serializable()]
    public class TLCertificationInfo : ReadOnlyBase<TLCertificationInfo>
    {
        #region Properties

        private readonly static PropertyInfo<int> CertificationIDProperty = RegisterProperty<int>(c => c.CertificationID, "Certification ID");
        public int CertificationID
        {
            get { return GetProperty(CertificationIDProperty); }
        }
        private readonly static PropertyInfo<string> CertificationNameProperty = RegisterProperty<string>(c => c.CertificationName, "Certification Name");
        public string CertificationName
        {
            get { return GetProperty(CertificationNameProperty); }
        }
        private readonly static PropertyInfo<string> CertificationDescProperty = RegisterProperty<string>(c => c.CertificationDesc, "Certification Description");
        public string CertificationDesc
        {
            get { return GetProperty(CertificationDescProperty); }
        }
        private readonly static PropertyInfo<int> ValidationProperty = RegisterProperty<int>(c => c.Validation, "Validation");
        public int Validation
        {
            get { return GetProperty(ValidationProperty); }
        }
        private readonly static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete, "Is Obsolete");
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }
        /// <summary>
        /// Child list of certification classes for this certification, loaded during Fetch and
        /// exposed only through the getter.
        /// </summary>
        private readonly static PropertyInfo<TLCertificationCertificationClassInfoList> CertificationCertificationClassListProperty = RegisterProperty<TLCertificationCertificationClassInfoList>(c => c.CertificationCertificationClassList, "Certification Certification Class List");
        public TLCertificationCertificationClassInfoList CertificationCertificationClassList
        {
            get { return GetProperty(CertificationCertificationClassListProperty); }
        }

        #endregion // Properties

        #region Constructor\Initializer

        private TLCertificationInfo()
        { /* Require use of factory methods */ }

        internal TLCertificationInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion // Constructor\Initializer

        #region Identity

        protected override object GetIdValue()
        {
            return ReadProperty(CertificationIDProperty);
        }

        #endregion // Identity

        #region Authorization

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion // Authorization

        #region Factory Methods

        public static TLCertificationInfo GetInfo(int certificationID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCertificationInfo"));

            return DataPortal.Fetch<TLCertificationInfo>(new object[] {
                 certificationID });
        }

        #endregion // Factory Methods

        #region Data Access

        /// <summary>
        /// Reached from GetInfo. A missing row raises DataPortalException rather than returning an
        /// empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
              using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCertificationGet"))
              {
                cmd.Parameters.Add(mgr.CreateParameter("@p_CertificationID", criteria));

                using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                {
                  if (rdr.Read())
                  {
                    Fetch(rdr);
                  }
                  else
                  throw new DataPortalException(ExceptionResources.TLCertificationInfoGet, this);
                }  
              }
            }
        }

        /// <summary>
        /// The ID must be loaded before the child list, because the GetInfoList call reads it back
        /// through ReadProperty.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(CertificationIDProperty, rdr.GetInt32("CertificationID"));
            LoadProperty(CertificationNameProperty, rdr.GetString("CertificationName"));
            LoadProperty(CertificationDescProperty, rdr.GetString("CertificationDesc"));
            LoadProperty(ValidationProperty, rdr.GetInt32("Validation"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(CertificationCertificationClassListProperty, TLCertificationCertificationClassInfoList.GetInfoList(ReadProperty(CertificationIDProperty)));
        }

        #endregion // Data Access
    }

    /// <summary>
    /// Read-only collection of TLCertificationInfo items, each carrying its own child class list.
    /// </summary>
    [Serializable()]
    public class TLCertificationInfoList : ReadOnlyListBase<TLCertificationInfoList, TLCertificationInfo>
    {
        #region Constructor\Initializer

        private TLCertificationInfoList()
        { /* Require use of factory methods */ }

        #endregion // Constructor\Initializer

        #region Authorization

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion // Authorization

        #region Factory Methods

        /// <summary>
        /// Both overloads check CanGetObject, which always returns true, and the argument selects
        /// the DataPortal_Fetch overload: none, or a bool.
        /// </summary>
        public static TLCertificationInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCertificationInfoList"));

            return DataPortal.Fetch<TLCertificationInfoList>();
        }
        public static TLCertificationInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCertificationInfoList"));

            return DataPortal.Fetch<TLCertificationInfoList>(new object[]{
                 isObsolete});
        }

        #endregion // Factory Methods

        #region Data Access

        /// <summary>
        /// Events are suppressed and the read-only lock is lifted while rows are added, then both
        /// are restored. The procedure is called without parameters, and every returned row becomes
        /// one item, with its child list fetched during construction.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
              using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCertificationGet"))
              {

                using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                {
                  while (rdr.Read())
                  {
                    this.Add(new TLCertificationInfo(rdr));
                  }
                }
              }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCertificationGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_isObsolete", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            this.Add(new TLCertificationInfo(rdr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion // Data Access
    }
}
