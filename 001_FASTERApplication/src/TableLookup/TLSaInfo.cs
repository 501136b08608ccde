/*
 * Provides read-only Sa rows from the same faster.TLSaGet procedure that TLSa uses, plus a list of
 * them. GetInfo passes a key through the data portal to DataPortal_Fetch(int), and list rows are
 * built with the internal reader constructor; both paths end in Fetch, which also composes the
 * display string SaEx and reads Component. TLSaInfoList loads every row the procedure returns. Its
 * bool overload keeps only rows whose IsObsolete equals the argument, filtering in memory rather
 * than in the query.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Sa information.
    /// </summary>
    [Serializable]
    public class TLSaInfo : ReadOnlyBase<TLSaInfo>
    {
        #region " Properties "
        /// <summary>
        /// Descriptors are public here, unlike in TLSa, so code outside the class can reference
        /// them.
        /// </summary>
        public static readonly PropertyInfo<int> SaIDProperty =
            RegisterProperty<int>(typeof(TLSaInfo),
                                  new PropertyInfo<int>("SaID", "Sa ID"));
        public static readonly PropertyInfo<string> SaProperty =
            RegisterProperty<string>(typeof(TLSaInfo),
                                     new PropertyInfo<string>("Sa", "Sa"));
        public static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLSaInfo),
                                   new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public static readonly PropertyInfo<bool> IsUseCurrentProperty =
            RegisterProperty<bool>(C => C.IsUseCurrent);
        /// <summary>
        /// Display value built in Fetch from SaID and Sa; no column of its own is read for it.
        /// </summary>
        public static readonly PropertyInfo<string> SaExProperty =
            RegisterProperty<string>(typeof(TLSaInfo),
                                     new PropertyInfo<string>("SaEx", "Sa Extended"));
        /// <summary>
        /// Component is the only string field read with GetNullableString; Sa uses GetString.
        /// </summary>
        public static readonly PropertyInfo<string> ComponentProperty =
           RegisterProperty<string>(c => c.Component);
        /// <summary>
        /// Gets the Sa ID.
        /// </summary>
        /// <value>The Sa ID.</value>
        public int SaID
        {
            get { return GetProperty<int>(SaIDProperty); }
        }
        /// <summary>
        /// Gets the Sa.
        /// </summary>
        /// <value>The Sa.</value>
        public string Sa
        {
            get { return GetProperty<string>(SaProperty); }
        }
        /// <summary>
        /// Gets the Is Obsolete.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
        }
        /// <summary>
        /// Gets the Is Use Current.
        /// </summary>
        /// <value>The Is Use Current.</value>
        public bool IsUseCurrent
        {
            get { return GetProperty<bool>(IsUseCurrentProperty); }
        }
        /// <summary>
        /// Gets the Sa Ex Value.
        /// </summary>
        /// <value>The Sa Ex Value.</value>
        public string SaEx
        {
            get { return GetProperty<string>(SaExProperty); }
        }

        public string Component
        {
            get { return GetProperty<string>(ComponentProperty); }

        }
        #endregion
        #region " Constructors "
        /// <summary>
        /// Private so instances come from GetInfo or from TLSaInfoList through the data portal.
        /// </summary>
        private TLSaInfo()
        {
            //require use of factory methods
        }
        /// <summary>
        /// Internal so TLSaInfoList can build one item per reader row without another database
        /// call. Nothing marks it old because this read-only type has no save path.
        /// </summary>
        internal TLSaInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion
        #region " IEditableBusinessObject "
        /// <summary>
        /// Returns the Id value.
        /// </summary>
        protected override object GetIdValue()
        {
            // Identity is the key SaID.
            return ReadProperty<int>(SaIDProperty);
        }
        #endregion
        #region " Authorization Rules "
        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can get object]; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region " Factory Methods "

        /// <summary>
        /// This methods returns Sa information.
        /// </summary>
        /// <param name="saID">Sa ID</param>
        /// <returns></returns>
        public static TLSaInfo GetInfo(int saID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLSaInfo"));
            // Reaches DataPortal_Fetch(int); a key with no row throws with the TLSaInfoGet message
            // rather than returning an empty object.
            return DataPortal.Fetch<TLSaInfo>(new object[] { saID });
        }
        #endregion

        #region " Data Access "

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSaGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SaID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLSaInfoGet, this);
                        }
                    }
                }
            }
        }
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(SaIDProperty, dr.GetInt32("SaID"));
            LoadProperty<string>(SaProperty, dr.GetString("Sa"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty<bool>(IsUseCurrentProperty, dr.GetBoolean("IsUseCurrent"));
            // Example: SaID 12 and Sa "ABC" give SaEx "12 [ABC]". This relies on both fields being
            // loaded by the lines above.
            LoadProperty<string>(SaExProperty, string.Format("{0} [{1}]", ReadProperty<int>(SaIDProperty), ReadProperty<string>(SaProperty)));
            LoadProperty<string>(ComponentProperty, dr.GetNullableString("Component"));
        }
        #endregion
    }

    #region " TLSaInfoList "
    /// <summary>
    /// List of Sa information.
    /// </summary>
    [Serializable]
    public class TLSaInfoList : ReadOnlyListBase<TLSaInfoList, TLSaInfo>
    {
        #region " Constructors "
        /// <summary>
        /// Private so lists come from GetInfoList through the data portal.
        /// </summary>
        private TLSaInfoList()
        {
            //require use of factory methods
        }
        #endregion

        #region " Authorization Rules "
        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can get object]; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region " Factory Methods "

        /// <summary>
        /// This methods returns a list of Sa information.
        /// </summary>
        /// <returns></returns>
        public static TLSaInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLSaInfoList"));
            // Reaches the parameterless DataPortal_Fetch, which keeps every row returned.
            return DataPortal.Fetch<TLSaInfoList>();
        }
        public static TLSaInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLSaInfoList"));
            // Reaches DataPortal_Fetch(bool); for example, false returns only rows whose
            // IsObsolete is false.
            return DataPortal.Fetch<TLSaInfoList>(new object[] { isObsolete });
        }
        #endregion

        #region " Data Access "
        private void DataPortal_Fetch()
        {
            // List-changed events are off and the list is writable only while rows are added; both
            // are restored afterwards, so consumers see one finished, read-only list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSaGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each row becomes one TLSaInfo; an empty result gives an empty list, not
                        // an error.
                        while (dr.Read())
                        {
                            Add(new TLSaInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Calls the procedure with no parameters, like the other overload, and decides per row
        /// what to keep.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSaGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // IsObsolete is read from the reader before an item is built, so
                            // skipped rows never create a TLSaInfo.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                Add(new TLSaInfo(dr));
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
}
