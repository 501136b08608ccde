using Csla;
using FASTER.Application.Common;
using System;
using System.Data;


namespace FASTER.Business.Field
{
    /// <summary>
    /// Child list of the controls under one label, filled from a single reader. Each control is
    /// built from that shared reader instead of opening its own connection.
    /// </summary>
    [Serializable()]
    public class FieldControlList : BusinessListBase<FieldControlList, FieldControl>
    {
        #region Constructor

        private FieldControlList()
        { /* require use of factory methods */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="FieldControlList"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="FieldControlList"/> object.</returns>
        internal static FieldControlList NewFieldControlList()
        {
            return DataPortal.CreateChild<FieldControlList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="FieldControlList"/> object based on given parameters.
        /// </summary>
        /// <param name="LabelID">The Label Id whose field controls are fetched.</param>
        /// <returns>A reference to the fetched <see cref="FieldControlList"/> object.</returns>
        internal static FieldControlList GetFieldControlList(Int32 LabelID)
        {
            return DataPortal.FetchChild<FieldControlList>(LabelID);
        }
        #endregion

        #region Data Access

        protected void Child_Fetch(int criteria)
        {
            // List-changed events are suppressed while rows are added, so bound controls are not
            // notified once per row. They are turned back on after loading.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldControlGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LabelID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        Fetch(rdr);
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// An empty result leaves the list empty and raises no error, unlike the single-control
        /// fetch.
        /// </summary>
        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read())
                this.Add(FieldControl.NewFieldControl(rdr));
        }
        #endregion

        #region Internal Insert and Update Method

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool Exists(FieldControl item)
        {
            return false;
        }
        #endregion
    }
}
