using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOConditionFactor (read only object).<br />
    /// This is a generated base class of <see cref="IXLATOConditionFactorInfo"/> business object.
    /// </summary>
    [Serializable]
    public class IXLATOConditionFactorInfo : ReadOnlyBase<IXLATOConditionFactorInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="ConditionFactor"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> ConditionFactorProperty = RegisterProperty<decimal>(typeof(IXLATOConditionFactorInfo), new PropertyInfo<decimal>("ConditionFactor", "Condition Factor"));
        /// <summary>
        /// Gets the Condition Factor.
        /// </summary>
        /// <value>The Condition Factor.</value>
        public decimal ConditionFactor
        {
            // The factor value itself is the key of this lookup; there is no separate numeric ID.
            get { return GetProperty(ConditionFactorProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ConditionFactorDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ConditionFactorDescProperty = RegisterProperty<string>(typeof(IXLATOConditionFactorInfo), new PropertyInfo<string>("ConditionFactorDesc", "Condition Factor Description"));
        /// <summary>
        /// Gets the Condition Factor Description.
        /// </summary>
        /// <value>The Condition Factor Description.</value>
        public string ConditionFactorDesc
        {
            get { return GetProperty(ConditionFactorDescProperty); }
        }

        #endregion

        #region  Business Methods

        /// <summary>
        /// Returns the primary key for this object
        /// </summary>
        /// <returns>Value of the Id property.</returns>
        protected override object GetIdValue()
        {
            // Identity is the decimal factor, and decimal equality ignores trailing zeros, so 1.5
            // and 1.50 count as the same key.
            return ReadProperty(ConditionFactorProperty);
        }

        #endregion

        #region ObjectAuthorizationRules

        /// <summary>
        /// Checks if the current user can get this object.
        /// </summary> 
        /// <returns><c>true</c> if the user can get this object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            // Always true, so the SecurityException branch in GetInfo is never reached while this
            // stays as it is.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Gets a single <see cref="IXLATOConditionFactorInfo"/>.
        /// </summary>
        /// <param name="conditionFactor">The Condition Factor.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOConditionFactorInfo"/>.</returns>
        public static IXLATOConditionFactorInfo GetInfo(decimal conditionFactor)
        {
            // The check runs before any database work, so a denied caller never opens a
            // connection.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOConditionFactorInfo"));

            // The decimal is passed as the criteria and selects the DataPortal_Fetch(decimal)
            // overload; no caching is applied to single fetches.
            return DataPortal.Fetch<IXLATOConditionFactorInfo>(conditionFactor);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATOConditionFactorInfo"/> class.
        /// </summary>
        private IXLATOConditionFactorInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATOConditionFactorInfo"/> class from a data reader.
        /// </summary>
        /// <param name="dr">The data reader that contains the data to fetch from.</param>
        internal IXLATOConditionFactorInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOConditionFactorInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The Condition Factor.</param>
        private void DataPortal_Fetch(decimal criteria)
        {
            // Connection and command are both disposed when the block ends, including when the
            // reader throws.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOConditionFactorGet"))
            {
                // The lookup matches on the factor value; how the procedure compares decimal
                // precision is decided on the database side.
                cmd.Parameters.Add(cm.CreateParameter("@p_ConditionFactor", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // Only the first row is used; no matching row is an error rather than an empty
                    // object.
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.IXLATOConditionFactorInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATOConditionFactorInfo"/> object from the data source.
        /// </summary>
        /// <param name="dr">The data reader that contains the data to fetch from.</param>
        private void Fetch(NullableDataReader dr)
        {
            // The factor column must never be null, because GetDecimal is used for it.
            LoadProperty(ConditionFactorProperty, dr.GetDecimal("ConditionFactor"));
            // The description may be null in the database and is loaded through the nullable
            // getter.
            LoadProperty(ConditionFactorDescProperty, dr.GetNullableString("ConditionFactorDesc"));
        }
        #endregion
    }
}
