using System;
using System.Data;
using System.Security.Permissions;
using Csla;
using FASTER.Application.Common;


namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLTaxLineInfo (read only object).<br/>
    /// This is a generated <see cref="TLTaxLineInfo"/> business object.
    /// This class is a root object.
    /// </summary>
    /// <remarks>
    /// The data source is the Stored Procedures
    /// </remarks>
    [Serializable()]
    public partial class TLTaxLineInfo : ReadOnlyBase<TLTaxLineInfo>
    {

        #region " Properties "

        private static PropertyInfo<int> TaxLineIDProperty = RegisterProperty<int>(typeof(TLTaxLineInfo), new PropertyInfo<int>("TaxLineID", "TaxLine ID"));
        /// <summary>
        /// TaxLine ID
        /// </summary>
        /// <value>The TaxLine ID.</value>
        public int TaxLineID
        {
            get { return GetProperty<int>(TaxLineIDProperty); }
        }

        private static PropertyInfo<string> TaxLineNameProperty = RegisterProperty<string>(typeof(TLTaxLineInfo), new PropertyInfo<string>("TaxLineName", "TaxLine  Name"));
        /// <summary>
        /// TaxLine Name
        /// </summary>
        /// <value>The TaxLine Name.</value>
        public string TaxLineName
        {
            get { return GetProperty(TaxLineNameProperty); }
        }

        private static PropertyInfo<string> TaxLineDescProperty = RegisterProperty<string>(typeof(TLTaxLineInfo), new PropertyInfo<string>("TaxLineDesc", "TaxLine Description"));
        /// <summary>
        /// TaxLine Description
        /// </summary>
        /// <value>The TaxLine Description.</value>
        public string TaxLineDesc
        {
            get { return GetProperty(TaxLineDescProperty); }
        }

        private static PropertyInfo<string> TaxLineDescExProperty = RegisterProperty<string>(typeof(TLTaxLineInfo), new PropertyInfo<string>("TaxLineDescEx", "TaxLine With Description"));
        /// <summary>
        /// TaxLine With Description 
        /// </summary>
        /// <value>The TaxLine With Description .</value>
        public string TaxLineDescEx
        {
            get { return GetProperty(TaxLineDescExProperty); }
        }


        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLTaxLineInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Obsoleted status
        /// </summary>
        /// <value>The status</value>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
        }

        #endregion

        #region "Factory Methods"

        private TLTaxLineInfo() { /* Require use of factory methods */ }

        /// <summary>
        /// Builds an item from an open reader that the caller positions on a row.
        /// </summary>
        internal TLTaxLineInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }


        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a <see cref="TLTaxLineInfo"/> object by ID.
        /// </summary>
        /// <param name="taxLineID">By TaxLine ID criteria.</param>
        /// <returns>A <see cref="TLTaxLineInfo"/> object.</returns>
        public static TLTaxLineInfo GetInfo(int taxLineID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTaxLineInfo"));

            // The ID is wrapped in an object array for the data portal call; it resolves to
            // DataPortal_Fetch(int) below.
            return DataPortal.Fetch<TLTaxLineInfo>(new object[] { taxLineID });
        }

        #region "Old Database Operations"
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxLineGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLineID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; a missing row throws, so no empty object is
                        // returned.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLTaxLineGet, this);
                    }
                }
            }
        }
        #endregion
        private void Fetch(NullableDataReader dr)
        {
            // Value properties
            LoadProperty(TaxLineIDProperty, dr.GetInt32("TaxLineID"));
            // The column is named "TaxLine", not "TaxLineName".
            LoadProperty(TaxLineNameProperty, dr.GetString("TaxLine"));
            LoadProperty(TaxLineDescProperty, dr.GetString("TaxLineDesc"));
            // Description comes first, then the name in brackets: description "Sales" with name
            // "ST1" gives "Sales [ST1]". This must run after both are loaded.
            LoadProperty(TaxLineDescExProperty, string.Format("{0} [{1}]", ReadProperty(TaxLineDescProperty), ReadProperty(TaxLineNameProperty)));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }
        #endregion

        #region "ID Value"

        /// <summary>
        /// CSLA uses this value for equality, so items with the same TaxLineID compare equal.
        /// </summary>
        protected override object GetIdValue()
        {
            return TaxLineID;
        }

        #endregion

    }
}
