/*
 * Provides read-only views of vehicle equivalency classes. TLVehicleEquivalencyClassInfoList loads
 * every row returned by faster.TLVehicleEquivalencyClassGet when it is called with no parameter.
 * TLVehicleEquivalencyClassInfo holds one row, loaded either by the list through its internal
 * reader constructor or on its own through GetInfo, which passes a string as @p_Status. Both paths
 * fill an item through the same private Fetch, and each public factory first checks its own
 * CanGetObject.
 */
using System;
using System.Data;
using System.Security;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLVehicleEquivalencyClassInfoList : ReadOnlyListBase<TLVehicleEquivalencyClassInfoList, TLVehicleEquivalencyClassInfo>
    {
        #region Factory Methods

        private TLVehicleEquivalencyClassInfoList()
        { /* require use of factory methods */ }

        #region Permissions
        /// <summary>
        /// Returns true, so GetInfoList never throws SecurityException unless this method is
        /// changed.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        public static TLVehicleEquivalencyClassInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLVehicleEquivalencyClassInfoList).Name));

            // With no criteria, the data portal calls the parameterless DataPortal_Fetch below.
            return DataPortal.Fetch<TLVehicleEquivalencyClassInfoList>();
        }

        #endregion

        #region Data Access
        private void DataPortal_Fetch()
        {
            // A read-only CSLA list rejects Add, so the list is unlocked and change events are
            // silenced while rows load. Both are restored after the reader is disposed.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVehicleEquivalencyClassGet"))
            using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
            {
                // Each row the parameterless procedure returns becomes one item, in the order
                // returned.
                while (dr.Read())
                {
                    this.Add(new TLVehicleEquivalencyClassInfo(dr));
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }

    [Serializable]
    public class TLVehicleEquivalencyClassInfo : ReadOnlyBase<TLVehicleEquivalencyClassInfo>
    {
        #region Business Methods
        /// <summary>
        /// Each property has only a getter, and its value is set through LoadProperty in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> VehicleEquivalencyClassIDProperty = RegisterProperty<int>(c => c.VehicleEquivalencyClassID);
        public int VehicleEquivalencyClassID
        {
            get { return GetProperty<int>(VehicleEquivalencyClassIDProperty); }
        }

        private static readonly PropertyInfo<string> VehicleEquivalencyClassCodeProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClassCode);
        public string VehicleEquivalencyClassCode
        {
            get { return GetProperty<string>(VehicleEquivalencyClassCodeProperty); }
        }

        private static readonly PropertyInfo<string> VehicleEquivalencyClassDescProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClassDesc);
        public string VehicleEquivalencyClassDesc
        {
            get { return GetProperty<string>(VehicleEquivalencyClassDescProperty); }
        }

        private static readonly PropertyInfo<bool> BaselineProperty = RegisterProperty<bool>(c => c.Baseline);
        public bool Baseline
        {
            get { return GetProperty<bool>(BaselineProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
        }

        private static readonly PropertyInfo<string> DescriptionExProperty = RegisterProperty<string>(c => c.DescriptionEx);
        public string DescriptionEx
        {
            get { return GetProperty<string>(DescriptionExProperty); }
        }

        /// <summary>
        /// Unlike the editable class, which reports its code, this type reports the numeric ID as
        /// its identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return this.ReadProperty(VehicleEquivalencyClassIDProperty);
        }
        #endregion

        #region Factory Methods
        private TLVehicleEquivalencyClassInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// The list's loop has already called Read, so this constructor maps the current row
        /// without advancing the reader.
        /// </summary>
        internal TLVehicleEquivalencyClassInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Permissions
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        public static TLVehicleEquivalencyClassInfo GetInfo(string veStatus)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLVehicleEquivalencyClassInfo).Name));

            // The string is the criteria for DataPortal_Fetch(string), which sends it as
            // @p_Status.
            return DataPortal.Fetch<TLVehicleEquivalencyClassInfo>(veStatus);
        }

        #region Data Access
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVehicleEquivalencyClassGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_Status", criteria));
                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // Only the first row is used. With no row, nothing is loaded and the caller
                    // still gets an object, not null.
                    if (rdr.Read())
                    {
                        Fetch(rdr);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the list and single loads, so a column change here affects both.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(VehicleEquivalencyClassIDProperty, rdr.GetInt32("VehicleEquivalencyClassID"));
            LoadProperty(VehicleEquivalencyClassCodeProperty, rdr.GetString("VehicleEquivalencyClassCode"));
            LoadProperty(VehicleEquivalencyClassDescProperty, rdr.GetString("VehicleEquivalencyClassDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(BaselineProperty, rdr.GetBoolean("Baseline"));
        }
        #endregion
    }
}
