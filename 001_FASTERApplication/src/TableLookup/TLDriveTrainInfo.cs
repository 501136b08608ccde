/*
 * Provides a read-only view of one drive train row, loaded through the data portal from
 * faster.TLDriveTrainGet either by code or by description. Both fetch paths share Fetch, which
 * also builds a combined display text from the description and the code. The internal constructor
 * lets a list load items straight from an open reader.
 */
using System;
using System.Text;
using Csla;
using Csla.Security;
using Csla.Data;
using System.Security.Permissions;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLDriveTrainInfo : ReadOnlyBase<TLDriveTrainInfo>
    {
        #region "Business Properties and Methods"

        public int DriveTrainID
        {
            get { return GetProperty(DriveTrainIDProperty); }
        }
        public string DriveTrain
        {
            get { return GetProperty(DriveTrainProperty); }
        }
        public string DriveTrainDesc
        {
            get { return GetProperty(DriveTrainDescProperty); }
        }
        public Boolean IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }
        /// <summary>
        /// Display text built in Fetch: the description followed by the code in brackets.
        /// </summary>
        public string DriveTrainDescEx
        {
            get { return GetProperty(DriveTrainDescExProperty); }
        }

        #endregion

        #region "Registered Property Info"

        private static readonly PropertyInfo<int> DriveTrainIDProperty =
            RegisterProperty<int>(typeof(TLDriveTrainInfo), new PropertyInfo<int>("DriveTrainID", "Drive Train ID"));
        private static readonly PropertyInfo<string> DriveTrainProperty =
            RegisterProperty<string>(typeof(TLDriveTrainInfo), new PropertyInfo<string>("DriveTrain", "Drive Train"));
        private static readonly PropertyInfo<string> DriveTrainDescProperty =
            RegisterProperty<string>(typeof(TLDriveTrainInfo), new PropertyInfo<string>("DriveTrainDesc", "Drive Train Description"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLDriveTrainInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<string> DriveTrainDescExProperty =
            RegisterProperty<string>(typeof(TLDriveTrainInfo), new PropertyInfo<string>("DriveTrainDescEx", "Drive Train Description Extended"));
        #endregion

        #region "Private & Protected Items"

        private TLDriveTrainInfo() { /* require use of factory methods */ }

        /// <summary>
        /// Used by TLDriveTrainInfoList to build each item from the current reader row without a
        /// separate query.
        /// </summary>
        internal TLDriveTrainInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region "Factory Methods"

        #region "Authorization"

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Fetches by code. A code that matches no row makes DataPortal_Fetch(string) throw with
        /// the TLDriveTrainInfoGet message.
        /// </summary>
        public static TLDriveTrainInfo GetInfo(string driveTrain)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDriveTrainInfo"));
            return DataPortal.Fetch<TLDriveTrainInfo>(driveTrain);
        }

        /// <summary>
        /// Wraps the description in a Criteria object so the data portal picks
        /// DataPortal_Fetch(Criteria) rather than the string overload, which looks up by code.
        /// </summary>
        public static TLDriveTrainInfo GetInfoByDesc(string driveTrainDesc)
        {
            return DataPortal.Fetch<TLDriveTrainInfo>(new Criteria() { DriveTrainDesc = driveTrainDesc });
        }

        #endregion

        #region "Data Access"

        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDriveTrainGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrain", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLDriveTrainInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Carries only the description. Its distinct type is what separates the by-description
        /// fetch from the by-code fetch.
        /// </summary>
        [Serializable()]
        private class Criteria : CriteriaBase<Criteria>
        {
            private static PropertyInfo<string> DriveTrainDescProperty = RegisterProperty<string>(c => c.DriveTrainDesc);

            public string DriveTrainDesc
            {
                get { return ReadProperty(DriveTrainDescProperty); }
                set { LoadProperty(DriveTrainDescProperty, value); }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDriveTrainGet"))
                {
                    // Only the description parameter is sent. No match throws the same
                    // TLDriveTrainInfoGet error as the code lookup.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrainDesc", criteria.DriveTrainDesc));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLDriveTrainInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(DriveTrainIDProperty, dr.GetInt32("DriveTrainID"));
            LoadProperty(DriveTrainProperty, dr.GetString("DriveTrain"));
            LoadProperty(DriveTrainDescProperty, dr.GetString("DriveTrainDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Built after the description and code are loaded. For example, description Four Wheel
            // Drive and code 4WD give Four Wheel Drive [4WD].
            LoadProperty(DriveTrainDescExProperty, string.Format("{0} [{1}]", ReadProperty(DriveTrainDescProperty), ReadProperty(DriveTrainProperty)));
        }
        #endregion
    }
}
