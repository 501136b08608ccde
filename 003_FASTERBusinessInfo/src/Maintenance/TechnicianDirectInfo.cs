/*
 * Loads and exposes one read-only record of a technician's direct labor on a repair, together with
 * the shift, rate, shop, repair and technician details that come with it. The static factories
 * pass either a DirectID or a technician/repair criteria to the CSLA data portal, which runs a
 * stored procedure and maps only the first row through one of three loaders. The list class uses
 * the internal constructors to map each row it reads in the same way. The three loaders fill
 * different subsets of the properties, so which values are set depends on the path that created
 * the object. Two nested commands answer yes/no existence questions through scalar queries.
 */
using System;
using Csla;
using System.Security;
using System.Data;
using FASTER.Application.Common;
using Function = FASTER.Application.Common.Function;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Retrieves information about an Technician Direct.
    /// </summary>
    [Serializable]
    public class TechnicianDirectInfo : ReadOnlyBase<TechnicianDirectInfo>
    {
        #region | Properties |

        /// <summary>
        /// Identity of the record, returned by GetIdValue. The shop-floor and general loaders set
        /// it, but the employee-arrived loader does not, so it stays 0 on those objects.
        /// </summary>
        public static readonly PropertyInfo<int> DirectIDProperty =
            RegisterProperty<int>(c => c.DirectID);
        /// <summary>
        /// Gets Technician Direct ID .
        /// </summary>
        public int DirectID
        {
            get { return GetProperty(DirectIDProperty); }
        }


        public static readonly PropertyInfo<int> RepairIDProperty =
            RegisterProperty<int>(c => c.RepairID);
        /// <summary>
        /// Gets Work order details(Maint.Repair) ID .
        /// </summary>
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }

        public static readonly PropertyInfo<int> TechnicianIDProperty =
            RegisterProperty<int>(c => c.TechnicianID);
        /// <summary>
        /// Gets Technician ID .
        /// </summary>
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }


        public static readonly PropertyInfo<int> LaborShiftIDProperty =
            RegisterProperty<int>(c => c.LaborShiftID);
        /// <summary>
        /// Gets Labor Shift ID .
        /// </summary>
        public int LaborShiftID
        {
            get { return GetProperty(LaborShiftIDProperty); }
        }

        public static readonly PropertyInfo<DateTime> LaborShiftStartTimeProperty =
            RegisterProperty<DateTime>(c => c.LaborShiftStartTime);
        /// <summary>
        /// Gets Labor Shift Start .
        /// </summary>
        public DateTime LaborShiftStartTime
        {
            // The value is stored as it was read from the column. Every read passes it through
            // Function.ToLocalTime, so callers never get the raw stored value. LaborShiftEndTime
            // and TransactionDate work the same way.
            get { return Function.ToLocalTime(GetProperty(LaborShiftStartTimeProperty)); }
        }

        public static readonly PropertyInfo<DateTime> LaborShiftEndTimeProperty =
            RegisterProperty<DateTime>(c => c.LaborShiftEndTime);
        /// <summary>
        /// Gets Labor Shift End .
        /// </summary>
        public DateTime LaborShiftEndTime
        {
            get { return Function.ToLocalTime(GetProperty(LaborShiftEndTimeProperty)); }
        }

        public static readonly PropertyInfo<DateTime> TransactionDateProperty =
            RegisterProperty<DateTime>(c => c.TransactionDate);
        /// <summary>
        /// Gets Transaction Date .
        /// </summary>
        public DateTime TransactionDate
        {
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
        }

        public static readonly PropertyInfo<int> LaborShiftBitMaskProperty =
            RegisterProperty<int>(c => c.LaborShiftBitMask);
        /// <summary>
        /// Gets Labor Shift code.
        /// </summary>
        public int LaborShiftBitMask
        {
            get { return GetProperty(LaborShiftBitMaskProperty); }
        }

        public static readonly PropertyInfo<int> MaintShopIDProperty =
            RegisterProperty<int>(c => c.MaintShopID);
        /// <summary>
        /// Gets Maintenance shop ID.
        /// </summary>
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
        }

        public static readonly PropertyInfo<decimal> HoursProperty =
            RegisterProperty<decimal>(c => c.Hours);
        /// <summary>
        /// Gets Hours employee spent on repair .
        /// </summary>
        public decimal Hours
        {
            get { return GetProperty(HoursProperty); }
        }

        public static readonly PropertyInfo<decimal> OvertimeMultiplierProperty =
            RegisterProperty<decimal>(c => c.OvertimeMultiplier);
        /// <summary>
        /// Gets Overtime Multiplier .
        /// </summary>
        public decimal OvertimeMultiplier
        {
            get { return GetProperty(OvertimeMultiplierProperty); }
        }

        public static readonly PropertyInfo<int> LaborRateTypeIDProperty =
            RegisterProperty<int>(c => c.LaborRateTypeID);
        /// <summary>
        /// Gets Labor Rate Type ID .
        /// </summary>
        public int LaborRateTypeID
        {
            get { return GetProperty(LaborRateTypeIDProperty); }
        }

        public static readonly PropertyInfo<decimal> HourlyRateProperty =
            RegisterProperty<decimal>(c => c.HourlyRate);
        /// <summary>
        /// Gets Hourly Rate .
        /// </summary>
        public decimal HourlyRate
        {
            get { return GetProperty(HourlyRateProperty); }
        }

        public static readonly PropertyInfo<string> AssetNumberProperty =
            RegisterProperty<string>(c => c.AssetNumber);
        /// <summary>
        /// Gets Asset Number .
        /// </summary>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        public static readonly PropertyInfo<string> TechnicianFirstNameProperty =
            RegisterProperty<string>(c => c.TechnicianFirstName);
        /// <summary>
        /// Gets Technician First Name .
        /// </summary>
        public string TechnicianFirstName
        {
            get { return GetProperty(TechnicianFirstNameProperty); }
        }

        public static readonly PropertyInfo<string> TechnicianLastNameProperty =
            RegisterProperty<string>(c => c.TechnicianLastName);
        /// <summary>
        /// Gets Technician Last Name .
        /// </summary>
        public string TechnicianLastName
        {
            get { return GetProperty(TechnicianLastNameProperty); }
        }

        /// <summary>
        /// Not read from a column. The shop-floor and employee-arrived loaders build it from the
        /// first and last name that they have just loaded.
        /// </summary>
        public static readonly PropertyInfo<string> TechnicianProperty =
            RegisterProperty<string>(c => c.Technician);
        /// <summary>
        /// Gets Technician  .
        /// </summary>
        public string Technician
        {
            get { return GetProperty(TechnicianProperty); }
        }

        /// <summary>
        /// Only FetchForShopFloorManager fills this, and it reads it from the DocumentID column.
        /// The other two loaders put that same column into DocumentID instead, so which property
        /// carries the number depends on how the object was loaded.
        /// </summary>
        public static readonly PropertyInfo<int> WorkOrderNumberProperty =
            RegisterProperty<int>(c => c.WorkOrderNumber);
        /// <summary>
        /// Gets Work Order Number .
        /// </summary>
        public int WorkOrderNumber
        {
            get { return GetProperty(WorkOrderNumberProperty); }
        }

        public static readonly PropertyInfo<string> GroupDescProperty =
            RegisterProperty<string>(c => c.GroupDesc);
        /// <summary>
        /// Gets Group Description
        /// </summary>
        public string GroupDesc
        {
            get { return GetProperty(GroupDescProperty); }
        }

        public static readonly PropertyInfo<string> ComponentDescProperty =
            RegisterProperty<string>(c => c.ComponentDesc);
        /// <summary>
        /// Gets Component Description
        /// </summary>
        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
        }

        public static readonly PropertyInfo<string> ActionDescProperty =
            RegisterProperty<string>(c => c.ActionDesc);
        /// <summary>
        /// Gets Action Description
        /// </summary>
        public string ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
        }

        /// <summary>
        /// Composed by FetchForShopFloorManager from the group, component and action descriptions,
        /// not read directly from the database.
        /// </summary>
        public static readonly PropertyInfo<string> RepairDescProperty =
            RegisterProperty<string>(c => c.RepairDesc);
        /// <summary>
        /// Gets Repair Description
        /// </summary>
        public string RepairDesc
        {
            get { return GetProperty(RepairDescProperty); }
        }

        public static readonly PropertyInfo<DateTime> StartDateTimeProperty =
            RegisterProperty<DateTime>(c => c.StartDateTime);
        /// <summary>
        /// Gets Repair Row Create Date.
        /// </summary>
        public DateTime StartDateTime
        {
            get { return Function.ToLocalTime(GetProperty(StartDateTimeProperty)); }
        }

        /// <summary>
        /// Null when the LaborStandardHours column is null, because it is read with
        /// GetNullableDecimal.
        /// </summary>
        public static readonly PropertyInfo<decimal?> LaborStandardsProperty =
            RegisterProperty<decimal?>(c => c.LaborStandards);
        /// <summary>
        /// Gets the Labor Standard Hours for the Repair
        /// </summary>
        public decimal? LaborStandards
        {
            get { return GetProperty(LaborStandardsProperty); }
        }

        public static readonly PropertyInfo<string> MaintShopProperty =
            RegisterProperty<string>(c => c.MaintShop);
        /// <summary>
        /// Gets the Maintenance Shop
        /// </summary>
        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
        }

        public static readonly PropertyInfo<string> LaborShiftProperty =
            RegisterProperty<string>(c => c.LaborShift);
        /// <summary>
        /// Gets the Labor Shift
        /// </summary>
        public string LaborShift
        {
            get { return GetProperty(LaborShiftProperty); }
        }

        /// <summary>
        /// Only FetchEmployeeArrived sets this, from the Status column; on every other path it
        /// stays null.
        /// </summary>
        public static readonly PropertyInfo<string> OnlineStatusProperty =
            RegisterProperty<string>(c => c.OnlineStatus);
        /// <summary>
        /// Gets the Online Status
        /// </summary>
        public string OnlineStatus
        {
            get { return GetProperty(OnlineStatusProperty); }
        }

        public static readonly PropertyInfo<int> DocumentIDProperty =
            RegisterProperty<int>(c => c.DocumentID);
        /// <summary>
        /// Gets the Work Order Number
        /// </summary>
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }

        public static readonly PropertyInfo<int?> LaborRateIDProperty =
            RegisterProperty<int?>(c => c.LaborRateID);
        /// <summary>
        /// Gets the Labor Rate Id
        /// </summary>
        public int? LaborRateID
        {
            get { return GetProperty(LaborRateIDProperty); }
            // The private setter wraps LoadProperty so the loaders can assign a nullable column
            // with plain property syntax, while outside code can only read the value.
            private set { LoadProperty(LaborRateIDProperty, value); }
        }

        /// <summary>
        /// Read from the PreviousWorkHours column, and only by the shop-floor loader.
        /// </summary>
        public static readonly PropertyInfo<decimal> PreviousHoursProperty =
            RegisterProperty<decimal>(c => c.PreviousHours);
        /// <summary>
        /// Gets the Previous Hours
        /// </summary>
        public decimal PreviousHours
        {
            get { return GetProperty(PreviousHoursProperty); }
        }

        public static readonly PropertyInfo<decimal?> TimeStandardHoursProperty = RegisterProperty<decimal?>(
            c => c.TimeStandardHours);
        /// <summary>
        /// Get Time standard hours of the maintenance action
        /// </summary>
        public decimal? TimeStandardHours
        {
            get { return GetProperty(TimeStandardHoursProperty); }
            // Works the same as the LaborRateID setter: it is written only inside
            // FetchForShopFloorManager.
            private set { LoadProperty(TimeStandardHoursProperty, value); }
        }

        #endregion

        #region | Constructors |

        /// <summary>
        /// Lets the data portal create an instance for the GetInfo factories, so outside code
        /// cannot build one directly.
        /// </summary>
        private TechnicianDirectInfo()
        {
            // prevent direct creation
        }

        /// <summary>
        /// Called by the list class for the row it has just read, so the reader must already be
        /// positioned on a row. True selects the wider shop-floor column mapping; false selects the
        /// general mapping.
        /// </summary>
        internal TechnicianDirectInfo(NullableDataReader rdr, bool isShopFloorManager)
        {
            if (isShopFloorManager)
            {
                FetchForShopFloorManager(rdr);
            }
            else
            {
                Fetch(rdr);
            }
        }

        /// <summary>
        /// Used for rows of the arrived-technician query, which return only technician, shop, shift
        /// and status columns.
        /// </summary>
        internal TechnicianDirectInfo(NullableDataReader rdr)
        {
            FetchEmployeeArrived(rdr);
        }

        #endregion

        #region | Overrides |

        /// <summary>
        /// DirectID serves as the CSLA identity. Objects built through the employee-arrived path
        /// never load it, so they all share the identity 0.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(DirectIDProperty);
        }

        #endregion

        #region | Methods |

        /// <summary>
        /// Always returns true, so the SecurityException branches in the factories are never
        /// reached while this stays as it is.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The data portal picks DataPortal_Fetch(int) from the int argument. A missing record
        /// raises an exception instead of returning null.
        /// </summary>
        public static TechnicianDirectInfo GetInfo(int directID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianDirectInfo"));
            return DataPortal.Fetch<TechnicianDirectInfo>(directID);
        }

        /// <summary>
        /// Wraps the two ids in Criteria, which routes the call to DataPortal_Fetch(Criteria) and
        /// the general column mapping.
        /// </summary>
        public static TechnicianDirectInfo GetInfo(int technicianID, int repairID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianDirectInfo"));
            var criteria = new Criteria(technicianID, repairID);
            return DataPortal.Fetch<TechnicianDirectInfo>(criteria);
        }

        /// <summary>
        /// The criteria keep RepairID null, and that null is passed to the procedure as is. Only
        /// the first row returned is used.
        /// </summary>
        public static TechnicianDirectInfo GetInfoByTechnicianID(int technicianID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianDirectInfo"));
            var criteria = new Criteria(technicianID);
            return DataPortal.Fetch<TechnicianDirectInfo>(criteria);
        }

        /// <summary>
        /// Runs the command through the data portal and returns its flag. This method does not call
        /// CanGetObject.
        /// </summary>
        public static bool IsTechnicianDirectExists(int technicianID)
        {
            return DataPortal.Execute(new CheckTechnicainDirectExistsCommand(technicianID)).IsExists;
        }
        public static bool AnotherTechnicianOnRepairIsExists(int technicianID, int repairID)
        {
            // Runs the command through the data portal and returns its flag. Like
            // IsTechnicianDirectExists, it makes no permission check.
            return DataPortal.Execute(new AnotherTechnicianDirectOnRepairIsExists(technicianID, repairID)).IsExists;
        }
        #endregion

        #region | Data Access - Server - Code only|

        /// <summary>
        /// Handles GetInfo(int). It maps the first row with the shop-floor loader, so the result
        /// carries the descriptive fields that the general mapping leaves empty. When the procedure
        /// returns no rows it throws DataPortalException.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connMgr.CreateCommand(CommandType.StoredProcedure, "Maint.SFMTechnicianDirectGet"))
                {
                    // Filters by @p_DirectID; the list class calls this same procedure without a
                    // parameter or with @p_MaintShopID.
                    command.Parameters.Add(connMgr.CreateParameter("@p_DirectID", criteria));
                    using (var rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            FetchForShopFloorManager(rdr);
                        }
                        else
                        {
                            // the requested object doesn't exist
                            throw new DataPortalException(ExceptionResources.TechnicianDirectInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles both criteria-based factories and maps only the first row with the general
        /// loader. When no row comes back it throws DataPortalException.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connMgr.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianDirectGet"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
                    command.Parameters.Add(connMgr.CreateParameter("@p_RepairID", criteria.RepairID));
                    using (var rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // the requested object doesn't exist
                            throw new DataPortalException(ExceptionResources.TechnicianDirectInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the widest set of properties. Columns read with the GetNullable getters may be
        /// null; the rest are read with the plain typed getters. Derived values are composed from
        /// properties already loaded above them, so their order matters.
        /// </summary>
        private void FetchForShopFloorManager(NullableDataReader rdr)
        {
            LoadProperty(DirectIDProperty, rdr.GetInt32("DirectID"));
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));

            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(LaborShiftStartTimeProperty, rdr.GetDateTime("LaborShiftStartTime"));
            LoadProperty(LaborShiftEndTimeProperty, rdr.GetDateTime("LaborShiftEndTime"));
            LoadProperty(LaborShiftBitMaskProperty, rdr.GetInt32("LaborShiftBitMask"));

            LoadProperty(LaborRateTypeIDProperty, rdr.GetInt32("LaborRateTypeID"));
            LoadProperty(HourlyRateProperty, rdr.GetDecimal("HourlyRate"));
            LoadProperty(OvertimeMultiplierProperty, rdr.GetDecimal("OvertimeMultiplier"));

            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));

            LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
            LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));
            LoadProperty(ActionDescProperty, rdr.GetString("ActionDesc"));
            // Must run after the three description loads above, because it reads those properties.
            // For example, "Engine", "Cooling" and "Replace" give "Engine \ Cooling \ Replace".
            LoadProperty(RepairDescProperty, GroupDesc + " \\ " + ComponentDesc + " \\ " + ActionDesc);

            LoadProperty(TechnicianFirstNameProperty, rdr.GetNullableString("FirstName"));
            LoadProperty(TechnicianLastNameProperty, rdr.GetNullableString("LastName"));
            // C# string concatenation treats a null name as empty. A technician with first name
            // "Ann" and no last name therefore becomes "Ann " with a trailing space.
            LoadProperty(TechnicianProperty, TechnicianFirstName + " " + TechnicianLastName);

            // The DocumentID column goes into WorkOrderNumber here, not into the DocumentID
            // property.
            LoadProperty(WorkOrderNumberProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(LaborStandardsProperty, rdr.GetNullableDecimal("LaborStandardHours"));

            // Combines the shop description and its code: "Main Garage" and "MG1" give "Main
            // Garage [MG1]".
            LoadProperty(MaintShopProperty, rdr.GetString("MaintShopDesc") + " [" + rdr.GetString("MaintShop") + "]");
            LoadProperty(LaborShiftProperty, rdr.GetString("LaborShift"));

            LoadProperty(PreviousHoursProperty, rdr.GetDecimal("PreviousWorkHours"));
            TimeStandardHours = rdr.GetNullableDecimal("TimeStandardHours");
            // LaborRateID and TimeStandardHours are assigned through their private setters, which
            // call LoadProperty.
            LaborRateID = rdr.GetNullableInt32("LaborRateID");
        }

        /// <summary>
        /// A narrower mapping used by the criteria fetch and by the list when its flag is false.
        /// Names, descriptions, shop and shift text, WorkOrderNumber and the hour fields other than
        /// rates stay at their defaults.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(DirectIDProperty, rdr.GetInt32("DirectID"));
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));

            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(LaborShiftStartTimeProperty, rdr.GetDateTime("LaborShiftStartTime"));
            LoadProperty(LaborShiftEndTimeProperty, rdr.GetDateTime("LaborShiftEndTime"));
            LoadProperty(LaborShiftBitMaskProperty, rdr.GetInt32("LaborShiftBitMask"));

            LoadProperty(LaborRateTypeIDProperty, rdr.GetInt32("LaborRateTypeID"));
            LoadProperty(HourlyRateProperty, rdr.GetDecimal("HourlyRate"));
            LoadProperty(OvertimeMultiplierProperty, rdr.GetDecimal("OvertimeMultiplier"));
            // Unlike the shop-floor loader, this one stores the DocumentID column in DocumentID
            // and leaves WorkOrderNumber at 0.
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LaborRateID = rdr.GetNullableInt32("LaborRateID");
        }

        /// <summary>
        /// Loads only what the arrived-technician query returns. DirectID, RepairID and every date
        /// and rate field stay at their defaults.
        /// </summary>
        private void FetchEmployeeArrived(NullableDataReader rdr)
        {
            LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));

            LoadProperty(TechnicianFirstNameProperty, rdr.GetNullableString("FirstName"));
            LoadProperty(TechnicianLastNameProperty, rdr.GetNullableString("LastName"));
            LoadProperty(TechnicianProperty, TechnicianFirstName + " " + TechnicianLastName);

            // Both parts are read with nullable getters, and null concatenates as empty, so a row
            // with neither value gives " []".
            LoadProperty(MaintShopProperty, rdr.GetNullableString("MaintShopDesc") + " [" + rdr.GetNullableString("MaintShop") + "]");

            LoadProperty(LaborShiftProperty, rdr.GetNullableString("LaborShift"));
            // The only loader that sets OnlineStatus.
            LoadProperty(OnlineStatusProperty, rdr.GetNullableString("Status"));
        }
    
        #endregion

        #region | Criteria |

        /// <summary>
        /// Holds the query criteria for TechnicianDirectInfo retrieval.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _technicianID;
            /// <summary>
            /// Nullable, so a criteria object can be built without a repair.
            /// </summary>
            private readonly int? _repairID;

            public int TechnicianID
            {
                get { return _technicianID; }
            }

            public int? RepairID
            {
                get { return _repairID; }
            }

            /// <summary>
            /// Leaves _repairID null; this is the form GetInfoByTechnicianID uses.
            /// </summary>
            public Criteria(int technicianID)
            {
                _technicianID = technicianID;
            }

            public Criteria(int technicianID, int? repairID)
            {
                _technicianID = technicianID;
                _repairID = repairID;
            }
        }

        #endregion

        #region | Nested Commands|
        [Serializable]
        private class CheckTechnicainDirectExistsCommand : CommandBase<CheckTechnicainDirectExistsCommand>
        {
            private readonly int _technicianID;
            private bool _isExists;
            public bool IsExists
            {
                get { return _isExists; }
            }
            public CheckTechnicainDirectExistsCommand(int technicianID)
            {
                _technicianID = technicianID;
            }

            protected override void DataPortal_Execute()
            {
                using (var connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Uses the same procedure as the criteria fetch, but sends only
                    // @p_TechnicianID and no repair parameter.
                    using (var command = connMgr.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianDirectGet"))
                    {
                        command.Parameters.Add(connMgr.CreateParameter("@p_TechnicianID", _technicianID));
                        // ExecuteScalar returns null when the query yields no rows. Only that null
                        // reference is tested, so a first column holding DBNull still counts as
                        // existing.
                        _isExists = !Equals(command.ExecuteScalar(), null);
                    }
                }
            }
        }
        [Serializable]
        private class AnotherTechnicianDirectOnRepairIsExists : CommandBase<AnotherTechnicianDirectOnRepairIsExists>
        {
            private readonly int _technicianID;
            private readonly int _repairID;
            private bool _isExists;
            public bool IsExists
            {
                get { return _isExists; }
            }
            public AnotherTechnicianDirectOnRepairIsExists(int technicianID, int repairID)
            {
                _technicianID = technicianID;
                _repairID = repairID;
            }

            protected override void DataPortal_Execute()
            {
                using (var connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var command = connMgr.CreateCommand(CommandType.StoredProcedure, "Maint.AnotherTechnicianDirectOnRepairIsExists"))
                    {
                        command.Parameters.Add(connMgr.CreateParameter("@p_TechnicianID", _technicianID));
                        command.Parameters.Add(connMgr.CreateParameter("@p_RepairID", _repairID));
                        _isExists = !Equals(command.ExecuteScalar(), null);
                    }
                }
            }
        }
        #endregion
    }
}
