/*
 * Read-only view of one replace-fund row, fetched by code through the data portal or built from a
 * reader row by the list class. Fetch loads the columns and adds a display string that combines
 * description and code; nothing can be changed after loading.
 */
using System;
using System.ComponentModel;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Data;

namespace FASTER.Application.TableLookup
{
    #region Business Object
    /// <summary>
    /// Implements the read-only business object TLReplaceFundInfo.
    /// </summary>
    [Serializable()]
    public class TLReplaceFundInfo : ReadOnlyBase<TLReplaceFundInfo>
    {
        #region Properties
        private static readonly PropertyInfo<int> ReplaceFundIDProperty = RegisterProperty<int>(typeof(TLReplaceFundInfo), new PropertyInfo<int>("ReplaceFundID", "Replace Fund ID"));
        public int ReplaceFundID
        {
            get { return GetProperty(ReplaceFundIDProperty); }
        }

        private static readonly PropertyInfo<string> ReplaceFundProperty = RegisterProperty<string>(typeof(TLReplaceFundInfo), new PropertyInfo<string>("ReplaceFund", "Replace Fund"));
        public string ReplaceFund
        {
            get { return GetProperty(ReplaceFundProperty); }
        }

        private static readonly PropertyInfo<string> ReplaceFundDescProperty = RegisterProperty<string>(typeof(TLReplaceFundInfo), new PropertyInfo<string>("ReplaceFundDesc", "Replace Fund Description"));
        public string ReplaceFundDesc
        {
            get { return GetProperty(ReplaceFundDescProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLReplaceFundInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Built in Fetch rather than read from a column: the description followed by the code in
        /// brackets.
        /// </summary>
        private static readonly PropertyInfo<string> ReplaceFundDescExProperty = RegisterProperty<string>(typeof(TLReplaceFundInfo), new PropertyInfo<string>("ReplaceFundDescEx", "Replace Fund Description Extended"));
        public string ReplaceFundDescEx
        {
            get { return GetProperty(ReplaceFundDescExProperty); }
        }

        #endregion
        #region Business Methods
        /// <summary>
        /// The code, not the numeric ID, is this object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ReplaceFundProperty);
        }
        private TLReplaceFundInfo()
        { /* require use of factory method */ }
        #endregion
        #region Data Access

        #region Access to Stored Procedures
        /// <summary>
        /// Always returns true, so GetInfo does not throw its SecurityException as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLReplaceFundInfo GetInfo(string replaceFund)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLReplaceFundInfo"));
            return DataPortal.Fetch<TLReplaceFundInfo>(replaceFund);
        }
        #endregion

        #region Fetch
        #region added
        /// <summary>
        /// Looks up one row by code; when no row comes back it raises a DataPortalException instead
        /// of returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLReplaceFundGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFund", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLReplaceFundInfoGet, this);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Used by the list class for each row; the caller must already have advanced the reader to
        /// a row.
        /// </summary>
        internal TLReplaceFundInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Reads the same core columns as the editable object but skips the SpecialUse fields and
        /// takes no checksum.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(ReplaceFundIDProperty, dr.GetInt32("ReplaceFundID"));
            LoadProperty(ReplaceFundProperty, dr.GetString("ReplaceFund"));
            LoadProperty(ReplaceFundDescProperty, dr.GetString("ReplaceFundDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // For example, description "Growth Fund" and code "GF01" give "Growth Fund [GF01]";
            // both must be loaded first because this line reads them back.
            LoadProperty(ReplaceFundDescExProperty, string.Format("{0} [{1}]", ReadProperty(ReplaceFundDescProperty), ReadProperty(ReplaceFundProperty)));
        }
        #endregion

        #endregion
    }
    #endregion
}
