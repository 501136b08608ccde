using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// A Mobile Carrier entry with the list of text message gateways.
    /// </summary>
    [Serializable()]
    public class TLMobilePhoneCarrier : BusinessBase<TLMobilePhoneCarrier>
    {

        #region Business Methods

        /// <summary>
        /// Has no setter; the value is only loaded from the database on fetch, or taken from the
        /// insert output parameter after an insert.
        /// </summary>
        private static readonly PropertyInfo<int> MobilePhoneCarrierIDProperty = RegisterProperty<int>(c => c.MobilePhoneCarrierID);
        /// <summary>
        /// Gets the Mobile Carrier Id value.
        /// </summary>
        public int MobilePhoneCarrierID
        {
            get { return GetProperty(MobilePhoneCarrierIDProperty); }
        }

        private static readonly PropertyInfo<string> MobileCarrierProperty =
            RegisterProperty<string>(c => c.MobileCarrier);
        /// <summary>
        /// Gets or sets the Mobile Carrier value.
        /// </summary>
        public string MobileCarrier
        {
            get { return GetProperty(MobileCarrierProperty); }
            set { SetProperty(MobileCarrierProperty, value); }
        }

        private static readonly PropertyInfo<string> MobileCarrierGatewayProperty =
            RegisterProperty<string>(c => c.MobileCarrierGateway);
        /// <summary>
        /// Gets or sets the Mobile Carrier Gateway value.
        /// </summary>
        public string MobileCarrierGateway
        {
            get { return GetProperty(MobileCarrierGatewayProperty); }
            set { SetProperty(MobileCarrierGatewayProperty, value); }
        }

        /// <summary>
        /// Copies of the name and gateway as they were last fetched. CheckUpdate compares against
        /// them to decide which unique keys must be rechecked.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalMobileCarrierProperty =
            RegisterProperty<string>(c => c.OriginalMobileCarrier);
        /// <summary>
        /// Gets the original Mobile Carrier value for change detection.
        /// </summary>
        public string OriginalMobileCarrier
        {
            get { return GetProperty(OriginalMobileCarrierProperty); }
        }

        private static readonly PropertyInfo<string> OriginalMobileCarrierGatewayProperty =
            RegisterProperty<string>(c => c.OriginalMobileCarrierGateway);
        /// <summary>
        /// Gets the original Mobile Carrier Gateway value for change detection.
        /// </summary>
        public string OriginalMobileCarrierGateway
        {
            get { return GetProperty(OriginalMobileCarrierGatewayProperty); }
        }

        /// <summary>
        /// Obsolete carriers are kept rather than removed, so the list can be filtered on this
        /// flag.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary>
        /// Gets or sets a value indicating whether this carrier is obsolete.
        /// </summary>
        /// <value><c>true</c> if this carrier is obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Crc32"/> property.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        /// <summary>
        /// Gets the crc32 value.
        /// </summary>
        public uint Crc32
        {
            // Checksum over the field values as last loaded or saved. CheckConcurrency compares it
            // with a fresh read of the row to detect edits made by someone else.
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Prevents a default instance of the <see cref="TLMobilePhoneCarrier"/> class from being created.
        /// </summary>
        private TLMobilePhoneCarrier()
        { /* Require use of factory method */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="TLMobilePhoneCarrier"/> class.
        /// </summary>
        /// <param name="rdr">The reader.</param>
        internal TLMobilePhoneCarrier(SafeDataReader rdr)
        {
            // Marking the object old before Fetch means a later Save runs an update, not an
            // insert. This constructor is used when reading back the current row for the
            // concurrency check.
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// New the TL mobile carrier.
        /// </summary>
        /// <returns></returns>
        public static TLMobilePhoneCarrier NewTLMobilePhoneCarrier()
        {
            // DataPortal_Create is marked RunLocal, so a new carrier is built without a server
            // trip and only runs the object rules.
            return DataPortal.Create<TLMobilePhoneCarrier>();
        }

        /// <summary>
        /// Gets the specified Mobile Carrier Identifier.
        /// </summary>
        /// <param name="mobilePhoneCarrierID">The mobile phone carrier ID.</param>
        /// <returns></returns>
        public static TLMobilePhoneCarrier Get(int mobilePhoneCarrierID)
        {
            return DataPortal.Fetch<TLMobilePhoneCarrier>(mobilePhoneCarrierID);
        }

        /// <summary>
        /// Saves the object.
        /// </summary>
        /// <returns></returns>
        public TLMobilePhoneCarrier Save()
        {
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// <see cref="DataPortal_Create"/> is called by the <see cref="Csla.DataPortal"/>
        /// on the server when a new object is to be created.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Fetch the Mobile Carrier
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMobilePhoneCarrierGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MobilePhoneCarrierID", criteria));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // No matching row means the ID does not exist, so the fetch fails
                            // instead of returning an empty carrier.
                            throw new DataPortalException(ExceptionResources.TLMobileCarrierGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the specified Mobile Carrier.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        private void Fetch(SafeDataReader dr)
        {
            // now set our initial values
            LoadProperty(MobilePhoneCarrierIDProperty, dr.GetInt32("MobilePhoneCarrierID"));
            LoadProperty(MobileCarrierProperty, dr.GetString("MobileCarrier"));
            LoadProperty(MobileCarrierGatewayProperty, dr.GetString("MobileCarrierGateway"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // The originals must be loaded after the current values, because they are read from
            // them. Loading them earlier would copy nulls.
            LoadProperty(OriginalMobileCarrierProperty, ReadProperty(MobileCarrierProperty));
            LoadProperty(OriginalMobileCarrierGatewayProperty, ReadProperty(MobileCarrierGatewayProperty));
            // The checksum comes last so it covers every loaded field, originals included. A fetch
            // of the same row therefore always yields the same value.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Inserts the Mobile Carrier.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                
                // The uniqueness check runs before the insert and inside the same transaction
                // scope, so a duplicate name or gateway is rejected before any row is written.
                CheckInsert(ReadProperty(MobileCarrierProperty), ReadProperty(MobileCarrierGatewayProperty));
               
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMobilePhoneCarrierInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_MobilePhoneCarrierID", DbType.Int32));

                    int rowsAffected = cmd.ExecuteNonQuery();

                    Function.CheckRowsAffected(rowsAffected, true, ExceptionResources.TLMobileCarrierNew, this);

                    // now get the out parameters/return values
                    LoadProperty(MobilePhoneCarrierIDProperty, (int)cmd.Parameters["@p_MobilePhoneCarrierID"].Value);
                    LoadProperty(OriginalMobileCarrierProperty, ReadProperty(MobileCarrierProperty));
                    LoadProperty(OriginalMobileCarrierGatewayProperty, ReadProperty(MobileCarrierGatewayProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Parameters for insert or update.
        /// </summary>
        /// <param name="ctx">The managed context info.</param>
        /// <param name="cmd">The command.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Insert and update send the same three columns. Update adds only the ID, and insert
            // adds the ID as an output.
            cmd.Parameters.Add(ctx.CreateParameter("@p_MobileCarrier", ReadProperty(MobileCarrierProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MobileCarrierGateway", ReadProperty(MobileCarrierGatewayProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Updates the Mobile Carrier.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
               
                // Check for changes to unique keys
                CheckUpdate(ReadProperty(MobileCarrierProperty), ReadProperty(MobileCarrierGatewayProperty));
                CheckConcurrency(ReadProperty(MobilePhoneCarrierIDProperty));
                
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMobilePhoneCarrierUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MobilePhoneCarrierID", ReadProperty(MobilePhoneCarrierIDProperty)));

                    int rowsAffected = cmd.ExecuteNonQuery();

                    Function.CheckRowsAffected(rowsAffected, true, ExceptionResources.TLMobileCarrierUpdate, this);

                    // The checksum is refreshed after a successful update so that a second Save on
                    // the same instance passes the concurrency check.
                    LoadProperty(OriginalMobileCarrierProperty, ReadProperty(MobileCarrierProperty));
                    LoadProperty(OriginalMobileCarrierGatewayProperty, ReadProperty(MobileCarrierGatewayProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Self deletes the Mobile Carrier.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(MobilePhoneCarrierIDProperty));
        }

        /// <summary>
        /// Deletes the specified Mobile Carrier.
        /// </summary>
        /// <param name="criteria">The Mobile Carrier ID.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {      
                // A delete is also refused when the row changed since it was read. When called by
                // ID, this instance's checksum must still match the stored row.
                CheckConcurrency(criteria);
                
                // Now verify the relationships
                if (ForeignKeyInfoList.GetForeignKeyCount("MobilePhoneCarrierID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMobilePhoneCarrierDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MobilePhoneCarrierID", criteria));

                    int rowsAffected = cmd.ExecuteNonQuery();

                    Function.CheckRowsAffected(rowsAffected, true, ExceptionResources.TLMobileCarrierDelete, this);

                }
            }
        }

        #region Check Methods

        /// <summary>
        /// Checks the insert, making sure all unique records are unique.
        /// </summary>
        /// <param name="mobileCarrier">The mobile carrier.</param>
        /// <param name="mobileCarrierGeteway">The mobile carrier geteway.</param>
        /// <exception cref="DataPortalException"></exception>
        private void CheckInsert(string mobileCarrier, string mobileCarrierGeteway)
        {
            bool exist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMobilePhoneCarrierGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MobileCarrier", mobileCarrier));
                    exist = !Equals(cmd.ExecuteScalar(), null);

                    if (!exist)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MobileCarrierGateway", mobileCarrierGeteway));
                        // Setting the name to null makes the second lookup match on the gateway
                        // only. A carrier with a new name but a reused gateway is still caught
                        // this way.
                        cmd.Parameters["@p_MobileCarrier"].Value = null;                  
                        exist = !Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }

            if (exist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Checks the update, making sure all unique records are unique
        /// while allowing for parameters to specifically not be checked.
        /// </summary>
        /// <param name="mobileCarrier">The mobile carrier.</param>
        /// <param name="mobileCarrierGeteway">The mobile carrier geteway.</param>
        private void CheckUpdate(string mobileCarrier, string mobileCarrierGeteway)
        {
            bool exist = false;
            ChangeState result = Function.GetChangeState(ReadProperty(OriginalMobileCarrierProperty), mobileCarrier, ReadProperty(OriginalMobileCarrierGatewayProperty), mobileCarrierGeteway);

            if (result.Equals(ChangeState.NoChange))
            {
                return;
            }
            
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMobilePhoneCarrierGet"))
                {
                    if (result.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MobileCarrier", mobileCarrier));   
                        exist = !Equals(cmd.ExecuteScalar(), null);
                    }
                    else if (result.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MobileCarrierGateway", mobileCarrierGeteway));
                        exist = !Equals(cmd.ExecuteScalar(), null);
                    }
                    else
                    {
                        // When both keys changed, both are checked through CheckInsert, which
                        // throws on its own. In that branch exist stays false.
                        CheckInsert(mobileCarrier, mobileCarrierGeteway);
                    }
                }
            }

            if (exist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Checks the concurrency.
        /// </summary>
        /// <param name="mobilePhoneCarrierID">The mobile phone carrier ID.</param>
        private void CheckConcurrency(int mobilePhoneCarrierID)
        {
            TLMobilePhoneCarrier current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMobilePhoneCarrierGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MobilePhoneCarrierID", mobilePhoneCarrierID));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // Built through the reader constructor, so the checksum is computed
                            // exactly as in Fetch and the two values are comparable.
                            current = new TLMobilePhoneCarrier(dr);
                        }
                    }
                }
            }

            if (Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLMobilePhoneCarrier"), this);
            }

            // Now check for concurrency
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLMobilePhoneCarrier"), this);
            }
        }

        #endregion

        #endregion
    }
}
