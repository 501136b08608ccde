/*
 * Keeps one editable cost-per-meter record and writes it back through stored procedures. Get
 * reaches DataPortal_Fetch and Fetch through the DataPortal, NewTLCostPerMeter creates a blank
 * object locally, and Save checks permissions before CSLA calls DataPortal_Insert or
 * DataPortal_Update, both of which fill parameters through SetParameters. Fetch, insert and update
 * record the Organization, MeterTypeID and ClassID triple in the Original properties and a
 * checksum of the fields in Crc32. Insert rejects a triple that already exists; Update first
 * re-reads the row to compare checksums, then re-checks the triple only if it changed.
 */
namespace FASTER.Application.TableLookup
{
    #region Using statements

    using System;
    using System.Text;
    using Csla;
    using Csla.Core;
    using Csla.Rules.CommonRules;

    using FASTER.Application.Common;

    #endregion

    #region TLCostPerMeter

    /// <summary><inheritdoc cref="TLCostPerMeter" select="//hierarchy"/></summary>
    [Serializable]
    public class TLCostPerMeter : BusinessBase<TLCostPerMeter>
    {
        #region Property Declaration

        /// <summary>
        /// Registered by lambda, so the property name comes from CostPerMeterID itself; there is no
        /// setter because the ID is set only through LoadProperty, from the fetched row or from the
        /// insert's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> CostPerMeterIDProperty = RegisterProperty<int
            >(c => c.CostPerMeterID);
        /// <summary><inheritdoc cref="CostPerMeterID" select="//member[@name='P:CostPerMeterID']/summary/node()"/>
        /// </summary>
        public int CostPerMeterID
        {
            get { return GetProperty(CostPerMeterIDProperty); }
        }
        /// <summary><inheritdoc cref="CostPerMeterDesc" select="//member[@name='P:CostPerMeterDesc']/summary/node()"/>
        /// </summary>
        private static readonly PropertyInfo<string> CostPerMeterDescProperty
            = RegisterProperty<string>(c => c.CostPerMeterDesc);
        /// <summary><inheritdoc cref="CostPerMeterDesc" select="//member[@name='P:CostPerMeterDesc']/summary/node()"/>
        /// </summary>
        public string CostPerMeterDesc
        {
            get { return GetProperty(CostPerMeterDescProperty); }
            // SetProperty runs the business rules for this property and marks the object dirty;
            // AddBusinessRules caps this text at 60 characters.
            set { SetProperty(CostPerMeterDescProperty, value); }
        }
        /// <summary><inheritdoc cref="Organization" select="//member[@name='P:Organization']/summary/node()"/></summary>
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        /// <summary><inheritdoc cref="Organization" select="//member[@name='P:Organization']/summary/node()"/></summary>
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            // Capped at 3 characters by AddBusinessRules; together with MeterTypeID and ClassID it
            // forms the triple that CheckInsert and CheckUpdate test for duplicates.
            set { SetProperty(OrganizationProperty, value); }
        }
        /// <summary><inheritdoc cref="MeterTypeID" select="//member[@name='P:MeterTypeID']/summary/node()"/></summary>
        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>
            (c => c.MeterTypeID);
        /// <summary><inheritdoc cref="MeterTypeID" select="//member[@name='P:MeterTypeID']/summary/node()"/></summary>
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            // Part of the duplicate-check triple; Fetch copies the loaded value into
            // OriginalMeterTypeID.
            set { SetProperty(MeterTypeIDProperty, value); }
        }
        /// <summary><inheritdoc cref="ClassID" select="//member[@name='P:ClassID']/summary/node()"/></summary>
        private static readonly PropertyInfo<int> ClassIDProperty = RegisterProperty<int>
            (c => c.ClassID);
        /// <summary><inheritdoc cref="ClassID" select="//member[@name='P:ClassID']/summary/node()"/></summary>
        public int ClassID
        {
            get { return GetProperty(ClassIDProperty); }
            // Part of the duplicate-check triple; CheckUpdate compares it against OriginalClassID.
            set { SetProperty(ClassIDProperty, value); }
        }
        /// <summary><inheritdoc cref="IsFreeMeters" select="//member[@name='P:IsFreeMeters']/summary/node()"/></summary>
        private static readonly PropertyInfo<bool> IsFreeMetersProperty = RegisterProperty<bool>
            (c => c.IsFreeMeters);
        /// <summary><inheritdoc cref="IsFreeMeters" select="//member[@name='P:IsFreeMeters']/summary/node()"/></summary>
        public bool IsFreeMeters
        {
            get { return GetProperty(IsFreeMetersProperty); }
            set { SetProperty(IsFreeMetersProperty, value); }
        }
        /// <summary><inheritdoc cref="IsMinimumMeters" select="//member[@name='P:IsMinimumMeters']/summary/node()"/>
        /// </summary>
        private static readonly PropertyInfo<bool> IsMinimumMetersProperty = RegisterProperty<bool>
            (c => c.IsMinimumMeters);
        public bool IsMinimumMeters
        {
            get { return GetProperty(IsMinimumMetersProperty); }
            set { SetProperty(IsMinimumMetersProperty, value); }
        }
        /// <summary><inheritdoc cref="FreeMinimumMeters" select="//member[@name='P:FreeMinimumMeters']/summary/node()"/>
        /// </summary>
        private static readonly PropertyInfo<int?> FreeMinimumMetersProperty = RegisterProperty<int?>
            (c => c.FreeMinimumMeters);
        /// <summary>
        /// Nullable because Fetch reads FreeMinMeters with GetNullableInt32, so a database null
        /// stays null here; AddBusinessRules caps the value at 999999.
        /// </summary>
        public int? FreeMinimumMeters
        {
            get { return GetProperty(FreeMinimumMetersProperty); }
            set { SetProperty(FreeMinimumMetersProperty, value); }
        }
        /// <summary><inheritdoc cref="IsMaximumMeters" select="//member[@name='P:IsMaximumMeters']/summary/node()"/>
        /// </summary>
        private static readonly PropertyInfo<bool> IsMaximumMetersProperty = RegisterProperty<bool>(c => c.IsMaximumMeters);
        public bool IsMaximumMeters
        {
            get { return GetProperty(IsMaximumMetersProperty); }
            set { SetProperty(IsMaximumMetersProperty, value); }
        }
        /// <summary><inheritdoc cref="MaximumMeters" select="//member[@name='P:MaximumMeters']/summary/node()"/>
        /// </summary>
        private static readonly PropertyInfo<int?> MaximumMetersProperty = RegisterProperty<int?
            >(c => c.MaximumMeters);
        /// <summary>
        /// Nullable like FreeMinimumMeters, read from the MaxMeters column and capped at 999999.
        /// </summary>
        public int? MaximumMeters
        {
            get { return GetProperty(MaximumMetersProperty); }
            set { SetProperty(MaximumMetersProperty, value); }
        }
        /// <summary><inheritdoc cref="CostPerMeter" select="//member[@name='P:CostPerMeter']/summary/node()"/></summary>
        private static readonly PropertyInfo<decimal> CostPerMeterProperty
            = RegisterProperty<decimal>(c => c.CostPerMeter);
        /// <summary><inheritdoc cref="CostPerMeter" select="//member[@name='P:CostPerMeter']/summary/node()"/></summary>
        public decimal CostPerMeter
        {
            get { return GetProperty(CostPerMeterProperty); }
            set { SetProperty(CostPerMeterProperty, value); }
        }
        /// <summary><inheritdoc cref="IsObsolete" select="//member[@name='P:IsObsolete']/summary/node()"/></summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary><inheritdoc cref="IsObsolete" select="//member[@name='P:IsObsolete']/summary/node()"/></summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }
         /// <summary><inheritdoc cref="Crc32" select="//member[@name='P:Crc32']/summary/node()"/></summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        /// <summary><inheritdoc cref="Crc32" select="//member[@name='P:Crc32']/summary/node()"/></summary>
        public uint Crc32
        {
            // Checksum of the field values as of the last fetch, insert or update; it has no
            // setter and setting other properties does not recompute it, so CheckConcurrency can
            // compare it with a fresh copy of the stored row.
            get { return GetProperty(Crc32Property); }
        }

         /// <summary><inheritdoc cref="Organization" select="//member[@name='P:Organization']/summary/node()"/></summary>
        private static readonly PropertyInfo<string> OriginalOrganizationProperty 
            = RegisterProperty<string>(c => c.OriginalOrganization);
        /// <summary><inheritdoc cref="Organization" select="//member[@name='P:Organization']/summary/node()"/></summary>
        public string OriginalOrganization
        {
            // Baseline Organization from the last fetch or save; CheckUpdate compares it with the
            // current value to decide whether a duplicate query is needed, and writing it through
            // this setter moves that baseline.
            get { return GetProperty(OriginalOrganizationProperty); }
            set { SetProperty(OriginalOrganizationProperty, value); }
        }
        /// <summary><inheritdoc cref="MeterTypeID" select="//member[@name='P:MeterTypeID']/summary/node()"/></summary>
        private static readonly PropertyInfo<int> OriginalMeterTypeIDProperty = RegisterProperty<int>
            (c => c.OriginalMeterTypeID);
        /// <summary><inheritdoc cref="MeterTypeID" select="//member[@name='P:MeterTypeID']/summary/node()"/></summary>
        public int OriginalMeterTypeID
        {
            // Baseline MeterTypeID, refreshed by Fetch, DataPortal_Insert and DataPortal_Update.
            get { return GetProperty(OriginalMeterTypeIDProperty); }
            set { SetProperty(OriginalMeterTypeIDProperty, value); }
        }
        /// <summary><inheritdoc cref="ClassID" select="//member[@name='P:ClassID']/summary/node()"/></summary>
        private static readonly PropertyInfo<int> OriginalClassIDProperty = RegisterProperty<int
            >(c => c.OriginalClassID);
        /// <summary><inheritdoc cref="ClassID" select="//member[@name='P:ClassID']/summary/node()"/></summary>
        public int OriginalClassID
        {
            // Baseline ClassID, compared with ClassID in CheckUpdate in the same way.
            get { return GetProperty(OriginalClassIDProperty); }
            set { SetProperty(OriginalClassIDProperty, value); }
        }

        #endregion
        
        #region Constructor
            /// <summary>
            /// Private so new objects come from NewTLCostPerMeter and loaded ones from the
            /// DataPortal or the reader constructor.
            /// </summary>
            private TLCostPerMeter()
            { /* Prevent direct creation */ }
            /// <summary>
            /// Builds an object from the reader's current row; CheckConcurrency uses it to get a
            /// separate copy of the stored record.
            /// </summary>
            internal TLCostPerMeter(NullableDataReader rdr)
            {
                // MarkOld flags the object as existing and unchanged, as suits a record read from
                // the database.
                MarkOld();
                Fetch(rdr);
            }
        #endregion

        #region CSLA Overrides

            /// <summary><inheritdoc cref="BusinessBase{TLCostPerMeter}.AddBusinessRules" select="//member[@name='M:AddBusinessRules']/summary/node()"/></summary>
            protected override void AddBusinessRules()
            {
                base.AddBusinessRules();
                // Descriptions longer than 60 characters break this rule, and CSLA refuses to save
                // an object with broken rules.
                BusinessRules.AddRule(new MaxLength(CostPerMeterDescProperty, 60));
                // Up to 3 characters: "ABC" passes, "ABCD" breaks the rule.
                BusinessRules.AddRule(new MaxLength(OrganizationProperty, 3));
                // Upper bound of 999999 on the nullable property; a value of 1000000 breaks the
                // rule.
                BusinessRules.AddRule(new MaxValue<int>(FreeMinimumMetersProperty, 999999));
                BusinessRules.AddRule(new MaxValue<int>(MaximumMetersProperty, 999999));
            }

        #endregion

        #region Can Methods

            /// <summary><inheritdoc cref="CanGetObject" select="//member[@name='M:CanGetObject']/summary/node()"/>
            /// </summary>
            public static bool CanGetObject()
            {
                // Returns true, so Get proceeds for every caller.
                return true;
            }
            /// <summary><inheritdoc cref="CanAddObject" select="//member[@name='M:CanAddObject']/summary/node()"/>
            /// </summary>
            public static bool CanAddObject()
            {
                // Returns true; consulted by NewTLCostPerMeter and by Save for new objects.
                return true;
            }
            /// <summary><inheritdoc cref="CanDeleteObject" 
            /// select="//member[@name='M:CanDeleteObject']/summary/node()"/></summary>
            public static bool CanDeleteObject()
            {
                // Returns true; Save consults it only when the object is marked for deletion.
                return true;
            }
            /// <summary><inheritdoc cref="CanEditObject" select="//member[@name='M:CanEditObject']/summary/node()"/>
            /// </summary>
            public static bool CanEditObject()
            {
                // Returns true; Save consults it on every call, whatever the object's state.
                return true;
            }

        #endregion

        #region Factory Methods

            /// <summary><inheritdoc cref="NewTLCostPerMeter" select="//member[@name='M:NewTLCostPerMeter']/summary/node()"/>
            /// </summary>
            public static TLCostPerMeter NewTLCostPerMeter()
            {
                if (!(CanAddObject()))
                    throw new System.Security.SecurityException(string.Format(
                        ExceptionResources.ObjectAddNotAllowed, "TLCostPerMeter"));
                // DataPortal.Create calls DataPortal_Create, which is marked RunLocal, so a new
                // object is built without a database call and with CostPerMeterID still 0.
                return DataPortal.Create<TLCostPerMeter>();
            }
            /// <summary><inheritdoc cref="Get" select="//member[@name='M:Get(System.Int32)']/summary/node()"/>
            /// </summary>
            public static TLCostPerMeter Get(int costPerMeterID)
            {
                if (!(CanGetObject()))
                    throw new System.Security.SecurityException(string.Format(
                        ExceptionResources.ObjectViewNotAllowed, "TLCostPerMeter"));
                // Routed to DataPortal_Fetch(int); a missing row surfaces as an exception, not as
                // a blank object.
                return DataPortal.Fetch<TLCostPerMeter>(costPerMeterID);
            }

        #endregion

        #region Saving
            /// <summary><inheritdoc cref="Save" select="//member[@name='M:Save']/summary/node()"/></summary>
            public TLCostPerMeter Save()
            {
                // The permission checks run before base.Save, so a refused operation never reaches
                // the DataPortal. Deletion and addition each have their own check and the edit
                // check applies to every save: a new object must pass both CanAddObject and
                // CanEditObject.
                if(this.IsDeleted && !(CanDeleteObject()))
                    throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed,
                        "TLCostPerMeter"));
                if (this.IsNew && !(CanAddObject()))
                    throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed,
                        "TLCostPerMeter"));
                if (!(CanEditObject()))
                    throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed,
                        "TLCostPerMeter"));
                // BusinessBase.Save goes through the DataPortal, which calls DataPortal_Insert
                // when IsNew is true and DataPortal_Update for an existing, changed object.
                return base.Save();
            }
        #endregion

        #region Data Access

            /// <summary><inheritdoc cref="DataPortal_Create" select="//member[@name='M:DataPortal_Create']/summary/node()"/></summary>
            [RunLocal]
            protected override void DataPortal_Create()
            {
                // Evaluates the object-level rules so a new object's validity reflects its default
                // values from the start.
                CheckObjectRules();
            }
            /// <summary><inheritdoc cref="DataPortal_Fetch" select="//member[@name='M:DataPortal_Fetch(System.Int32)']/summary/node()"/></summary>
            private void DataPortal_Fetch(int criteria)
            {
                // Looks the row up by @p_CostPerMeterID alone; the duplicate checks call the same
                // procedure with the Organization, MeterTypeID and ClassID triple instead.
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, 
                        "faster.TLCostPerMeterGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CostPerMeterID", criteria));

                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            // Only the first returned row is used; no row means the ID does not
                            // exist, and a DataPortalException with the TLCostPerMeterGet message
                            // is thrown.
                            if(dr.Read())
                            {
                                Fetch(dr);
                            } 
                            else 
                            {
                                throw new DataPortalException(ExceptionResources.TLCostPerMeterGet, this);
                            }
                        }           
                    }
            }
            /// <summary><inheritdoc cref="Fetch" select="//member[@name='M:Fetch(FASTER.Application.Common.NullableDataReader)']/summary/node()"/></summary>
            private void Fetch(NullableDataReader rdr)
            {
                LoadProperty(CostPerMeterIDProperty, rdr.GetInt32("CostPerMeterID"));
                LoadProperty(CostPerMeterDescProperty, rdr.GetString("CostPerMeterDesc"));
                LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
                LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
                LoadProperty(ClassIDProperty, rdr.GetInt32("ClassID"));
                // The baseline copies are taken from the values just loaded, so right after a
                // fetch CheckUpdate sees the triple as unchanged.
                LoadProperty(OriginalOrganizationProperty, ReadProperty(OrganizationProperty));
                LoadProperty(OriginalMeterTypeIDProperty, ReadProperty(MeterTypeIDProperty));
                LoadProperty(OriginalClassIDProperty, ReadProperty(ClassIDProperty));
                LoadProperty(IsFreeMetersProperty, rdr.GetBoolean("IsFreeMeters"));
                LoadProperty(IsMinimumMetersProperty, rdr.GetBoolean("IsMinMeters"));
                LoadProperty(FreeMinimumMetersProperty, rdr.GetNullableInt32("FreeMinMeters"));
                LoadProperty(IsMaximumMetersProperty, rdr.GetBoolean("IsMaxMeters"));
                LoadProperty(MaximumMetersProperty, rdr.GetNullableInt32("MaxMeters"));
                LoadProperty(CostPerMeterProperty, rdr.GetDecimal("CostPerMeter"));
                LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));

                // Computed last so the checksum covers every field loaded above; CheckConcurrency
                // builds a second object through this same Fetch and compares the two checksums.
                LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
            }

            /// <summary><inheritdoc cref="DataPortal_Insert" select="//member[@name='M:DataPortal_Insert']/summary/node()"/></summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Insert()
            {
                // The Transactional attribute runs this method inside a TransactionScope; an
                // exception thrown anywhere below ends the scope without completing it.
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // The duplicate check comes first, so an existing triple throws EntityExist
                    // before anything is written.
                    CheckInsert(ReadProperty(OrganizationProperty), ReadProperty(MeterTypeIDProperty),
                        ReadProperty(ClassIDProperty));
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, 
                        "faster.TLCostPerMeterInsert"))
                    {
                        SetParameters(ctx, cmd);

                        // The new ID comes back through this output parameter and is read after
                        // the call.
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CostPerMeterID",
                            System.Data.DbType.Int32));

                        // The ExecuteNonQuery result is handed to Function.CheckRowsAffected
                        // together with the TLCostPerMeterNew message and this object.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                            ExceptionResources.TLCostPerMeterNew, this);
                        // The output value is cast straight to int, so the procedure must set it
                        // for the cast to succeed.
                        LoadProperty(CostPerMeterIDProperty, (int)cmd.Parameters["@p_CostPerMeterID"].Value);
                        // Refreshing the baselines and the checksum makes the values just saved
                        // the new reference for a later update's CheckUpdate and CheckConcurrency.
                        LoadProperty(OriginalOrganizationProperty, ReadProperty(OrganizationProperty));
                        LoadProperty(OriginalMeterTypeIDProperty, ReadProperty(MeterTypeIDProperty));
                        LoadProperty(OriginalClassIDProperty, ReadProperty(ClassIDProperty));
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }            
                }
            }
            /// <summary><inheritdoc cref="DataPortal_Update" select="//member[@name='M:DataPortal_Update']/summary/node()"/></summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Update()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Concurrency is checked first: if the stored row changed or disappeared since
                    // this object was loaded, the update stops before the duplicate check or any
                    // write.
                    CheckConcurrency(ReadProperty(CostPerMeterIDProperty));
                    // Only after the concurrency check passes is the triple tested; CheckUpdate
                    // returns at once when it is unchanged.
                    CheckUpdate(ReadProperty(OrganizationProperty), ReadProperty(ClassIDProperty),
                        ReadProperty(MeterTypeIDProperty));
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, 
                        "faster.TLCostPerMeterUpdate"))
                    {
                        SetParameters(ctx, cmd);

                        // Unlike the insert, the existing ID goes in as an input parameter naming
                        // the row to update.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CostPerMeterID", ReadProperty(CostPerMeterIDProperty)));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, 
                            ExceptionResources.TLCostPerMeterUpdate, this);
                        // Same baseline and checksum refresh as after an insert, so a second Save
                        // on this instance compares against the values just written.
                        LoadProperty(OriginalOrganizationProperty, ReadProperty(OrganizationProperty));
                        LoadProperty(OriginalMeterTypeIDProperty, ReadProperty(MeterTypeIDProperty));
                        LoadProperty(OriginalClassIDProperty, ReadProperty(ClassIDProperty));
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }            
                }
            }
            /// <summary><inheritdoc cref="SetParameters" select="//member[@name='M:SetParameters(FASTER.Application.Common.ZennotiaConnectionManager,FASTER.Application.Common.CommandWrapper)']/summary/node()"/></summary>
            private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
            {
                // Fills the parameters shared by insert and update; each caller adds
                // @p_CostPerMeterID afterwards, as an output for insert and an input for update.
                cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CostPerMeterDesc", ReadProperty(CostPerMeterDescProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", ReadProperty(MeterTypeIDProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", ReadProperty(ClassIDProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsFreeMeters", ReadProperty(IsFreeMetersProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsMinimumMeters", ReadProperty(IsMinimumMetersProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_FreeMinimumMeters", 
                    ReadProperty(FreeMinimumMetersProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsMaximumMeters", ReadProperty(IsMaximumMetersProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_MaximumMeters", ReadProperty(MaximumMetersProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CosPerMeter", ReadProperty(CostPerMeterProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            }

            /// <summary><inheritdoc cref="CheckInsert" select="//member[@name='M:CheckInsert(System.String,System.Int32,System.Int32)']/summary/node()"/></summary>
            private void CheckInsert(string Organization, int MeterTypeID, int ClassID)
            {
                // Queries the lookup procedure by the triple and treats any result as an existing
                // record, throwing EntityExist.
                bool exists = false;
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
                        "faster.TLCostPerMeterGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@P_Organization", Organization));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", MeterTypeID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", ClassID));
                        // ExecuteScalar returns null when the procedure yields no rows, and null
                        // is the only result treated as free.
                        exists = !(object.Equals(cmd.ExecuteScalar(), null));
                    }
                // Thrown after the connection and command are disposed, carrying the EntityExist
                // message.
                if(exists)
                {
                    throw new DataPortalException(StringResources.EntityExist, this);
                }
            }
            /// <summary><inheritdoc cref="CheckUpdate" select="//member[@name='M:CheckUpdate(System.String,System.Int32,System.Int32)']/summary/node()"/></summary>
            private void CheckUpdate(string organization, int classID, int meterTypeID)
            {
                bool exists = false;
                // GetChangeState receives each original value paired with its current one. On
                // NoChange the record still has its own triple, and the lookup could match this
                // record's own row, so the check is skipped. Example: Organization and MeterTypeID
                // unchanged but ClassID changed from 2 to 3 counts as a change, and the query runs
                // for the new triple.
                if(Function.GetChangeState(ReadProperty(OriginalOrganizationProperty), organization,
                    ReadProperty(OriginalClassIDProperty), classID, ReadProperty(OriginalMeterTypeIDProperty),
                    meterTypeID).Equals(ChangeState.NoChange))
                {
                    return;
                }
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
                        "faster.TLCostPerMeterGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@P_Organization", organization));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", classID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", meterTypeID));
                        // Same test as CheckInsert written another way: any non-null scalar means
                        // a record already uses the new triple.
                        exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                if(exists)
                {
                    throw new DataPortalException(StringResources.EntityExist, this);
                }
            }
            /// <summary><inheritdoc cref="CheckConcurrency" select="//member[@name='M:CheckConcurrency(System.Int32)']/summary/node()"/></summary>
            private void CheckConcurrency(int costPerMeterID)
            {
                // Reloads the stored row by ID into a separate instance through the reader
                // constructor, whose Fetch computes that copy's checksum.
                TLCostPerMeter obj = null;
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
                        "faster.TLCostPerMeterGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CostPerMeterID", costPerMeterID));
                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (dr.Read())
                            {
                                obj = new TLCostPerMeter(dr);
                            }
                        }
                    }
                // No row means the record no longer exists, which throws EntityNotExist formatted
                // with the type name.
                if (Object.Equals(obj, null))
                {
                    throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLCostPerMeter"), 
                        this);
                }
                // Compares the checksum taken at this object's last load or save with the checksum
                // of the current stored row; any difference throws ConcurrencyException. Local
                // edits do not trigger this, because Crc32 is not recomputed when properties are
                // set.
                if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))
                {
                    throw new DataPortalException(string.Format(StringResources.ConcurrencyException, 
                        "TLCostPerMeter"), this);
                }
            }
        #endregion
    }

    #endregion
}
