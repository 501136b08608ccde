/*
 * Read-only acquire-type record fetched by ID, by name, or by name with an optional obsolete
 * filter; it also exposes a display string that joins ID and name. Each GetInfo overload passes a
 * different criteria type to the data portal, which runs the DataPortal_Fetch overload whose
 * parameter type matches. All three use the same get procedure and share Fetch to load the first
 * row. The internal reader constructor lets a list build items from rows it is already reading.
 */
using System;
using Csla;
using System.Data.SqlClient;
using Csla.Data;
using System.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLAcquireTypeInfo : Csla.ReadOnlyBase<TLAcquireTypeInfo>
    {
        #region " Property Registration "

        private static readonly PropertyInfo<int> AcquireTypeIDProperty = RegisterProperty<int>(typeof(TLAcquireTypeInfo), new PropertyInfo<int>("AcquireTypeID", "Acquire Type ID"));
        private static readonly PropertyInfo<string> AcquireTypeProperty = RegisterProperty<string>(typeof(TLAcquireTypeInfo), new PropertyInfo<string>("AcquireType", "Acquire Type"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAcquireTypeInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<string> AcquireTypeExProperty = RegisterProperty<string>(typeof(TLAcquireTypeInfo), new PropertyInfo<string>("AcquireTypeEx", "Acquire Type Extended"));

        #endregion

        #region " Properties "

        public int AcquireTypeID
        {
            get { return GetProperty(AcquireTypeIDProperty); }
        }

        public string AcquireType
        {
            get { return GetProperty(AcquireTypeProperty); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        public string AcquireTypeEx
        {
            get { return GetProperty(AcquireTypeExProperty); }
        }

        #endregion

        #region " Criteria "

        /// <summary>
        /// Carries the name and a nullable obsolete flag together through the portal. A null flag
        /// accepts a record whatever its obsolete state.
        /// </summary>
        [Serializable()]
        private class Criteria : CriteriaBase<Criteria>
        {
            public static readonly PropertyInfo<string> AcquireTypeProperty = RegisterProperty<string>(c => c.AcquireType);
            public string AcquireType
            {
                get { return ReadProperty(AcquireTypeProperty); }
                set { LoadProperty(AcquireTypeProperty, value); }
            }

            public static readonly PropertyInfo<bool?> IsObsoleteProperty = RegisterProperty<bool?>(c => c.IsObsolete);
            public bool? IsObsolete
            {
                get { return ReadProperty(IsObsoleteProperty); }
                set { LoadProperty(IsObsoleteProperty, value); }
            }
        }

        #endregion

        #region " Authorization Rules and Required Permissions "

        private TLAcquireTypeInfo() { /* Require use of factory methods */ }

        /// <summary>
        /// Loads from the caller's current row without advancing the reader, for use when a list
        /// iterates the rows itself.
        /// </summary>
        internal TLAcquireTypeInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region " Factory Methods "

        protected override object GetIdValue() { return ReadProperty(AcquireTypeIDProperty); }

        /// <summary>
        /// Returns true unconditionally, so the permission check in the ID lookup cannot throw as
        /// written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLAcquireTypeInfo GetInfo(int acquireTypeID)
        {
            if (!CanGetObject()) { throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLAcquireTypeInfo")); }
            return Csla.DataPortal.Fetch<TLAcquireTypeInfo>(acquireTypeID);
        }

        /// <summary>
        /// Passing a string makes the portal run the name-based fetch.
        /// </summary>
        public static TLAcquireTypeInfo GetInfo(string acquireType)
        {
            return Csla.DataPortal.Fetch<TLAcquireTypeInfo>(acquireType);
        }

        public static TLAcquireTypeInfo GetInfo(string acquireType, bool? isObsolete)
        {
            var criteria = new Criteria() { AcquireType = acquireType, IsObsolete = isObsolete };
            return Csla.DataPortal.Fetch<TLAcquireTypeInfo>(criteria);
        }

        /// <summary>
        /// Looks up a record by ID. Only the first row is used, and if no row comes back a
        /// DataPortalException is raised.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquireTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireTypeID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else { throw new Csla.DataPortalException(ExceptionResources.TLAcquireTypeInfoGet, this); }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a record by name through the same procedure, passing the name parameter instead
        /// of the ID.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquireTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireType", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else { throw new Csla.DataPortalException(ExceptionResources.TLAcquireTypeInfoGet, this); }
                    }
                }
            }
        }

        /// <summary>
        /// Reads only the first row for the name. When a flag is given, a row whose obsolete state
        /// differs raises the same exception as a missing row, so callers cannot tell the two
        /// apart. For example, flag false against a stored obsolete record throws.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquireTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireType", criteria.AcquireType));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            //** If IsObsolete is given the record must match it **
                            if (criteria.IsObsolete.HasValue)
                            {
                                bool isObsolete = rdr.GetBoolean("IsObsolete");
                                if (isObsolete.Equals(criteria.IsObsolete.Value)) { Fetch(rdr); }
                                else { throw new Csla.DataPortalException(ExceptionResources.TLAcquireTypeInfoGet, this); }
                            }
                            else { Fetch(rdr); }
                        }
                        else { throw new Csla.DataPortalException(ExceptionResources.TLAcquireTypeInfoGet, this); }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AcquireTypeIDProperty, rdr.GetInt32("AcquireTypeID"));
            LoadProperty(AcquireTypeProperty, rdr.GetString("AcquireType"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // The display text is the ID followed by the name in brackets: ID 4 and name Lease
            // give 4 [Lease]. It is built last because it reads the two properties just loaded.
            LoadProperty(AcquireTypeExProperty, String.Format("{0} [{1}]", ReadProperty(AcquireTypeIDProperty), ReadProperty(AcquireTypeProperty)));
        }
        #endregion
    }
}
