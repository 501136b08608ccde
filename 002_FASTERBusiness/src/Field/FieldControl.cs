using Csla;
using FASTER.Application.Common;
using System;
using System.Data;
using System.Security;

namespace FASTER.Business.Field
{
    /// <summary>
    /// Child object for one control tied to a field label. It is saved through its parent Field,
    /// which supplies the LabelID on insert.
    /// </summary>
    [Serializable()]
    public class FieldControl : BusinessBase<FieldControl>
    {
        #region Properties

        public Int32 ControlID
        {
            get { return GetProperty(ControlIDProperty); }
        }

        public Int32 LabelID
        {
            get { return GetProperty(LabelIDProperty); }
            set { SetProperty(LabelIDProperty, value); }
        }

        public string IdAttribute
        {
            get { return GetProperty(IdAttributeProperty); }
            set { SetProperty(IdAttributeProperty, value); }
        }

        public string OriginalIdAttribute
        {
            get { return GetProperty(OriginalIdAttributeProperty); }
            set { SetProperty(OriginalIdAttributeProperty, value); }
        }

        public Int32 FieldID
        {
            get { return GetProperty(FieldIDProperty); }
        }
        #endregion

        #region Business Methods

        private static readonly PropertyInfo<Int32> ControlIDProperty = RegisterProperty<Int32>(typeof(FieldControl), new PropertyInfo<Int32>("ControlID", "ControlID"));
        private static readonly PropertyInfo<Int32> LabelIDProperty = RegisterProperty<Int32>(typeof(FieldControl), new PropertyInfo<Int32>("LabelID", "LabelID"));
        private static readonly PropertyInfo<String> IdAttributeProperty = RegisterProperty<String>(typeof(FieldControl), new PropertyInfo<String>("IdAttribute", "Id Attribute"));
        private static readonly PropertyInfo<String> OriginalIdAttributeProperty = RegisterProperty<String>(typeof(FieldControl), new PropertyInfo<String>("OriginalIdAttribute", "Original Id Attribute"));
        private static readonly PropertyInfo<Int32> FieldIDProperty = RegisterProperty<Int32>(typeof(FieldControl), new PropertyInfo<Int32>("FieldID", "FieldID"));
        #endregion

        #region Constructor

        private FieldControl()
        { }

        #endregion

        #region Authorization Rules

        private static void AddObjectAuthorizationRules()
        {
        }

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="FieldControl"/> object, that is in ready to use initial values.
        /// </summary>
        /// <returns>A reference to the created <see cref="FieldControl"/> object.</returns>
        internal static FieldControl NewFieldControl()
        {
            return DataPortal.CreateChild<FieldControl>();
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="FieldControl"/> object from the given DataReader,
        /// that is in ready to use initial values.
        /// </summary>
        /// <returns>A new reference to a <see cref="FieldControl"/> object.</returns>
        internal static FieldControl NewFieldControl(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<FieldControl>(rdr);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="FieldControl"/> object, based on given parameters.
        /// </summary>
        /// <param name="fieldID">The Field Id parameter of the FieldControl to fetch.</param>
        /// <returns>A reference to the fetched <see cref="FieldControl"/> object.</returns>
        internal static FieldControl GetFieldControl(Int32 fieldID)
        {
            return DataPortal.FetchChild<FieldControl>(fieldID);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Called when Csla.DataPortal.CreateChild is called to create a new object. Child object created with this overriding method can not 
        /// child objects unless they are explicitly initialized. This overriding method reinitializes all managed fields. Sets ControlID to 0.
        /// </summary>
        protected override void Child_Create()
        {
            // A new control starts with ID 0 until an insert assigns the real ID from the output
            // parameter.
            LoadProperty(ControlIDProperty, 0); // Temp Controler ID value. It will reset while fetching.
            base.Child_Create();
        }

        /// <summary>
        /// Called when Csla.DataPortal.CreateChild is called to create a new object. This overload lets passing an ADO.net datareader 
        /// into the method instead of opening a new connection to sql server. This overload has to be used when this child object is in a list 
        /// (or collection). Otherwise the app will fall into a connection busy error.
        /// </summary>
        /// <param name="rdr">The prepared datareader returned from parent object.</param>
        private void Child_Create(NullableDataReader rdr)
        {
            // Sets defaults first, then marks old so a later save updates instead of inserting,
            // then loads the reader values over the defaults.
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Loads the first row returned for the field ID. If no row comes back, an error is raised
        /// instead of an empty control.
        /// </summary>
        private void Child_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldControlGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FieldID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.FieldControlGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Only ControlID, LabelID and IdAttribute are read. OriginalIdAttribute and FieldID stay
        /// at their defaults after a fetch.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ControlIDProperty, rdr.GetInt32("ControlID"));
            LoadProperty(LabelIDProperty, rdr.GetInt32("LabelID"));
            LoadProperty(IdAttributeProperty, rdr.GetString("IdAttribute"));
        }

        private void Child_Insert(Field parent)
        {
            // LabelID is always taken from the parent at insert time, overriding any value set on
            // this object.
            LoadProperty(LabelIDProperty, parent.LabelID);
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldControlInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ControlID", DbType.Int32));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FieldControlNew, this);
                    LoadProperty(ControlIDProperty, (int)cmd.Parameters["@p_ControlID"].Value);
                }
            }
        }

        private void Child_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ControlID", this.ReadProperty(ControlIDProperty)));
                    SetParameters(ctx, cmd);
                    // Passes false to the row check where insert and delete pass true, so the
                    // update is held to a different row rule.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.FieldControlUpdate, this);
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_LabelID", this.ReadProperty(LabelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IdAttribute", this.ReadProperty(IdAttributeProperty)));
        }

        private void Child_DeleteSelf()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldControlDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ControlID", this.ReadProperty(ControlIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FieldControlDelete, this);
                }
            }
        }
        #endregion

        #region Internal Insert and Update Method

        /// <summary>
        /// A control counts as a duplicate when a non-null scalar comes back for the same label and
        /// IdAttribute pair.
        /// </summary>
        private void CheckInsert(int labelID, string idAttribute)
        {
            bool check = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldControlGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IdAttribute", idAttribute));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LabelID", labelID));
                    check = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (check)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// When Label ID and Id Attribute are changed update is required. 
        /// When Label ID and Id Attribute are unchanged no update is required.
        /// </summary>
        /// <param name="labelID">Assigned Label ID from Field Manager.</param>
        /// <param name="idAttribute">Assigned Value from UI widget.</param>
        private void CheckUpdate(int labelID, string idAttribute)
        {

            // Only the IdAttribute is compared with its original. A change to labelID alone
            // reports no change and skips the duplicate check.
            ChangeState change = Function.GetChangeState(this.ReadProperty(OriginalIdAttributeProperty), idAttribute);
            if (change.Equals(ChangeState.None))
                return;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldControlGet"))
                {
                    CheckInsert(labelID, idAttribute);
                }
            }
        }
        #endregion
    }
}
