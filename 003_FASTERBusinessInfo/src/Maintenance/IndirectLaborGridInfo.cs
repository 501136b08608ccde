/*
 * Loads a read-only set of indirect labor rows for a grid and reports whether more rows matched
 * than the configured cap allows. GetInfoList checks CanGetObject, packs its filters into a
 * serializable Criteria and hands it to the CSLA data portal, which calls DataPortal_Fetch. That
 * method runs a stored procedure whose first result set carries a total row count and whose second
 * carries the rows. Each row becomes an IndirectLaborGridInfo through its reader constructor. The
 * items and the list are both read-only once the fetch returns.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Immutable grid row: Fetch sets every value once through LoadProperty, and each public
    /// property has only a getter, so nothing outside the reader constructor changes an instance.
    /// </summary>
    [Serializable]
    public class IndirectLaborGridInfo : ReadOnlyBase<IndirectLaborGridInfo>
    {
        #region Properities

        /// <summary>
        /// Unlike the other property infos in this class, this one is internal rather than private,
        /// so it can be reached from elsewhere in the assembly.
        /// </summary>
        internal static PropertyInfo<int> IndirectLaborIDProperty = RegisterProperty<int>(c => c.IndirectLaborID);
        /// <summary>
        /// Gets the Indirect Labor ID.
        /// </summary>
        /// <value>The Indirect Labor ID.</value>
        public int IndirectLaborID
        {
            get { return GetProperty(IndirectLaborIDProperty); }
        }

        private static readonly PropertyInfo<int> IndirectRepairIDProperty = RegisterProperty<int>(c => c.IndirectRepairID);
        /// <summary>
        /// Gets the Indirect Repair ID.
        /// </summary>
        /// <value>The Indirect Repair ID.</value>
        public int IndirectRepairID
        {
            get { return GetProperty(IndirectRepairIDProperty); }
        }

        /// <summary>
        /// Gets the Technician ID.
        /// </summary>
        /// <value>The Technician ID.</value>
        private static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(c => c.TechnicianID);
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }

        /// <summary>
        /// Gets the Labor Shift Desc.
        /// </summary>
        /// <value>The Labor Shift Description.</value>
        private static readonly PropertyInfo<string> LaborShiftDescProperty = RegisterProperty<string>(c => c.LaborShiftDesc);
        public string LaborShiftDesc
        {
            get { return GetProperty(LaborShiftDescProperty); }
        }

        /// <summary>
        /// Gets the Technician First Name.
        /// </summary>
        /// <value>The Technician First Name.</value>

        private static readonly PropertyInfo<string> PersonFirstNameProperty = RegisterProperty<string>(c => c.PersonFirstName);
        public string PersonFirstName
        {
            get { return GetProperty(PersonFirstNameProperty); }
        }

        /// <summary>
        /// Gets the Technician Last Name.
        /// </summary>
        /// <value>The Technician Last Name.</value>

        private static readonly PropertyInfo<string> PersonLastNameProperty = RegisterProperty<string>(c => c.PersonLastName);
        public string PersonLastName
        {
            get { return GetProperty(PersonLastNameProperty); }
        }

        /// <summary>
        /// Gets the Technician Middle Initial.
        /// </summary>
        /// <value>The Technician Middle Initial.</value>

        private static readonly PropertyInfo<string> PersonMiddleInitialProperty = RegisterProperty<string>(c => c.PersonMiddleInitial);
        public string PersonMiddleInitial
        {
            get { return GetProperty(PersonMiddleInitialProperty); }
        }

        /// <summary>
        /// Gets the Technician Full Name.
        /// </summary>
        /// <value>The Technician Full Name.</value>

        private static readonly PropertyInfo<string> PersonFullNameProperty = RegisterProperty<string>(c => c.PersonFullName);
        /// <summary>
        /// Not a database column: Fetch derives it from the first name, middle initial and last
        /// name.
        /// </summary>
        public string PersonFullName
        {
            get { return GetProperty(PersonFullNameProperty); }
        }

        /// <summary>
        /// Gets the Maintenance Shop.
        /// </summary>
        /// <value>The Maintenance Shop.</value>
        
       private static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(c => c.MaintShop);
        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
        }

        /// <summary>
        /// Gets the Maintenance Shop Description.
        /// </summary>
        /// <value>The Maintenance Shop Description.</value>
       private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        /// <summary>
        /// Gets the Indirect Repair Description
        /// </summary>
        /// <value>The Indirect Repair Description.</value>
        private static readonly PropertyInfo<string> IndirectRepairDescProperty = RegisterProperty<string>(c => c.IndirectRepairDesc);
        /// <summary>
        /// Not read from a single column: Fetch builds it by joining three description columns with
        /// slashes.
        /// </summary>
        public string IndirectRepairDesc
        {
            get { return GetProperty(IndirectRepairDescProperty); }
        }

        /// <summary>
        /// Gets the Total Hours.
        /// </summary>
        /// <value>The Total Hours</value>
        private static readonly PropertyInfo<decimal> TotalHoursProperty = RegisterProperty<decimal>(c => c.TotalHours);
        /// <summary>
        /// TotalHours and TotalCost are read straight from their columns as decimals; no rounding
        /// or summing happens in this class.
        /// </summary>
        public decimal TotalHours
        {
            get { return GetProperty(TotalHoursProperty); }
        }

        /// <summary>
        /// Gets the Total Cost.
        /// </summary>
        /// <value>The Total Cost.</value>
        private static readonly PropertyInfo<decimal> TotalCostProperty = RegisterProperty<decimal>(c => c.TotalCost);
        public decimal TotalCost
        {
            get { return GetProperty(TotalCostProperty); }
        }
        #endregion //Properities

        #region Constructor
        /// <summary>
        /// The parameterless constructor is private, so callers cannot build empty rows; the list's
        /// fetch creates instances through the reader constructor instead.
        /// </summary>
        private IndirectLaborGridInfo(){}

         /// <summary>
         /// Creates an instance from the data reader.
         /// </summary>
         /// <param name="rdr">data reader</param>
        internal IndirectLaborGridInfo(NullableDataReader rdr)
        {
            // The reader must already be positioned on a row of the grid result set; Fetch reads
            // only the current row and never advances the reader.
            Fetch(rdr);
        }

        #region Data Access
        /// <summary>
        /// Loads properties from the DataReader.
        /// </summary>
        /// <param name="rdr">The reader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Order matters here: first, last and middle name must be loaded before the full name,
            // because the full name is built by calling ReadProperty on those already-loaded
            // values.
            LoadProperty(IndirectLaborIDProperty, rdr.GetInt32("IndirectLaborID"));
            LoadProperty(IndirectRepairIDProperty, rdr.GetInt32("IndirectRepairID"));
            LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            LoadProperty(LaborShiftDescProperty, rdr.GetString("LaborShiftDesc"));
            LoadProperty(PersonFirstNameProperty, rdr.GetString("FirstName"));
            LoadProperty(PersonLastNameProperty, rdr.GetString("LastName"));
            // The middle initial is the only name column read with GetNullableString. The check
            // below treats a null middle initial and an empty one alike.
            LoadProperty(PersonMiddleInitialProperty, rdr.GetNullableString("MiddleInitial"));
            // Example: first "A", middle "M" and last "Z" give "A M Z". With a null or empty
            // middle initial the result is "A Z", with no doubled space.
            if (string.IsNullOrEmpty(ReadProperty(PersonMiddleInitialProperty)))
            {
                LoadProperty(PersonFullNameProperty, string.Format("{0} {1}", ReadProperty(PersonFirstNameProperty), ReadProperty(PersonLastNameProperty)));
            }
            else
            {
                LoadProperty(PersonFullNameProperty, string.Format("{0} {1} {2}", ReadProperty(PersonFirstNameProperty), ReadProperty(PersonMiddleInitialProperty), ReadProperty(PersonLastNameProperty)));
            }
            LoadProperty(MaintShopProperty, rdr.GetString("MaintShop"));
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            // Group, component and action descriptions are joined in that order. For example,
            // "Engine", "Pump" and "Replace" become "Engine/Pump/Replace".
            LoadProperty(IndirectRepairDescProperty, string.Format("{0}/{1}/{2}", rdr.GetString("GroupDesc"), rdr.GetString("ComponentDesc"), rdr.GetString("ActionDesc")));
            LoadProperty(TotalCostProperty, rdr.GetDecimal("TotalCost"));
            LoadProperty(TotalHoursProperty, rdr.GetDecimal("TotalHours"));
        }

        #endregion //Data Access

        #endregion //Constructor
    }

    /// <summary>
    /// IndirectLaborGridInfoList (read only list).<br/>
    /// </summary>
    [Serializable]
    public class IndirectLaborGridInfoList : ReadOnlyListBase<IndirectLaborGridInfoList, IndirectLaborGridInfo>
    {
        /// <summary>
        /// Field to indicate whether number of Search record is exceed Max query limit.
        /// </summary>
        public bool ExceedsMaxRecords{ get; set; }

        #region Authorization Rules

        /// <summary>
        /// Allow this instance to be retrieved.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // Always returns true, so the SecurityException branch in GetInfoList cannot fire
            // while this stays as written.
            return true;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Get IndirectLaborGridInfoList based on input values
        /// </summary>
        /// <param name="technicianID"></param>
        /// <param name="maintShopID"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static IndirectLaborGridInfoList GetInfoList(int? technicianID, int? maintShopID, bool? isObsolete, DateTime? beginDate, DateTime? endDate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectLaborGridInfoList"));

            // CSLA's data portal matches the type of the Criteria argument to
            // DataPortal_Fetch(Criteria) below and returns the filled list.
            return DataPortal.Fetch<IndirectLaborGridInfoList>(new Criteria(technicianID, maintShopID, isObsolete, beginDate, endDate));
        }
        /// <summary>
        /// Private, so the list can only be obtained through GetInfoList and the data portal.
        /// </summary>
        private IndirectLaborGridInfoList() { }

        /// <summary>
        /// Selection criteria.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            #region CompositE Key
            /// <summary>
            /// Readonly and set only in the constructor, so a Criteria cannot change after it is
            /// built; nullable values reach CreateParameter as they are.
            /// </summary>
            private readonly int? _technicianID;
            private readonly int? _maintShopID;
            private readonly bool? _isObsolete;
            private readonly DateTime? _beginDate;
            private readonly DateTime? _endDate;

            public int? TechnicianID
            {
                get { return _technicianID; }
            }

            public int? MaintShopID
            {
                get { return _maintShopID; }
            }
            public bool? IsObsolete
            {
                get { return _isObsolete; }
            }
            public DateTime? BeginDate
            {
                get { return _beginDate; }
            }

            public DateTime? EndDate
            {
                get { return _endDate; }
            }

            #endregion

            /// <summary>
            /// Build Criteria based on input values
            /// </summary>
            /// <param name="technicianID"></param>
            /// <param name="maintShopID"></param>
            /// <param name="beginDate"></param>
            /// <param name="endDate"></param>
            public Criteria(int? technicianID, int? maintShopID, bool? isObsolete, DateTime? beginDate, DateTime? endDate)
            {
                _technicianID = technicianID;
                _maintShopID = maintShopID;
                _isObsolete = isObsolete;
                // Both dates go through Function.ToUtc here, once, so the values carried across
                // the data portal and sent to the procedure are already converted.
                _beginDate = Function.ToUtc(beginDate);
                _endDate = Function.ToUtc(endDate);
            }
        }
        #endregion //Factory Methods
        #region Data Access

        /// <summary>
        /// Called by the server-side DataPortal to fetch.
        /// </summary>
        /// <param name="criteria">Selection criteria</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
           
            // Change notifications and the read-only flag are switched off so that Add can fill
            // the list without raising an event per item; both are set back once loading ends.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // The cap is looked up by the enum member's name and used twice: it is sent to the
            // procedure as the number of rows to return, and it is compared with the total count
            // to set ExceedsMaxRecords.
            var maxRecord = Function.GetSearchMaxCount(SearchMaxLimitKeys.IndirectLaborGridSearchMaxLimit.ToString());

            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectLaborGridGet"))
                {
                    // Uses a timeout taken from Function instead of the command's default.
                    cmd.CommandTimeout = Function.IndirectLaborSearchTimeout();
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
                    // The current user's ID is sent to the procedure along with the filters from
                    // Criteria.
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_NumberOfRecordToDisplay", maxRecord));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_TechnicianIsObsolete", criteria.IsObsolete));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_BeginDate", criteria.BeginDate));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_EndDate", criteria.EndDate));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // The first result set holds one row with the total match count. If that
                        // set has no row, no items are added and ExceedsMaxRecords keeps its
                        // default of false.
                        if (dr.Read())
                        {
                            // Example: with a cap of 500 and a NumberOfRecord of 800 the flag is
                            // true. At exactly 500 it stays false, because the comparison is
                            // strictly greater than.
                            ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > maxRecord;
                            // The grid rows come in the second result set, and each row read there
                            // becomes one item.
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    Add(new IndirectLaborGridInfo(dr));
                                }
                            }
                        }
                    }
                }
            }
            // Restored in the reverse order of the start, leaving the finished list locked against
            // changes and raising events again.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion //Data Access
    }
}
