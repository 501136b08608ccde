using System;
using System.Data;
using FASTER.Application.Common;
using Csla;
namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLEngineInfo : ReadOnlyBase<TLEngineInfo>
    {
        private static readonly PropertyInfo<int> EngineIDProperty = RegisterProperty<int>(typeof(TLEngineInfo), new PropertyInfo<int>("EngineID", "Engine ID"));
        /// <summary>
        /// Gets the Engine ID.
        /// </summary>
        /// <value>The Engine ID.</value>
        public int EngineID
        {
            get { return GetProperty<int>(EngineIDProperty); }
        }

        private static readonly PropertyInfo<string> EngineProperty = RegisterProperty<string>(typeof(TLEngineInfo), new PropertyInfo<string>("Engine", "Engine"));
        /// <summary>
        /// Gets the Engine value.
        /// </summary>
        /// <value>The Engine value.</value>
        public string Engine
        {
            get { return GetProperty<string>(EngineProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLEngineInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Is Obsolete.
        /// </summary>
        /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
        }

        private static readonly PropertyInfo<string> EngineExProperty = RegisterProperty<string>(typeof(TLEngineInfo), new PropertyInfo<string>("EngineEx", "Engine Extended"));
        /// <summary>
        /// Gets the Engine Extended.
        /// </summary>
        /// <value>The Engine Extended.</value>
        public string EngineEx
        {
            get { return GetProperty<string>(EngineExProperty); }
        }

        #region Constructor
        private TLEngineInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Used by the list to build items straight from an open reader, without a separate
        /// database trip for each item.
        /// </summary>
        internal TLEngineInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion
        #region Factory Methods

        #region GetIdValue
        protected override object GetIdValue()
        {
            return ReadProperty<int>(EngineIDProperty);
        }
        #endregion

        /// <summary>
        /// Determines whether the specified <see cref="TLEngineInfo"/> can be retrieved.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get the <see cref="TLEngineInfo"/>; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Factory method. Loads a <see cref="TLEngineInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="engineID">The EngineID parameter of the TLEngine to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLEngineInfo"/> object.</returns>
        public static TLEngineInfo GetInfo(int engineID)
        {
            if (!TLEngineInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLEngineInfo"));

            return DataPortal.Fetch<TLEngineInfo>(new object[]
                                                    {
                                                        engineID
                                                    });
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLEngineInfo"/> object by its Engine value.
        /// </summary>
        /// <param name="engine">The Engine value of the TLEngine to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLEngineInfo"/> object.</returns>
        public static TLEngineInfo GetInfo(string engine)
        {
            // This overload skips the CanGetObject check that the ID overload performs.
            return DataPortal.Fetch<TLEngineInfo>(new object[]
                                                    {
                                                        engine
                                                    });
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLEngineInfo"/> object by its Engine value and, if given, its obsolete state.
        /// </summary>
        /// <param name="engine">The Engine value of the TLEngine to fetch.</param>
        /// <param name="isObsolete">The required obsolete state, or null for any.</param>
        /// <returns>A reference to the fetched <see cref="TLEngineInfo"/> object.</returns>
        public static TLEngineInfo GetInfo(string engine, bool? isObsolete)
        {
            // A null isObsolete matches a row in either state; the value is passed in a Criteria
            // object because the data portal needs a single criteria argument.
            return DataPortal.Fetch<TLEngineInfo>(new object[]
                                                    {
                                                        new Criteria() { Engine = engine, IsObsolete = isObsolete }
                                                    });
        }
        #endregion

        #region Data Access

        #region FETCH operation

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_EngineID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // load the object from the data source
                            Fetch(dr);
                        }
                        else
                        {
                            // the data store says that the item in question does not exist
                            throw new DataPortalException(ExceptionResources.TLEngineInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A name lookup that finds no row fails the same way as an ID lookup, with the same
        /// exception text.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_Engine", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // load the object from the data source
                            Fetch(dr);
                        }
                        else
                        {
                            // the data store says that the item in question does not exist
                            throw new DataPortalException(ExceptionResources.TLEngineInfoGet, this);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_Engine", criteria.Engine));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row for the name is considered; later rows are never
                        // checked against the obsolete filter.
                        if (dr.Read())
                        {
                            // When an obsolete state is requested and the first row does not match
                            // it, nothing is loaded and control falls through to the not-found
                            // exception, just as when no row comes back.
                            if (criteria.IsObsolete != null && criteria.IsObsolete.HasValue && !dr.GetBoolean("IsObsolete").Equals(criteria.IsObsolete.Value))
                            {
                            }
                            else
                            {
                                // load the object from the data source
                                Fetch(dr);
                                // The return skips the exception below, which is reached only on
                                // no row or a filtered-out row.
                                return;
                            }
                        }

                        // the data store says that the item in question does not exist
                        throw new DataPortalException(ExceptionResources.TLEngineInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(EngineIDProperty, dr.GetInt32("EngineID"));
            LoadProperty<string>(EngineProperty, dr.GetString("Engine"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            // EngineEx joins name and ID, for example "V8 Diesel [12]", so entries that look alike
            // can still be told apart.
            LoadProperty<string>(EngineExProperty, string.Format("{0} [{1}]", ReadProperty<string>(EngineProperty), ReadProperty<int>(EngineIDProperty)));
        }
        #endregion
        #endregion

        #region Nested classes for passing parameter(s) to Data Portal
        /// <summary>
        /// Serializable so the criteria can travel through the data portal to wherever the fetch
        /// runs.
        /// </summary>
        [Serializable()]
        private class Criteria : CriteriaBase<Criteria>
        {
            #region Properties
            public static readonly PropertyInfo<string> EngineProperty = RegisterProperty<string>(c => c.Engine);
            public string Engine
            {
                get { return ReadProperty<string>(EngineProperty); }
                set { LoadProperty<string>(EngineProperty, value); }
            }

            public static readonly PropertyInfo<bool?> IsObsoleteProperty = RegisterProperty<bool?>(c => c.IsObsolete);
            public bool? IsObsolete
            {
                get { return ReadProperty<bool?>(IsObsoleteProperty); }
                set { LoadProperty<bool?>(IsObsoleteProperty, value); }
            }
            #endregion
        }
        #endregion
    }
}
