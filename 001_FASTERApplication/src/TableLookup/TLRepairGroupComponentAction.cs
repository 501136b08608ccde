/*
 * Represents one link between a repair group component and a repair action as an editable CSLA
 * child object. It is either loaded from a data reader row or created empty, and is saved through
 * faster stored procedures. The reader factory runs Child_Create, marks the object as already
 * stored, then copies the columns through Fetch. CSLA's child data portal later sends saves to
 * Child_Insert, Child_Update or Child_Delete according to the object's state. Each of these opens
 * a multi-tenant connection manager and passes the affected row count to
 * Function.CheckRowsAffected. The object's identity is the component and action ID pair, not its
 * own database key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Reflection;
using System.Linq.Expressions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLRepairGroupComponentAction : BusinessBase<TLRepairGroupComponentAction>
    {
        #region [Business Variables/Constants]

        /// <summary>
        /// Database key of the link row; it has no public setter and is filled only by Fetch or
        /// from the insert procedure's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty =
            RegisterProperty<int>(typeof(TLRepairGroupComponentAction), new PropertyInfo<int>("RepairGroupComponentActionID", "Group Component Action ID"));
        private static readonly PropertyInfo<int> RepairGroupComponentIDProperty =
           RegisterProperty<int>(typeof(TLRepairGroupComponentAction), new PropertyInfo<int>("RepairGroupComponentID", "Group Component ID"));
        private static readonly PropertyInfo<int> RepairActionIDProperty =
           RegisterProperty<int>(typeof(TLRepairGroupComponentAction), new PropertyInfo<int>("RepairActionID", "Action ID"));
        public static readonly PropertyInfo<string> ActionProperty =
           RegisterProperty<string>(typeof(TLRepairGroupComponentAction), new PropertyInfo<string>("Action", "Action"));
        public static readonly PropertyInfo<string> ActionDescProperty =
           RegisterProperty<string>(typeof(TLRepairGroupComponentAction), new PropertyInfo<string>("ActionDesc", "Action Description"));
        /// <summary>
        /// Not a stored column: Fetch composes it from Action and ActionDesc at load time.
        /// </summary>
        public static readonly PropertyInfo<string> ActionDescExProperty =
           RegisterProperty<string>(typeof(TLRepairGroupComponentAction), new PropertyInfo<string>("ActionDescEx", "Action Code And Description"));
        /// <summary>
        /// Registered from a lambda, so the property name comes from the IsObsolete expression
        /// rather than a literal string.
        /// </summary>
        public static readonly PropertyInfo<bool> IsObsoleteProperty =
           RegisterProperty<bool>(typeof(TLRepairGroupComponentAction), c => c.IsObsolete);
        #endregion

        #region [Factory Methods]

        /// <summary>
        /// Turns the reader's current row into a child object through the data portal, which calls
        /// Child_Create(SafeDataReader); the caller must already have advanced the reader onto the
        /// row.
        /// </summary>
        internal static TLRepairGroupComponentAction NewTLRepairGroupComponentAction(SafeDataReader rdr)
        {
            return DataPortal.CreateChild<TLRepairGroupComponentAction>(rdr);
        }

        /// <summary>
        /// Creates a blank child without a reader, so no MarkOld runs and the object stays new,
        /// sending a later save to Child_Insert.
        /// </summary>
        public static TLRepairGroupComponentAction NewTLRepairGroupComponentAction()
        {
            return DataPortal.CreateChild<TLRepairGroupComponentAction>();
        }

        private TLRepairGroupComponentAction()
        {
            /* Require use of Factory methods */
        }

        #endregion

        #region [ Data Access Methods ]

        private void Child_Create(SafeDataReader rdr)
        {
            // Runs the base creation logic first; MarkOld then flags the object as already stored
            // and clean, so a later save updates or deletes this row instead of inserting it
            // again.
            this.Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty(RepairGroupComponentIDProperty, rdr.GetInt32("RepairGroupComponentID"));
            LoadProperty(RepairActionIDProperty, rdr.GetInt32("RepairActionID"));
            LoadProperty(ActionProperty, rdr.GetString("Action"));
            LoadProperty(ActionDescProperty, rdr.GetString("ActionDesc"));
            // Must come after the Action and ActionDesc loads because it reads them back through
            // the properties; Action "RPL" with ActionDesc "Replace" gives "RPL Replace".
            LoadProperty(ActionDescExProperty, String.Format("{0} {1}", this.Action, this.ActionDesc));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        }

        private void Child_Insert()
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionInsert"))
                {
                    // Output parameter that receives the new key once the procedure has run.
                    cmd.Parameters.Add(mgr.CreateOutParameter("@p_RepairGroupComponentActionID", DbType.Int32));
                    // Only the component ID, action ID and obsolete flag are sent; Action,
                    // ActionDesc and ActionDescEx are not passed to the insert procedure.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairGroupComponentID", this.ReadProperty(RepairGroupComponentIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairActionID", this.ReadProperty(RepairActionIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLRepairGroupComponentActionNew, this);
                    // The output value can only be read after ExecuteNonQuery, and the cast
                    // expects the procedure to have set it to an integer.
                    LoadProperty(RepairGroupComponentActionIDProperty, (int)cmd.Parameters["@p_RepairGroupComponentActionID"].Value);
                }
            // Marks the newly inserted object as stored and clean so the next save becomes an
            // update.
            MarkOld();
        }

        private void Child_Update()
        {
            Logger.Info("TLRepairGroupComponentAction Child_Update");
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionUpdate"))
                {
                    // Sends the row's key together with the three editable columns.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairGroupComponentActionID", this.ReadProperty(RepairGroupComponentActionIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairGroupComponentID", this.ReadProperty(RepairGroupComponentIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairActionID", this.ReadProperty(RepairActionIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLRepairGroupComponentActionUpdate, this);
                }
            // Clears the new and dirty state so the same values are not written again on the next
            // save.
            MarkOld();
        }

        private void Child_DeleteSelf()
        {
            // Delegates to Child_Delete so both delete entry points share the foreign-key check
            // and the delete procedure.
            this.Child_Delete();
        }

        private void Child_Delete()
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Refuses the delete when other rows reference this link's key; the exception is
                // thrown before the delete procedure runs, so nothing is removed.
                if (ForeignKeyInfoList.GetForeignKeyCount("RepairGroupComponentActionID", this.ReadProperty(RepairGroupComponentActionIDProperty)) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionDelete"))
                {
                    // The delete procedure receives the component and action ID pair, the same
                    // pair GetIdValue uses, not RepairGroupComponentActionID.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairGroupComponentID", this.ReadProperty(RepairGroupComponentIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairActionID", this.ReadProperty(RepairActionIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLRepairGroupComponentActionDelete, this);
                }
            }
        }
        #endregion

        #region [ Public Methods ]

        public int RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
        }

        public int RepairGroupComponentID
        {
            get { return GetProperty(RepairGroupComponentIDProperty); }
            set { SetProperty(RepairGroupComponentIDProperty, value); }
        }

        public int RepairActionID
        {
            get { return GetProperty(RepairActionIDProperty); }
            set { SetProperty(RepairActionIDProperty, value); }
        }

        public string Action
        {
            get { return GetProperty(ActionProperty); }
            set { SetProperty(ActionProperty, value); }
        }

        public string ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
            set { SetProperty(ActionDescProperty, value); }
        }

        public string ActionDescEx
        {
            get { return GetProperty(ActionDescExProperty); }
            set { SetProperty(ActionDescExProperty, value); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        #endregion

        #region [ System Methods and Overrides ]

        /// <summary>
        /// Identity is the pair as text: component 12 with action 7 gives "12:7". A new, unsaved
        /// link therefore has a distinct id before its database key exists.
        /// </summary>
        protected override object GetIdValue()
        {
            return String.Format("{0}:{1}", this.RepairGroupComponentID, this.RepairActionID);
        }

        #endregion

    }
}
