/*
 * Holds one read-only make row: its ID, its name, its obsolete flag and a display string that
 * combines the name and the ID. The factories fetch it through the CSLA data portal by ID, by
 * name, or by name plus an optional obsolete flag. Each factory routes to the DataPortal_Fetch
 * overload that matches its argument type: int, string or the private Criteria. All three
 * overloads call the faster.TLMakeGet procedure, use only the first row returned, and throw a
 * DataPortalException when no suitable row comes back. The internal constructor lets a list build
 * the object directly from a reader row that its caller has already positioned.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {
    /// <summary>
    /// TLMakeInfo (read only object).<br/>
    /// </summary>
    [Serializable]
    public class TLMakeInfo : ReadOnlyBase<TLMakeInfo>
    {
        #region Business Properties

        /// <summary>
        /// MakeID has no setter and is loaded only in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(new PropertyInfo<int>("MakeID", "Make ID"));
        public int MakeID
        {
            get { return GetProperty<int>(MakeIDProperty); }
        }

        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(new PropertyInfo<string>("Make", "Make"));
        public string Make
        {
            get { return GetProperty<string>(MakeProperty); }
        }

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
        }

        /// <summary>
        /// MakeEx is not a database column; Fetch builds it from Make and MakeID.
        /// </summary>
        private static readonly PropertyInfo<string> MakeExProperty = RegisterProperty<string>(new PropertyInfo<string>("MakeEx", "Make Extended"));
        public string MakeEx
        {
            get { return GetProperty<string>(MakeExProperty); }
        }

        #endregion

        #region Business Methods

        /// <summary>
        /// MakeID serves as this object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(MakeIDProperty);
        }

        #endregion

        #region Viewing Authorization

        /// <summary>
        /// Determines whether the CanGetObject is allowed
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // Always returns true, so the view check in GetInfo(int) never throws as written.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Retrieves a <see cref="TLMakeInfo"/> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLMakeInfo"/> object.</returns>
        public static TLMakeInfo GetInfo(int makeID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLMakeInfo"));

            return DataPortal.Fetch<TLMakeInfo>(makeID);
        }

        /// <summary>
        /// Factory method. Retrieves a <see cref="TLMakeInfo"/> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLMakeInfo"/> object.</returns>
        public static TLMakeInfo GetInfo(string make)
        {
            // This factory goes straight to the data portal without calling CanGetObject, and the
            // string argument routes to DataPortal_Fetch(string).
            return DataPortal.Fetch<TLMakeInfo>(make);
        }

        /// <summary>
        /// Factory method. Retrieves a <see cref="TLMakeInfo"/> object.
        /// </summary>
        public static TLMakeInfo GetInfo(string make, bool? isObsolete)
        {
            // When isObsolete is null, a row is accepted whatever its obsolete state; when it has
            // a value, the first row's flag must match it.
            return DataPortal.Fetch<TLMakeInfo>(new Criteria() { Make = make, IsObsolete = isObsolete });
        }

        #endregion

        #region Constructor

        private TLMakeInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// The caller must already have advanced the reader with Read, and TLMakeInfoList calls
        /// this constructor once for each row it keeps.
        /// </summary>
        internal TLMakeInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TLMakeInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Make Id.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMakeGet")) {
                // The ID is sent as @p_MakeID, and only the first returned row is read, so any
                // further rows are ignored.
                cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", criteria));

                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                    if (rdr.Read()) {
                        this.Fetch(rdr);
                    } else {
                        // When no row matches the ID, callers get a DataPortalException carrying
                        // the TLMakeInfoGet message instead of an empty object.
                        throw new DataPortalException(FASTER.Application.Common.ExceptionResources.TLMakeInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLMakeInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Make.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMakeGet")) {
                // This follows the ID path but looks the make up by name through @p_Make, again
                // reading only the first row.
                cmd.Parameters.Add(ctx.CreateParameter("@p_Make", criteria));

                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                    if (rdr.Read()) {
                        this.Fetch(rdr);
                    } else {
                        throw new DataPortalException(FASTER.Application.Common.ExceptionResources.TLMakeInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLMakeInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMakeGet")) {
                // Only the name is sent to the procedure, and the obsolete flag is compared in
                // code against the returned row.
                cmd.Parameters.Add(ctx.CreateParameter("@p_Make", criteria.Make));

                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                    if (rdr.Read()) {
                        // When a flag is given, the first row is accepted only if its IsObsolete
                        // equals that flag. For example, IsObsolete = false against a row whose
                        // IsObsolete is true skips Fetch and falls through to the throw.
                        if (criteria.IsObsolete.HasValue && criteria.IsObsolete.HasValue) {
                            if (rdr.GetBoolean("IsObsolete").Equals(criteria.IsObsolete.Value)) {
                                this.Fetch(rdr);
                                return;
                            }
                        } else {
                            // Without a flag, the first row is taken as it is.
                            this.Fetch(rdr);
                            return;
                        }
                    } 

                    // This line is reached when no row came back or when the flag did not match,
                    // so both cases raise the same exception.
                    throw new DataPortalException(FASTER.Application.Common.ExceptionResources.TLMakeInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLMakeInfo"/> object from the database.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty<string>(MakeProperty, rdr.GetString("Make"));
            LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // Make and MakeID are loaded first because MakeEx reads them back. For example, Make
            // "Ford" with MakeID 12 gives "Ford [12]".
            LoadProperty<string>(MakeExProperty, string.Format("{0} [{1}]", ReadProperty<string>(MakeProperty), ReadProperty<int>(MakeIDProperty)));
        }

        #endregion

		#region Criteria

		/// <summary>
		/// Criteria.
		/// </summary>
		[Serializable]
		private class Criteria : CriteriaBase<Criteria>
		{
			/// <summary>
			/// Registering the properties on CriteriaBase lets the values travel through the data
			/// portal, and the setters use LoadProperty, which stores the value without running
			/// rules.
			/// </summary>
			public static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);
			public string Make
			{
				get { return ReadProperty<string>(MakeProperty); }
				set { LoadProperty<string>(MakeProperty, value); }
			}

			public static readonly PropertyInfo<bool?> IsObsoleteProperty = RegisterProperty<bool?>(c => c.IsObsolete);
			public bool? IsObsolete
			{
				get { return ReadProperty<bool?>(IsObsoleteProperty); }
				set { LoadProperty<bool?>(IsObsoleteProperty, value); }
			}
		}

		#endregion
    }
}
