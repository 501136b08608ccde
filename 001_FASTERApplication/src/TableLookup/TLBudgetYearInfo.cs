/*
 * Read-only view of one budget-year row, fetched through the faster.TLBudgetYearGet stored
 * procedure either by its ID or by the year value. Both factory methods check CanGetObject and
 * then call the data portal, which picks the DataPortal_Fetch overload by criteria type: an int
 * for the ID, or the private Criteria class for a year lookup. Unlike the editable TLBudgetYear,
 * it loads no original year or checksum. TLBudgetYearInfoList also builds these objects row by row
 * through the internal constructor.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLBudgetYearInfo : ReadOnlyBase<TLBudgetYearInfo>
    {
        #region Constructors

        private TLBudgetYearInfo() { }

        /// <summary>
        /// Lets TLBudgetYearInfoList build an item straight from the row its reader is on, with no
        /// data portal call.
        /// </summary>
        internal TLBudgetYearInfo(NullableDataReader dr) { Fetch(dr); }

        #endregion

        #region Security

        /// <summary>
        /// Returns true unconditionally, so both factory methods always reach the data portal.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static TLBudgetYearInfo GetInfo(int budgetYearID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBudgetYearInfo"));
            }

            return DataPortal.Fetch<TLBudgetYearInfo>(budgetYearID);
        }


        /// <summary>
        /// The year and the legacy flag travel together in Criteria because the data portal passes
        /// a single criteria object. With isLegacy left true, a missing year throws; with false,
        /// the caller gets an object whose fields keep their default values, such as BudgetYearID
        /// 0.
        /// </summary>
        public static TLBudgetYearInfo GetInfoByBudgetYear(int budgetYear, bool isLegacy = true)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBudgetYearInfo"));
            }

            return DataPortal.Fetch<TLBudgetYearInfo>(
                new Criteria
                    {
                        BudgetYear = budgetYear, 
                        IsLegacy = isLegacy
                    });
        }

        #endregion

        #region Data Access

        /// <summary>
        /// A missing ID always throws; this lookup has no legacy setting.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetYearGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetYearID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLBudgetYearInfoGet, this);
                        }
                    }
                }
            }
        }


        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetYearGet"))
                {
                    // The year is passed under @p_BudgetYear instead of the ID parameter, so the
                    // same procedure matches by year here.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetYear", criteria.BudgetYear));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else if (criteria.IsLegacy)
                        {
                            // Only legacy mode treats a missing year as an error; otherwise the
                            // fetch ends with every property left unset.
                            throw new DataPortalException(ExceptionResources.TLBudgetYearInfoGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Reads the same columns as TLBudgetYear.Fetch but keeps no baseline year or checksum,
        /// because this object is never saved.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(BudgetYearIDProperty, dr.GetInt32("BudgetYearID"));
            LoadProperty(BudgetYearProperty, dr.GetInt16("BudgetYear"));
            LoadProperty(EffectiveDateProperty, dr.GetDateTime("EffectiveDate"));
            LoadProperty(ExpirationDateProperty, dr.GetDateTime("ExpirationDate"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
        }

        #endregion


        #region Properties & Methods 




        public int BudgetYearID
        {
            get
            {
                return GetProperty(BudgetYearIDProperty);
            }
        }
        public short BudgetYear
        {
            get
            {
                return GetProperty(BudgetYearProperty);
            }
        }
        public DateTime EffectiveDate
        {
            get
            {
                // Stored dates are converted with Function.ToLocalTime on every read.
                return Function.ToLocalTime(GetProperty(EffectiveDateProperty));
            }
        }
        public DateTime ExpirationDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ExpirationDateProperty));
            }
        }
        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
        }
        public DateTime CreatedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }
        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
        }
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }

        #endregion

        #region Property Declarations


        private static readonly PropertyInfo<int> BudgetYearIDProperty = RegisterProperty<int>(typeof(TLBudgetYearInfo), new PropertyInfo<int>("BudgetYearID", "Budget Year ID"));
        private static readonly PropertyInfo<short> BudgetYearProperty = RegisterProperty<short>(typeof(TLBudgetYearInfo), new PropertyInfo<short>("BudgetYear", "Budget Year"));
        private static readonly PropertyInfo<DateTime> EffectiveDateProperty = RegisterProperty<DateTime>(typeof(TLBudgetYearInfo), new PropertyInfo<DateTime>("EffectiveDate", "Effective Date"));
        private static readonly PropertyInfo<DateTime> ExpirationDateProperty = RegisterProperty<DateTime>(typeof(TLBudgetYearInfo), new PropertyInfo<DateTime>("ExpirationDate", "Expiration Date"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLBudgetYearInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(TLBudgetYearInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(TLBudgetYearInfo), new PropertyInfo<int>("CreatedUserID", "Creatred User ID"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(TLBudgetYearInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(TLBudgetYearInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        /// <summary>
        /// Being Serializable and a CriteriaBase lets the data portal carry both values to
        /// DataPortal_Fetch(Criteria) in one object. The plain setters use LoadProperty, so the
        /// object initializer in GetInfoByBudgetYear fills them directly.
        /// </summary>
        [Serializable]
        private class Criteria : CriteriaBase<Criteria>
        {
            public static readonly PropertyInfo<int> BudgetYearProperty = RegisterProperty<int>(c => c.BudgetYear);
            public static readonly PropertyInfo<bool> IsLegacyProperty = RegisterProperty<bool>(c => c.IsLegacy);

            public int BudgetYear
            {
                get { return ReadProperty(BudgetYearProperty); }
                set { LoadProperty(BudgetYearProperty, value); }
            }

            public bool IsLegacy
            {
                get { return ReadProperty(IsLegacyProperty); }
                set { LoadProperty(IsLegacyProperty, value); }
            }
        }

        #endregion
    }
}
