using System;
using System.Data;
using Csla;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Field
{
    /// <summary>
    /// Represents he control for each field
    /// </summary>
    [Serializable]
    public class FieldControlInfo : Csla.ReadOnlyBase<FieldControlInfo>
    {
        #region Business Methods

        /// <summary>
        /// Each property is registered once per type through a static field; the first name must
        /// match the public property name for CSLA property lookup.
        /// </summary>
        private static readonly Csla.PropertyInfo<int> ControlIDProperty = Csla.ReadOnlyBase<FieldControlInfo>.RegisterProperty<int>(typeof(FieldControlInfo), new Csla.PropertyInfo<int>("ControlID", "ControlID"));
        /// <summary>
        /// Gets the ControlID.
        /// </summary>
        public int ControlID
        {
            get { return base.GetProperty<int>(ControlIDProperty); }
        }

        private static readonly Csla.PropertyInfo<int> LabelIDProperty = Csla.ReadOnlyBase<FieldControlInfo>.RegisterProperty<int>(typeof(FieldControlInfo), new Csla.PropertyInfo<int>("LabelID", "LabelID"));
        /// <summary>
        /// Gets the LabelID.
        /// </summary>
        public int LabelID
        {
            get { return base.GetProperty<int>(LabelIDProperty); }
        }

        private static readonly Csla.PropertyInfo<string> IdAttributeProperty = Csla.ReadOnlyBase<FieldControlInfo>.RegisterProperty<string>(typeof(FieldControlInfo), new Csla.PropertyInfo<string>("IdAttribute", "Id Attribute"));
        /// <summary>
        /// Gets the IdAttributeProperty.
        /// </summary>
        public string IdAttribute
        {
            get { return base.GetProperty<string>(IdAttributeProperty); }
        }

        private static readonly Csla.PropertyInfo<int> FieldIDProperty = Csla.ReadOnlyBase<FieldControlInfo>.RegisterProperty<int>(typeof(FieldControlInfo), new Csla.PropertyInfo<int>("FieldID", "FieldID"));
        /// <summary>
        /// Gets the Fieldid.
        /// </summary>
        public int FieldID
        {
            get { return base.GetProperty<int>(FieldIDProperty); }
        }

        #endregion

        #region Pseudo-Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="FieldControlInfo"/> object for the
        /// given label ID.
        /// </summary>
        /// <param name="labelID">The label ID.</param>
        /// <returns>A FieldControlInfo object.</returns>
        internal static FieldControlInfo GetFieldControlInfo(int labelID)
        {
            // Looks up by label ID, so if the procedure returns several controls for one label,
            // only the first is kept.
            return DataPortal.FetchChild<FieldControlInfo>(labelID);
        }

        #endregion

        #region Authorization Methods

        private static void AddObjectAuthorizationRules()
        {

        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Private so that instances come only from the data portal or the reader constructor.
        /// </summary>
        private FieldControlInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Builds the item from the reader's current row; used by FieldControlInfoList.
        /// </summary>
        internal FieldControlInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="FieldControlInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The label ID of the object to load.</param>
        private void Child_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldControlGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LabelID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // The first row wins and any others are dropped; zero rows throws.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.FieldControlGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Loads a <see cref="FieldControlInfo"/> object from an existing 
        /// NullableDataReader
        /// </summary>
        /// <param name="rdr">The NullableDataReader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // The reader must supply all four columns; a missing one throws during load.
            LoadProperty(ControlIDProperty, rdr.GetInt32("ControlID"));
            LoadProperty(LabelIDProperty, rdr.GetInt32("LabelID"));
            LoadProperty(FieldIDProperty, rdr.GetInt32("FieldID"));
            LoadProperty(IdAttributeProperty, rdr.GetString("IdAttribute"));
        }

        #endregion

        #region IModel

        #endregion
    }
}
