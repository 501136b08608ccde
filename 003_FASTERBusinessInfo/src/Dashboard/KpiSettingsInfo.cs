/*
 * Loads one KPI setting row for the current user as a read-only object. It is reached either on
 * its own through GetInfo or as one element of KpiSettingsInfoList, which builds each entry
 * through the internal reader constructor. Both paths end in Fetch, which copies the reader's
 * current row into the registered properties, so the two paths stay tied to the same
 * Dashboard.KpiSettingsGet columns. GetInfo goes through the CSLA data portal, which calls the
 * private int DataPortal_Fetch; that method sends the current user's ID and the requested settings
 * ID and keeps only the first returned row.
 */
using System.Data.SqlClient;
using System;
using System.Text;
using Csla;
using System.Data;
using System.Security.Permissions;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application;
using System.Net.NetworkInformation;


namespace FASTER.BusinessInfo.Dashboard
{
	[Serializable]
	public class KpiSettingsInfo : ReadOnlyBase<KpiSettingsInfo>
	{
		#region Business Methods

		/// <summary>
		/// Identity combines the user and the individual setting ID, so the same setting ID under
		/// two users compares as distinct; UserID 7 with KpiIndividualSettingsID 42 gives "7:42".
		/// </summary>
		protected override object GetIdValue()
		{
			return string.Format("{0}:{1}", UserID, KpiIndividualSettingsID);
		}

		private static readonly PropertyInfo<int> UserIDProperty =
			  RegisterProperty<int>(c => c.UserID);
		public int UserID
		{
			get { return GetProperty(UserIDProperty); }
		}

		private static readonly PropertyInfo<int> KpiIndividualSettingsIDProperty =
			  RegisterProperty<int>(c => c.KpiIndividualSettingsID);
		public int KpiIndividualSettingsID
		{
			get { return GetProperty(KpiIndividualSettingsIDProperty); }
		}

		private static readonly PropertyInfo<int> KpiIDProperty =
			  RegisterProperty<int>(c => c.KpiID);
		public int KpiID
		{
			get { return GetProperty(KpiIDProperty); }
		}

		private static readonly PropertyInfo<int> KpiSettingIDProperty =
			  RegisterProperty<int>(c => c.KpiSettingID);
		public int KpiSettingID
		{
			get { return GetProperty(KpiSettingIDProperty); }
		}

		private static readonly PropertyInfo<string> KpiSettingProperty =
			  RegisterProperty<string>(c => c.KpiSetting);
		public string KpiSetting
		{
			get { return GetProperty(KpiSettingProperty); }
		}

		private static readonly PropertyInfo<string> ValueProperty =
			  RegisterProperty<string>(c => c.Value);
		public string Value
		{
			get { return GetProperty(ValueProperty); }
		}

		private static readonly PropertyInfo<string> TypeProperty =
			  RegisterProperty<string>(c => c.Type);
		public string Type
		{
			get { return GetProperty(TypeProperty); }
		}

		#endregion

		#region Constructor

		private KpiSettingsInfo()
		{ /* Require use of factory method */ }

		/// <summary>
		/// Used by KpiSettingsInfoList to build one item per reader row; the reader must already be
		/// positioned on a row by Read.
		/// </summary>
		internal KpiSettingsInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion

		#region Factory Methods

		public static bool CanGetObject()
		{
			return true;
		}

		public static KpiSettingsInfo GetInfo(int kpiIndividualSettingsID)
           
		{
			// CanGetObject returns true, so as written this check lets every caller through.
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiSettingsInfo"));

			return DataPortal.Fetch<KpiSettingsInfo>(kpiIndividualSettingsID);
		}
		#endregion
		#region DataPortal Methods

		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(UserIDProperty, dr.GetInt32("UserID"));
			LoadProperty(KpiIndividualSettingsIDProperty, dr.GetInt32("KpiIndividualSettingsID"));
			LoadProperty(KpiIDProperty, dr.GetInt32("KpiID"));
			// Column and property names differ here: the KpiSettingsID column feeds KpiSettingID,
			// and the Setting column below feeds KpiSetting.
			LoadProperty(KpiSettingIDProperty, dr.GetInt32("KpiSettingsID"));
			LoadProperty(KpiSettingProperty, dr.GetString("Setting"));
			LoadProperty(ValueProperty, dr.GetString("Value"));
			LoadProperty(TypeProperty, dr.GetString("Type"));
		}

        private void DataPortal_Fetch(int kpiIndividualSettingsID)
		{
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsGet"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
					cmd.Parameters.Add(cm.CreateParameter("@p_KpiIndividualSettingsID", kpiIndividualSettingsID));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// Only the first row is used; an empty result raises DataPortalException
						// rather than returning an object with default values.
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
						{
							throw new DataPortalException(ExceptionResources.KpiSettingsInfoGet, this);
						}
					}
				}
			}
		}

		#endregion
	}
}
