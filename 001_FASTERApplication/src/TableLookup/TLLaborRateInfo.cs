namespace FASTER.Application.TableLookup
{
    using System;
    using System.Security;
    using System.Data;
    using System.Data.SqlClient;
    using Csla;
    using Csla.DataPortalClient;
    using Csla.Data;
    using FASTER.Application.Common;

    /// <summary>
    /// TLLaborRateInfo (ReadOnly object).
    /// </summary>
    /// <remarks>
    /// This is a read only object that has been retrieved from <see cref="TLLaborRateInfoList"/> collection.
    /// </remarks>
    [Serializable]
    public class TLLaborRateInfo : ReadOnlyBase<TLLaborRateInfo>
    {
        #region Business Methods

        #region LaborRateID

        /// <summary>
        /// Maintains metadata about <see cref="LaborRateID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> LaborRateIDProperty = RegisterProperty<int>(typeof(TLLaborRateInfo), new PropertyInfo<int>("LaborRateID", "Labor Rate ID"));

        /// <summary>
        /// Gets the Labor Rate ID.
        /// </summary>
        /// <value>The LaborRateID.</value>
        public int LaborRateID
        {
            get { return GetProperty(LaborRateIDProperty); }
        }

        #endregion

        #region LaborRateDesc

        /// <summary>
        /// Maintains metadata about <see cref="LaborRateDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> LaborRateDescProperty = RegisterProperty<string>(typeof(TLLaborRateInfo), new PropertyInfo<string>("LaborRateDesc", "Labor Rate Desc"));

        /// <summary>
        /// Gets the Labor Rate Desc.
        /// </summary>
        /// <value>The LaborRateDesc.</value>
        public string LaborRateDesc
        {
            get { return GetProperty(LaborRateDescProperty); }
        }

        #endregion

        #region StandardRate

        /// <summary>
        /// Maintains metadata about <see cref="StandardRate"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> StandardRateProperty = RegisterProperty<decimal>(typeof(TLLaborRateInfo), new PropertyInfo<decimal>("StandardRate", "Standard Rate"));

        /// <summary>
        /// Gets the Standard Rate.
        /// </summary>
        /// <value>The StandardRate.</value>
        public decimal StandardRate
        {
            get { return GetProperty(StandardRateProperty); }
        }

        #endregion

        #region IndirectRate

        /// <summary>
        /// Maintains metadata about <see cref="IndirectRate"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> IndirectRateProperty = RegisterProperty<decimal>(typeof(TLLaborRateInfo), new PropertyInfo<decimal>("IndirectRate", "Indirect Rate"));

        /// <summary>
        /// Gets the Indirect Rate.
        /// </summary>
        /// <value>The IndirectRate.</value>
        public decimal IndirectRate
        {
            get { return GetProperty(IndirectRateProperty); }
        }

        #endregion

        #region OvertimeMultiplier

        /// <summary>
        /// Maintains metadata about <see cref="OvertimeMultiplier"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> OvertimeMultiplierProperty = RegisterProperty<decimal>(typeof(TLLaborRateInfo), new PropertyInfo<decimal>("OvertimeMultiplier", "Overtime Multiplier"));

        /// <summary>
        /// Gets the Overtime Multiplier.
        /// </summary>
        /// <value>The OvertimeMultiplier.</value>
        public decimal OvertimeMultiplier
        {
            get { return GetProperty(OvertimeMultiplierProperty); }
        }

        #endregion

        #region IsObsolete

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLLaborRateInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Gets the Is Obsolete.
        /// </summary>
        /// <value>The IsObsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        #endregion

        #region IIdentity Implementation
        protected override object GetIdValue()
        {
            return LaborRateID; 
        }
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TLLaborRateInfo"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private TLLaborRateInfo()
        {
            // Prevent direct creation of this class
        }

        /// <summary>
        /// Used by the list fetch to build one item from the current reader row without another
        /// database call.
        /// </summary>
        internal TLLaborRateInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }


        /// <summary>
        /// Factory method. Loads a <see cref="TLLaborRateInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="laborRateID">The _LaborRateID parameter of the TLLaborRateInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLLaborRateInfo"/> object.</returns>
        public static TLLaborRateInfo GetInfo(Int32 laborRateID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborRateInfo"));
            return DataPortal.Fetch<TLLaborRateInfo>(laborRateID);
        }


        /// <summary>
        /// Factory method. Loads a <see cref="TLLaborRateInfo"/> object from the database.
        /// </summary>
        /// <param name="technicianID">The TechnicianID.</param>
        /// <returns>A reference to the fetched <see cref="TLLaborRateInfo"/> object.</returns>
        public static TLLaborRateInfo GetInfoByTechnician(int technicianID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborRateInfo"));
            // The technician ID is wrapped in a criteria class so that the data portal picks this
            // fetch over the one that takes a labor rate ID.
            return DataPortal.Fetch<TLLaborRateInfo>(new Criteria(technicianID));
        }
        #endregion

        #region DataPortal methods

        #region DataPortal_Fetch

        /// <summary>
        /// Loads a single rate by its ID and throws when no row matches.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborRateGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateID", criteria));

                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        throw new DataPortalException(ExceptionResources.TLLaborRateInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the rate tied to a technician; only the first row is read, and the fetch throws
        /// when there is none.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborRateByTechnicianGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
                
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        throw new DataPortalException(ExceptionResources.TLLaborRateInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Called when [fetch].
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        private void Fetch(NullableDataReader rdr)
        {
            
            // Unlike the editable object, this loads no original values or checksum, since a read
            // only item is never saved.
            LoadProperty(LaborRateIDProperty, rdr.GetInt32("LaborRateID"));
            LoadProperty(LaborRateDescProperty, rdr.GetString("LaborRateDesc"));
            LoadProperty(StandardRateProperty, rdr.GetDecimal("StandardRate"));
            LoadProperty(IndirectRateProperty, rdr.GetDecimal("IndirectRate"));
            LoadProperty(OvertimeMultiplierProperty, rdr.GetDecimal("OvertimeMultiplier"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        }
        #endregion

        #endregion

        #region Criteria

        /// <summary>
        /// Must be serializable because it travels through the data portal.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _technicianID;

            public int TechnicianID
            {
                get { return _technicianID; }
            }

            public Criteria(int technicianID)
            {
                _technicianID = technicianID;
            }
        }
        #endregion
    }
}
