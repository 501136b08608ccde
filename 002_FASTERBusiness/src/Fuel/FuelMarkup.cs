using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Fuel
{
    /// <summary>
    /// Encapsulates a Fuel Markup
    /// </summary>
    [Serializable]
    public class FuelMarkup : BusinessBase<FuelMarkup>
    {
        #region Business Properties and Methods

        /// <summary>
        /// The fuel markup ID.
        /// </summary>
        private static readonly PropertyInfo<int> FuelMarkupIDProperty = RegisterProperty(typeof(FuelMarkup),
            new PropertyInfo<int>("FuelMarkupID", "Fuel Markup ID"));

        /// <summary>
        /// FuelMarkup ID
        /// </summary>
        public int FuelMarkupID
        {
            get { return GetProperty(FuelMarkupIDProperty); }
        }

        /// <summary>
        /// The fuel markup type ID.
        /// </summary>
        private static readonly PropertyInfo<int> FuelMarkupTypeIDProperty = RegisterProperty(typeof(FuelMarkup),
            new PropertyInfo<int>("FuelMarkupTypeID", "Fuel Markup Type ID"));

        /// <summary>
        /// FuelMarkup Type ID
        /// </summary>
        public int FuelMarkupTypeID
        {
            get { return GetProperty(FuelMarkupTypeIDProperty); }
            set { SetProperty(FuelMarkupTypeIDProperty, value); }
        }

        /// <summary>
        /// The fuel markup value ID.  This value points to the appropriate value (e.g. Department, Driver, etc.)
        /// </summary>
        private static readonly PropertyInfo<int> FuelMarkupValueIDProperty = RegisterProperty(typeof(FuelMarkup),
            new PropertyInfo<int>("FuelMarkupValueID", "Fuel Markup Value ID"));

        /// <summary>
        /// FuelMarkup Value ID
        /// </summary>
        public int FuelMarkupValueID
        {
            get { return GetProperty(FuelMarkupValueIDProperty); }
            set { SetProperty(FuelMarkupValueIDProperty, value); }
        }

        /// <summary>
        /// The fuel markup amount.
        /// </summary>
        private static readonly PropertyInfo<decimal> FuelMarkupAmountProperty = RegisterProperty(typeof(FuelMarkup),
            new PropertyInfo<decimal>("FuelMarkupAmount", "Fuel Markup Amount"));

        /// <summary>
        /// FuelMarkup Amount
        /// </summary>
        public decimal FuelMarkupAmount
        {
            get { return GetProperty(FuelMarkupAmountProperty); }
            set { SetProperty(FuelMarkupAmountProperty, value); }
        }

        /// <summary>
        /// FuelReference ID
        /// </summary>
        private static readonly PropertyInfo<int?> FuelReferenceIDProperty = RegisterProperty(typeof(FuelMarkup),
            new PropertyInfo<int?>("FuelReferenceID", "Fuel Reference ID"));

        /// <summary>
        /// FuelReference ID
        /// </summary>
        public int? FuelReferenceID
        {
            get { return GetProperty(FuelReferenceIDProperty); }
            set { SetProperty(FuelReferenceIDProperty, value); }
        }

        /// <summary>
        /// For General Markups, indicates the current markup for all transactions.
        /// </summary>
        private static readonly PropertyInfo<bool> IsCurrentProperty = RegisterProperty(typeof(FuelMarkup),
            new PropertyInfo<bool>("IsCurrent", "Is Current"));

        /// <summary>
        /// IsCurrent
        /// </summary>
        public bool IsCurrent
        {
            get { return GetProperty(IsCurrentProperty); }
            set { SetProperty(IsCurrentProperty, value); }
        }

        /// <summary>
        /// The fuel markup type description.
        /// </summary>
        private static readonly PropertyInfo<string> FuelMarkupTypeDescProperty = RegisterProperty(typeof(FuelMarkup),
            new PropertyInfo<string>("FuelMarkupTypeDesc", "Fuel Markup Type Description"));

        /// <summary>
        /// FuelMarkup Type Description
        /// </summary>
        public string FuelMarkupTypeDesc
        {
            get { return GetProperty(FuelMarkupTypeDescProperty); }
        }

        /// <summary>
        /// The fuel markup value type description.
        /// </summary>
        private static readonly PropertyInfo<string> FuelMarkupValueTypeDescProperty = RegisterProperty(
            typeof(FuelMarkup), new PropertyInfo<string>("FuelMarkupValueTypeDesc",
                "Fuel Markup Value Type Description"));

        /// <summary>
        /// FuelMarkup Value Type Description
        /// </summary>
        public string FuelMarkupValueTypeDesc
        {
            get { return GetProperty(FuelMarkupValueTypeDescProperty); }
        }

        /// <summary>
        /// The checksum.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty(typeof(FuelMarkup),
            new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Checksum
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Private constructor to create a new Fuel Markup.
        /// This constructor is being made deliberately private to force the use of NewFuelMarkup
        /// </summary>
        private FuelMarkup()
        {
            // Every markup is created as a child, so it is saved through FuelMarkupList rather
            // than on its own.
            MarkAsChild();
        }

        /// <summary>
        /// Used by the factory method to create a new Fuel Markup
        /// </summary>
        /// <param name="fuelMarkupTypeID"></param>
        /// <param name="fuelMarkupValueID"></param>
        /// <param name="markupAmount"></param>
        /// <param name="isCurrent"></param>
        /// <param name="fuelReferenceID"></param>
        private FuelMarkup(int fuelMarkupTypeID, int fuelMarkupValueID, decimal markupAmount, bool isCurrent,
                           int? fuelReferenceID)
        {
            // The values go in through LoadProperty rather than SetProperty, so no rules run
            // during construction. The new object still counts as new for the list's Insert pass.
            MarkAsChild();
            LoadProperty(FuelMarkupTypeIDProperty, fuelMarkupTypeID);
            LoadProperty(FuelMarkupValueIDProperty, fuelMarkupValueID);
            LoadProperty(FuelMarkupAmountProperty, markupAmount);
            LoadProperty(IsCurrentProperty, isCurrent);
            LoadProperty(FuelReferenceIDProperty, fuelReferenceID);
        }

        #endregion

        #region Permissions

        /// <summary>
        /// User is always allowed to add.
        /// </summary>
        /// <returns></returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// User is always allowed to get.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// User is always allowed to edit.
        /// </summary>
        /// <returns></returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        internal static FuelMarkup NewFuelMarkup(int fuelMarkupTypeID, int fuelMarkupValueID, decimal markupAmount,
                                                 bool isCurrent, int? fuelReferenceID)
        {
            return new FuelMarkup(fuelMarkupTypeID, fuelMarkupValueID, markupAmount, isCurrent, fuelReferenceID);
        }

        /// <summary>
        /// Use the factory method to retrieve a Fuel Markup.
        /// </summary>
        /// <returns>An instance of a Fuel Markup</returns>
        public static FuelMarkup Get(int fuelMarkupID)
        {
            // CanGetObject always returns true here, so this check never throws as written.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelMarkup"));
            return DataPortal.Fetch<FuelMarkup>(fuelMarkupID);
        }

        #endregion

        #region DataAccessPortal

        /// <summary>
        /// Saves Fuel Markup.
        /// </summary>
        /// <returns></returns>
        public new FuelMarkup Save()
        {
            // CanEditObject always returns true, so the save always goes on to base.Save.
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "FuelMarkup"));
            return base.Save();
        }

        #endregion

        #region Data Access Portal

        /// <summary>
        /// Creates a new instance of Fuel Markup from the object Reader provided by the Fuel Markup List GetAll
        /// procedure.  The data portal is bypassed.
        /// </summary>
        /// <param name="rdr"></param>
        internal FuelMarkup(NullableDataReader rdr)
        {
            // Rows from the reader already exist in the database, so the object is marked old. A
            // later save then goes to Update rather than Insert.
            MarkOld();

            Fetch(rdr);
        }
        /// <summary>
        /// Creates a new instance of Fuel Markup from the object Reader provided by the Fuel Markup List GetAll
        /// procedure.  The data portal is bypassed.
        /// </summary>
        /// <param name="rdr"></param>
        /// <param name="isChild"></param>
        internal FuelMarkup(NullableDataReader rdr, bool isChild)
        {
            MarkOld();

            Fetch(rdr);
            // Only this overload can mark the object as a child. The single-argument overload
            // leaves the object as a root.
            if (isChild)
                MarkAsChild();
        }

        /// <summary>
        /// Insert a new instance of Fuel Markup.  Called by the Fuel Markup List.
        /// </summary>
        internal void Insert()
        {
            using (var connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.FuelMarkupInsert"))
                {
                    // Type 4 with IsCurrent set first clears the existing current markup of that
                    // type through a separate data portal command, before this insert runs, so at
                    // most one general markup stays current. The clear is not in the same
                    // transaction as the insert, so if the insert then fails, the old current
                    // markup stays cleared.
                    if (ReadProperty(FuelMarkupTypeIDProperty).Equals((int)FuelMarkUpType.General) && ReadProperty(IsCurrentProperty))
                        ClearCurrentGeneralMarkUpValues(ReadProperty(FuelMarkupTypeIDProperty));

                    cmd.Parameters.Add(connMgr.CreateOutParameter("@p_FuelMarkupID", DbType.Int32));
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_FuelMarkupTypeID", ReadProperty(FuelMarkupTypeIDProperty)));
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_FuelMarkupValueID", ReadProperty(FuelMarkupValueIDProperty)));
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_FuelMarkupAmount", ReadProperty(FuelMarkupAmountProperty)));
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_FuelReferenceID", ReadProperty(FuelReferenceIDProperty)));
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_IsCurrent", ReadProperty(IsCurrentProperty)));
                    // Perform the insert
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.FuelMarkupNew, this);

                    // The new key comes back through the output parameter, so it can only be read
                    // after ExecuteNonQuery has run.
                    LoadProperty(FuelMarkupIDProperty, Convert.ToInt32(cmd.Parameters["@p_FuelMarkupID"].Value));
                    // The checksum is recomputed from the saved field values, so it reflects the
                    // state just written.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Update an existing instance of Fuel Markup.  Called by the Fuel Markup List.
        /// </summary>
        internal void Update()
        {
            using (var connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Same clear-before-save rule as Insert: making a type 4 markup current resets the
                // previous current one first. Here the clear runs before the update command is
                // even created.
                if (ReadProperty(FuelMarkupTypeIDProperty).Equals((int)FuelMarkUpType.General) && ReadProperty(IsCurrentProperty))
                    ClearCurrentGeneralMarkUpValues(ReadProperty(FuelMarkupTypeIDProperty));

                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.FuelMarkupUpdate"))
                {
                    // Only the ID, reference and IsCurrent flag are sent, so changes to type,
                    // value or amount on an existing markup are never written back by this method.
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_FuelMarkupID", ReadProperty(FuelMarkupIDProperty)));
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_FuelReferenceID", ReadProperty(FuelReferenceIDProperty)));
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_IsCurrent", ReadProperty(IsCurrentProperty)));
                    // Perform the update
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.FuelMarkupUpdate, this);

                    // The checksum is refreshed after a successful update, so it matches the
                    // values now stored.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Fetches a Fuel Markup from the database by the FuelMarkupId.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.FuelMarkupGet"))
                {
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_FuelMarkupID", criteria));
                    // Fetch the existing data
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. No row at all is an error rather than an
                        // empty object.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.FuelMarkupGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Fetch a Fuel Markup from the database and populate the business object fields 
        /// with this data.
        /// </summary>
        /// <param name="rdr">The open data reader to populate the fields from</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(FuelMarkupIDProperty, rdr.GetInt32("FuelMarkupID"));
            LoadProperty(FuelMarkupTypeIDProperty, rdr.GetInt32("FuelMarkupTypeID"));
            LoadProperty(FuelMarkupValueIDProperty, rdr.GetInt32("FuelMarkupValueID"));
            LoadProperty(FuelMarkupTypeDescProperty, rdr.GetString("FuelMarkupTypeDesc"));
            // The property is filled from the column FuelMarkupValueDesc, and the amount comes
            // from the FuelMarkupValue column.
            LoadProperty(FuelMarkupValueTypeDescProperty, rdr.GetString("FuelMarkupValueDesc"));
            LoadProperty(FuelMarkupAmountProperty, rdr.GetDecimal("FuelMarkupValue"));
            // FuelReferenceID may be null in the database and stays null here.
            LoadProperty(FuelReferenceIDProperty, rdr.GetNullableInt32("FuelReferenceID"));
            LoadProperty(IsCurrentProperty, rdr.GetBoolean("IsCurrent"));
            // The checksum is taken after every field is loaded, so it covers the full fetched
            // state.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Returns false when the procedure returns no scalar. Otherwise it returns the procedure's
        /// own boolean result.
        /// </summary>
        public static bool ClearCurrentGeneralMarkUpValues(int fuelMarkupTypeID)
        {
            return DataPortal.Execute(new ClearCurrentGeneralMarkUp(fuelMarkupTypeID)).Cleared;
        }

        [Serializable]
        class ClearCurrentGeneralMarkUp : CommandBase<ClearCurrentGeneralMarkUp>
        {
            private readonly int _fuelMarkupTypeID;
            private bool _cleared;

            public bool Cleared
            {
                get { return _cleared; }
            }

            public ClearCurrentGeneralMarkUp(int fuelMarkupTypeID)
            {
                _fuelMarkupTypeID = fuelMarkupTypeID;
            }

            protected override void DataPortal_Execute()
            {
                using (var connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.ClearCurrentGeneralFuelMarkup"))
                    {
                        cmd.Parameters.Add(connMgr.CreateParameter("@p_FuelMarkUpTypeID", _fuelMarkupTypeID));
                        // The clear is recorded against the current user.
                        cmd.Parameters.Add(connMgr.CreateParameter("@p_ModifiedUserID", Function.GetCurrentUserID()));

                        var items = cmd.ExecuteScalar();
                        // A null scalar leaves _cleared false. A non-boolean value would fail the
                        // cast below.
                        if (items != null)
                        {
                            _cleared = (bool)items;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
