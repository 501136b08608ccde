/*
 * Read-only view of one custom specification type row, loaded by ID or by exact name through the
 * same stored procedure. It also carries a display string that combines the ID and name. Each
 * GetInfo overload reaches the private DataPortal_Fetch whose parameter type matches its argument,
 * and both fetches fill the properties through the shared Fetch. The internal constructor lets the
 * list class build each item from its own reader row.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Custom Specification Type (read only object).<br/>
    /// This is a generated <see cref="TLCustomSpecTypeInfo"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a read only object.<br/>
    /// </remarks>
    [Serializable]
    public class TLCustomSpecTypeInfo : ReadOnlyBase<TLCustomSpecTypeInfo>
    {
        #region Constructors

        /// <summary>
        /// Private so instances come only from GetInfo or from the list's reader constructor.
        /// </summary>
        private TLCustomSpecTypeInfo()
        {
            /* Require use of factory methods */
        }
        
        /// <summary>
        /// Takes a reader already positioned on a row and does not advance it, leaving iteration to
        /// the caller; TLCustomSpecTypeInfoList calls this once per row.
        /// </summary>
        internal TLCustomSpecTypeInfo(NullableDataReader dr)
        { 
            Fetch(dr);
        }

        #endregion

        #region Properties and Methods

        #region Properties

        /// <summary>
        /// Gets the Custom Specification Type ID.
        /// </summary>
        /// <value>The Custom Specification Type ID.</value>
        public int CustomSpecTypeID
        {
            get { return GetProperty(CustomSpecTypeIDProperty); }
        }

        private static readonly PropertyInfo<int> CustomSpecTypeIDProperty =
        RegisterProperty<int>(typeof(TLCustomSpecTypeInfo),
        new PropertyInfo<int>("CustomSpecTypeID", "Custom Specification Type ID"));


        /// <summary>
        /// Gets the Custom Specification Type value.
        /// </summary>
        /// <value>The Custom Specification Type.</value>
        public string CustomSpecType
        {
            get { return GetProperty(CustomSpecTypeProperty); }
        }

        private static readonly PropertyInfo<string> CustomSpecTypeProperty =
        RegisterProperty<string>(typeof(TLCustomSpecTypeInfo),
        new PropertyInfo<string>("CustomSpecType", "Custom Specification Type"));
        
        /// <summary>
        /// Gets the Is Obsolete value.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty =
        RegisterProperty<bool>(typeof(TLCustomSpecTypeInfo),
        new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        
        /// <summary>
        /// Gets the Custom Specification Type Extended value.
        /// </summary>
        /// <value>The Custom Specification Type Extended.</value>
        public string CustomSpecTypeEx
        {
            get { return GetProperty(CustomSpecTypeExProperty); }
        }

        /// <summary>
        /// Not read from a column: Fetch derives it from the ID and name.
        /// </summary>
        private static readonly PropertyInfo<string> CustomSpecTypeExProperty =
        RegisterProperty<string>(typeof(TLCustomSpecTypeInfo),
        new PropertyInfo<string>("CustomSpecTypeEx", "Custom Specification Type Extended"));
        /* this results in a calculated property in fetch */
        

        protected override object GetIdValue()
        {
            // The database ID serves as the object's identity.
            return ReadProperty(CustomSpecTypeIDProperty);
        }
        
        #endregion Properties

        #region Authorization Rules

        /// <summary>
        /// Returns true as written, so neither GetInfo overload raises SecurityException.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static TLCustomSpecTypeInfo GetInfo(int customSpecTypeID)
        {
            if (!CanGetObject())
              throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCustomSpecTypeInfo")); 

            return DataPortal.Fetch<TLCustomSpecTypeInfo>(customSpecTypeID);
        }

        /// <summary>
        /// Looks the row up by name instead of ID; the string argument routes to
        /// DataPortal_Fetch(string).
        /// </summary>
        public static TLCustomSpecTypeInfo GetInfo(string customSpecType)
        {
            if (!CanGetObject()) 
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCustomSpecTypeInfo"));

            return DataPortal.Fetch<TLCustomSpecTypeInfo>(customSpecType); 
        }
        #endregion

        #region Data Access Portal

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCustomSpecTypeGet"))
                {
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_CustomSpecTypeID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A missing ID raises TLCustomSpecTypeInfoGet instead of returning an
                        // empty object.
                        if (dr.Read())
                            Fetch(dr);
                        else

                            throw new DataPortalException(ExceptionResources.TLCustomSpecTypeInfoGet, this);
                    }

                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCustomSpecTypeGet"))
                {
                    // Only the name parameter is sent, and the ID filter is left out.
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_CustomSpecType", criteria)); 

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first returned row is loaded; no row raises the same error as
                        // the ID lookup.
                        if (dr.Read())
                            Fetch(dr);
                        else

                            throw new DataPortalException(ExceptionResources.TLCustomSpecTypeInfoGet, this);
                    }

                }
            }
        }
        
        
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(CustomSpecTypeIDProperty, dr.GetInt32("CustomSpecTypeID"));
            LoadProperty(CustomSpecTypeProperty, dr.GetString("CustomSpecType"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Runs after the loads above because it reads them back; for example, ID 12 with name
            // Steel gives "12 [Steel]".
            LoadProperty(CustomSpecTypeExProperty, string.Format("{0} [{1}]", ReadProperty(CustomSpecTypeIDProperty), ReadProperty(CustomSpecTypeProperty)));
        }
        

        #endregion
        #endregion
    }
}
