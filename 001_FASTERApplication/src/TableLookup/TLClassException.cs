using System;
using Csla;
using Csla.Core;
using Csla.Serialization;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;


namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLClassException (Business Base class).<br />
    /// This is a generated <see cref="TLClassException"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is an item of <see cref="TLClassExceptionList"/> collection.
    /// </remarks>
    [Serializable]
    public class TLClassException : BusinessBase<TLClassException>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="ClassExceptionID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> ClassExceptionIDProperty = RegisterProperty<int>(c => c.ClassExceptionID);

        /// <summary>
        /// Gets the ClassExceptionID.
        /// </summary>
        /// <value>The ClassException ID.</value>
        public int ClassExceptionID
        {
            // Read-only to callers; only Fetch loads it from the reader, and Child_Update and
            // Child_DeleteSelf use it to find the row to change.
            get { return GetProperty(ClassExceptionIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ClassID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> ClassIDProperty = RegisterProperty<int>(c => c.ClassID);

        /// <summary>
        /// Gets or sets the Class ID.
        /// </summary>
        /// <value>The Class ID.</value>
        public int ClassID
        {
            get { return GetProperty(ClassIDProperty); }
            set { SetProperty(ClassIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MeterTypeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(c => c.MeterTypeID);

        /// <summary>
        /// Gets or sets the Meter Type ID.
        /// </summary>
        /// <value>The Meter Type ID.</value>
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            set { SetProperty(MeterTypeIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MeterDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);

        /// <summary>
        /// Gets the Meter Description.
        /// </summary>
        /// <value>The Meter Description.</value>
        public string MeterDesc
        {
            // Loaded only by Fetch and never sent to the insert or update procedures, so a changed
            // MeterTypeID does not refresh it until the row is fetched again.
            get { return GetProperty(MeterDescProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MinValueMeter"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> MinValueMeterProperty = RegisterProperty<int?>(c => c.MinValueMeter);

        /// <summary>
        /// Gets or sets the minimum meter value.
        /// </summary>
        /// <value>The minimum meter value.</value>
        public int? MinValueMeter
        {
            // Null is kept as null: Fetch skips the load when the column is DBNull, and
            // SetParameters passes the null value straight to the procedure.
            get { return GetProperty(MinValueMeterProperty); }
            set { SetProperty(MinValueMeterProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MaxValueMeter"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> MaxValueMeterProperty = RegisterProperty<int?>(c => c.MaxValueMeter);

        /// <summary>
        /// Gets or sets the maximum meter value.
        /// </summary>
        /// <value>The maximum meter value.</value>
        public int? MaxValueMeter
        {
            get { return GetProperty(MaxValueMeterProperty); }
            set { SetProperty(MaxValueMeterProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MinValueMPG"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal?> MinValueMPGProperty = RegisterProperty<decimal?>(c => c.MinValueMPG);

        /// <summary>
        /// Gets or sets the minimum MPG value.
        /// </summary>
        /// <value>The minimum MPG value.</value>
        public decimal? MinValueMPG
        {
            get { return GetProperty(MinValueMPGProperty); }
            set { SetProperty(MinValueMPGProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MaxValueMPG"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal?> MaxValueMPGProperty = RegisterProperty<decimal?>(c => c.MaxValueMPG);

        /// <summary>
        /// Gets or sets the maximum MPG value.
        /// </summary>
        /// <value>The maximum MPG value.</value>
        public decimal? MaxValueMPG
        {
            get { return GetProperty(MaxValueMPGProperty); }
            set { SetProperty(MaxValueMPGProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MinValueCPM"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal?> MinValueCPMProperty = RegisterProperty<decimal?>(c => c.MinValueCPM);

        /// <summary>
        /// Gets or sets the minimum CPM value.
        /// </summary>
        /// <value>The minimum CPM value.</value>
        public decimal? MinValueCPM
        {
            get { return GetProperty(MinValueCPMProperty); }
            set { SetProperty(MinValueCPMProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MaxValueCPM"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal?> MaxValueCPMProperty = RegisterProperty<decimal?>(c => c.MaxValueCPM);

        /// <summary>
        /// Gets or sets the maximum CPM value.
        /// </summary>
        /// <value>The maximum CPM value.</value>
        public decimal? MaxValueCPM
        {
            get { return GetProperty(MaxValueCPMProperty); }
            set { SetProperty(MaxValueCPMProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method.
        /// </summary>
        private TLClassException()
        {
            /* require use of factory method */
            MarkAsChild();
        }

        /// <summary>
        /// Return new exception Class.
        /// </summary>
        internal static TLClassException NewExceptionClass()
        {
            return new TLClassException();
        }
        /// <summary>
        /// Return  exception Class from database.
        /// </summary>
        internal static TLClassExceptionList GetExceptionClass(int classID)
        {
            return DataPortal.Fetch<TLClassExceptionList>(classID);
        }

        /// <summary>
        /// Return new exception Class.
        /// </summary>
        internal static TLClassException NewExceptionClassChild()
        {
            // Goes through the data portal's CreateChild path, unlike NewExceptionClass, which
            // calls the constructor directly and so runs no Child_Create method.
            return DataPortal.CreateChild<TLClassException>();
        }

        /// <summary>
        /// Factory method.
        /// </summary>
        internal TLClassException(SafeDataReader rdr)
        {
            // Rows read from the database are marked old so the parent list saves them with
            // Child_Update or Child_DeleteSelf and not Child_Insert.
            MarkOld();
            // Marked as a child so the object is saved through its parent list and cannot be saved
            // on its own.
            MarkAsChild();
            Fetch(rdr);
        }

        /// <summary>
        /// Factory method.
        /// </summary>
        private void Child_Create(SafeDataReader rdr)
        {
            // The base creation runs first so that MarkOld and the loaded values are applied after
            // it and are not reset by it.
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Inserts a <see cref="TLClassException"/> object into the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Insert(TLClass parent)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassExceptionInsert"))
                {
                    // The ClassID is taken from the parent, not from this object's ClassID
                    // property, so a value set on the child is not written on insert.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", parent.ClassID));
                    // The generated key comes back in this output parameter and is read back
                    // into ClassExceptionIDProperty after the insert runs.
                    var idParameter = ctx.CreateOutParameter("@p_ClassExceptionID", DbType.Int32);
                    cmd.Parameters.Add(idParameter);

                    // Adds the seven shared threshold parameters after the key parameters, so
                    // insert and update send the same values.
                    SetParameters(ctx, cmd);

                    // Rows affected are checked after the insert; the false flag and resource key
                    // are passed as the shown call gives them.
                    Function.CheckRowsAffected(
                        cmd.ExecuteNonQuery(), false, ExceptionResources.OrderLineItemNew,
                        this);
                    LoadProperty(ClassExceptionIDProperty, Convert.ToInt32(idParameter.Value));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Update(TLClass parent)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassExceptionUpdate"))
                {
                    // The update finds its row by ClassExceptionID only; ClassID is not sent, so
                    // the row cannot move to another class here.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassExceptionID", ReadProperty(ClassExceptionIDProperty)));
                    
                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(
                        cmd.ExecuteNonQuery(), false, ExceptionResources.OrderLineItemNew,
                        this);
                }
            }
        }

        /// <summary>
        /// Shared by insert and update; each parameter name must match the procedure's parameter,
        /// and nullable thresholds go through as null.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", ReadProperty(MeterTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MinValueMeter", ReadProperty(MinValueMeterProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaxValueMeter", ReadProperty(MaxValueMeterProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MinValueMPG", ReadProperty(MinValueMPGProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaxValueMPG", ReadProperty(MaxValueMPGProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MinValueCPM", ReadProperty(MinValueCPMProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaxValueCPM", ReadProperty(MaxValueCPMProperty)));
        }

        private void Fetch(SafeDataReader rdr)
        {
            // ClassID and MeterTypeID are read with no DBNull check, so these columns must never
            // be null in the result set.
            LoadProperty(ClassExceptionIDProperty, rdr.GetInt32("ClassExceptionID"));
            LoadProperty(ClassIDProperty, rdr.GetInt32("ClassID"));
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(MeterDescProperty, rdr.GetString("MeterDesc"));
            // Each threshold is loaded only when the column is not null; otherwise the property
            // keeps its default of null.
            if (!rdr.IsDBNull("MinValueMeter"))
                LoadProperty(MinValueMeterProperty, rdr.GetInt32("MinValueMeter"));
            if (!rdr.IsDBNull("MaxValueMeter"))
                LoadProperty(MaxValueMeterProperty, rdr.GetInt32("MaxValueMeter"));
            if (!rdr.IsDBNull("MinValueMPG"))
                LoadProperty(MinValueMPGProperty, rdr.GetDecimal("MinValueMPG"));
            if (!rdr.IsDBNull("MaxValueMPG"))
                LoadProperty(MaxValueMPGProperty, rdr.GetDecimal("MaxValueMPG"));
            if (!rdr.IsDBNull("MinValueCPM"))
                LoadProperty(MinValueCPMProperty, rdr.GetDecimal("MinValueCPM"));
            if (!rdr.IsDBNull("MaxValueCPM"))
                LoadProperty(MaxValueCPMProperty, rdr.GetDecimal("MaxValueCPM"));           
        }

        /// <summary>
        /// Self deletes the <see cref="TLClassException"/> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf(TLClass parent)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassExceptionDelete"))
                {
                    // Deletes by key only; the parent argument is part of the child-save signature
                    // and is not used here.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassExceptionID", ReadProperty(ClassExceptionIDProperty)));
                    // Here the flag passed to CheckRowsAffected is true, where insert and update
                    // pass false.
                    Function.CheckRowsAffected(
                      cmd.ExecuteNonQuery(), true, ExceptionResources.TLClassDelete, this);
                }
            }
        }

        #endregion
    }
}
