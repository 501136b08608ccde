/*
 * Loads all GPS locations for one asset into a list. GetList passes the asset ID to
 * DataPortal_Fetch, which turns each row of the get procedure into a GpsLocation through its
 * reader constructor, so each item starts as an existing object rather than a new one.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using System.ComponentModel.DataAnnotations;

namespace FASTER.Business.Telematics
{
	[Serializable]
	public class GpsLocationList : BusinessListBase<GpsLocationList, GpsLocation>
	{
		#region  Constructors 

		private GpsLocationList() { }
		#endregion

		#region  Factory Methods 

        public static GpsLocationList GetList(int assetID)
        {
            return DataPortal.Fetch<GpsLocationList>(assetID);
        }


		private void DataPortal_Fetch(int criteria)
		{
			// List change events stay off while rows are added, so bound views are not notified
			// once per item; they are switched back on after the reader is done.
			RaiseListChangedEvents = false;
            using (FASTER.Application.Common.ZennotiaConnectionManager sqlManager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (FASTER.Application.Common.CommandWrapper command = sqlManager.CreateCommand(CommandType.StoredProcedure, "asset.GpsLocationGet"))
                {
                    command.Parameters.Add(sqlManager.CreateParameter("@p_AssetID", criteria));

                    using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            Add(new GpsLocation(reader));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
		}
		#endregion
	}
}
