using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// FASTER.Application.TLAdjustmentReasonInfo (read only object).
    /// </summary>
    /// <remarks>
    /// This class is an child object of <see cref="TLAdjustmentReasonInfoList"/> business object.
    /// </remarks>
    [Serializable]
    public class TLAdjustmentReasonInfo : ReadOnlyBase<TLAdjustmentReasonInfo>
    {
        #region -- Define Properties --

        /// <summary>
        /// Maintains metadata about <see cref="AdjustmentReasonID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AdjustmentReasonIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("AdjustmentReasonID",
                "Adjustment Reason ID"));

        /// <summary>
        /// Gets the Adjustment Reason ID value.
        /// </summary>
        public int AdjustmentReasonID
        {
            get { return GetProperty(AdjustmentReasonIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AdjustmentReason"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AdjustmentReasonProperty = RegisterProperty<string>(
            new PropertyInfo<string>("AdjustmentReason",
                "Adjustment Reason"));

        /// <summary>
        /// Gets the Adjustment Reason value.
        /// </summary>
        public string AdjustmentReason
        {
            get { return GetProperty(AdjustmentReasonProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(
            new PropertyInfo<bool>("IsObsolete",
                "Is Obsolete"));

        /// <summary>
        /// Gets the Is Obsolete value.
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsDefault"/> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsDefaultProperty =
            RegisterProperty<bool>(c => c.IsDefault);

        /// <summary>
        /// Gets the Is Default value.
        /// </summary>
        /// <value>The Is Default.</value>
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
        }

        #endregion -- Define Properties --

        #region -- Required Factory Methods --

        /// <summary>
        /// Get object id
        /// </summary>
        /// <returns>The id value of this object.</returns>
        protected override object GetIdValue()
        {
            return (this.AdjustmentReasonID);
        }

        #endregion -- Required Factory Methods --

        #region -- Constructor --

        /// <summary>
        /// Prevents a default instance of the <see cref="TLAdjustmentReasonInfo"/> class from being created.
        /// </summary>
        private TLAdjustmentReasonInfo()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TLAdjustmentReasonInfo"/> class.
        /// </summary>
        internal TLAdjustmentReasonInfo(NullableDataReader dr)
        {
            // Instances are built straight from a reader row positioned by the caller; the row
            // must carry all four columns read in Fetch.
            Fetch(dr);
        }

        #endregion -- Constructor --

        #region -- Authorization --

        /// <summary>
        /// Determines whether current user can get a <see cref="TLAdjustmentReasonInfo"/> object.
        /// </summary>
        /// <returns><c>true</c> if get is allowed; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion -- Authorization --

        #region -- Factory Methods --

        /// <summary>
        /// Factory method. Loads a <see cref="TLAdjustmentReasonInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="adjustmentReasonID">The AdjustmentReasonID parameter of the TLAdjustmentReasonInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLAdjustmentReasonInfo"/> object.</returns>
        public static TLAdjustmentReasonInfo GetInfo(int adjustmentReasonID)
        {
            if (!TLAdjustmentReasonInfo.CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAdjustmentReasonInfo"));
            }

            // The integer overload fetches by ID and throws if no row matches.
            return DataPortal.Fetch<TLAdjustmentReasonInfo>(adjustmentReasonID);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLAdjustmentReasonInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="adjustmentReason">The AdjustmentReason parameter of the TLAdjustmentReasonInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLAdjustmentReasonInfo"/> object.</returns>
        public static TLAdjustmentReasonInfo GetInfo(string adjustmentReason)
        {
            if (!TLAdjustmentReasonInfo.CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAdjustmentReasonInfo"));
            }

            // The string overload fetches by name and returns an object with default values when
            // no row matches, so callers must check the ID before trusting the result.
            return DataPortal.Fetch<TLAdjustmentReasonInfo>(adjustmentReason);
        }

        #endregion -- Factory Methods --

        #region -- Data Portal Methods --

        /// <summary>
        /// Loads a <see cref="TLAdjustmentReasonInfo"/> object from the data source, based on given criteria.
        /// The get stored procedure is executed to retrieve the object data.
        /// </summary>
        /// <param name="criteria">The AdjustmentReasonID parameter of the TLAdjustmentReasonInfo to fetch.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAdjustmentReasonGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentReasonID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // Looking up an ID that does not exist throws instead of returning an
                            // empty object.
                            throw new DataPortalException(ExceptionResources.TLAdjustmentReasonInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLAdjustmentReasonInfo"/> object from the data source, based on given criteria.
        /// The get stored procedure is executed to retrieve the object data.
        /// </summary>
        /// <param name="criteria">The AdjustmentReason parameter of the TLAdjustmentReasonInfo to fetch.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAdjustmentReasonGet"))
                {
                    // The same stored procedure serves lookups by ID, by name and for whole lists,
                    // depending on which parameter is supplied.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentReason", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // Only the first matching row is used if the name matches more than
                            // one.
                            Fetch(rdr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLAdjustmentReasonInfo"/> object from the supplied <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="rdr">The NullableDataReader instance to copy values from.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Value properties
            LoadProperty(AdjustmentReasonIDProperty, rdr.GetInt32("AdjustmentReasonID"));
            LoadProperty(AdjustmentReasonProperty, rdr.GetString("AdjustmentReason"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // IsDefault is loaded from the reader here, even though this class exposes no way to
            // change it.
            LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));
        }

        #endregion -- Data Portal Methods --
    }
}
