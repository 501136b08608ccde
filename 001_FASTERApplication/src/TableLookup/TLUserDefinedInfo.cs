/*
 * Read-only record for one user-defined lookup entry, filled from a row of the TLUserDefinedGetAll
 * procedure. GetInfo fetches a single entry by ID through the data portal. The internal reader
 * constructor lets TLUserDefinedInfoList build one instance per row. Both paths go through Fetch,
 * which maps the columns and keeps SQL nulls in the two numeric fields as null.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using Csla;
    using Csla.Data;
    using Common = FASTER.Application.Common;
    using CommonExceptionLogger = FASTER.Application.Common.CommonExceptionLogger;
    using System.Data;
    using System.Security;
    using Csla.Security;
    using Csla.Silverlight;
    using System.Linq.Expressions;

    [Serializable()]
    public class TLUserDefinedInfo : ReadOnlyBase<TLUserDefinedInfo>
    {
        #region Business Methods
        public static readonly PropertyInfo<int> UserDefinedIDProperty = RegisterProperty<int>(c => c.UserDefinedID);
        public int UserDefinedID
        {
            get { return GetProperty(UserDefinedIDProperty); }
            private set { LoadProperty(UserDefinedIDProperty, value); }
        }

        public static readonly PropertyInfo<string> UserCodeProperty = RegisterProperty<string>(c => c.UserCode);
        public string UserCode
        {
            get { return GetProperty(UserCodeProperty); }
            private set { LoadProperty(UserCodeProperty, value); }
        }

        public static readonly PropertyInfo<string> UserTypeProperty = RegisterProperty<string>(c => c.UserType);
        public string UserType
        {
            get { return GetProperty(UserTypeProperty); }
            private set { LoadProperty(UserTypeProperty, value); }
        }

        public static readonly PropertyInfo<string> UserIndexProperty = RegisterProperty<string>(c => c.UserIndex);
        public string UserIndex
        {
            get { return GetProperty(UserIndexProperty); }
            private set { LoadProperty(UserIndexProperty, value); }
        }

        public static readonly PropertyInfo<string> Description1Property = RegisterProperty<string>(c => c.Description1);
        public string Description1
        {
            get { return GetProperty(Description1Property); }
            private set { LoadProperty(Description1Property, value); }
        }

        public static readonly PropertyInfo<string> Description2Property = RegisterProperty<string>(c => c.Description2);
        public string Description2
        {
            get { return GetProperty(Description2Property); }
            private set { LoadProperty(Description2Property, value); }
        }

        /// <summary>
        /// Both numeric values are nullable, so a null in the database column can stay null instead
        /// of becoming 0.
        /// </summary>
        public static readonly PropertyInfo<decimal?> Numeric1Property = RegisterProperty<decimal?>(c => c.Numeric1);
        public decimal? Numeric1
        {
            get { return GetProperty(Numeric1Property); }
            private set { LoadProperty(Numeric1Property, value); }
        }

        public static readonly PropertyInfo<decimal?> Numeric2Property = RegisterProperty<decimal?>(c => c.Numeric2);
        public decimal? Numeric2
        {
            get { return GetProperty(Numeric2Property); }
            private set { LoadProperty(Numeric2Property, value); }
        }

        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            private set { LoadProperty(IsObsoleteProperty, value); }
        }


        private TLUserDefinedInfo() { /* require use of factory method */ }


        /// <summary>
        /// The caller owns the reader and must have advanced it to a row already; this constructor
        /// only maps the current row and does not call Read.
        /// </summary>
        internal TLUserDefinedInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// This returns the user-defined ID as the object's identity value for the base class, so
        /// two instances loaded from the same row share one identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return (this.ReadProperty(UserDefinedIDProperty));
        }

        #endregion



        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLUserDefinedInfo GetInfo(int userDefinedID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLUserDefinedInfo"));

            return DataPortal.Fetch<TLUserDefinedInfo>(userDefinedID);
        }
        
        /// <summary>
        /// This calls TLUserDefinedGetAll with the requested ID and loads only the first returned
        /// row; when no row comes back, every property keeps its default.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (Common.ZennotiaConnectionManager mgr = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (Common.CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUserDefinedGetAll"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserDefinedID", criteria));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        #endregion
        
        
        #region  Data Access


        /// <summary>
        /// SafeDataReader returns an empty string for a null text column, so the string properties
        /// come back as empty strings rather than null.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            this.UserDefinedID = rdr.GetInt32("UserDefinedID");
            this.UserCode = rdr.GetString("UserCode");
            this.UserType = rdr.GetString("UserType");
            this.UserIndex = rdr.GetString("UserIndex");
            this.Description1 = rdr.GetString("Description1");
            this.Description2 = rdr.GetString("Description2");

            // The explicit null check keeps Numeric1 null for a null column; without it,
            // GetDecimal on SafeDataReader would yield 0, and a missing value could not be told
            // apart from a real zero.
            if (!rdr.IsDBNull("Numeric1"))
                this.Numeric1 = rdr.GetDecimal("Numeric1");

            if (!rdr.IsDBNull("Numeric2"))
                this.Numeric2 = rdr.GetDecimal("Numeric2");

            this.IsObsolete = rdr.GetBoolean("IsObsolete");
            }

        #endregion
    }
}
