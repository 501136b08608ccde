using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Sockets;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Business.Asset;
using FASTER.Business.Inventory;
using FASTER.Business.Maintenance;
using FASTER.Business.Part;

namespace FASTER.Tests
{
    /// <summary>
    /// Rows the tests make for themselves, under fresh codes, so a second run on the same database
    /// passes.
    /// </summary>
    internal static class TestData
    {
        /// <summary>A fresh upper-case code of the given length.</summary>
        public static string Code(int length)
        {
            return Guid.NewGuid().ToString("N").Substring(0, length).ToUpperInvariant();
        }

        /// <summary>A loopback port that nothing listens on, for a stand-in to take.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Runs a parameterized statement (@p_0, @p_1, ...) and returns its first value.</summary>
        public static object Scalar(string sql, params object[] values)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.Text, sql))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_" + i, values[i]));
                }
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Saves a setting through ApplicationSettings (which clears the settings cache); its first
        /// value is kept in saved, when given, for RestoreSettings.
        /// </summary>
        public static void SetSetting(ApplicationSetting setting, string value, Dictionary<ApplicationSetting, string> saved = null)
        {
            ApplicationSettings row = ApplicationSettings.GetBySetting(setting);
            if (saved != null && !saved.ContainsKey(setting))
            {
                saved.Add(setting, row.Value);
            }
            row.Value = value;
            row.Save();
        }

        /// <summary>Puts back the settings SetSetting kept.</summary>
        public static void RestoreSettings(Dictionary<ApplicationSetting, string> saved)
        {
            foreach (var setting in saved)
            {
                SetSetting(setting.Key, setting.Value);
            }
        }

        /// <summary>Runs body with the setting at value, and puts its value back afterwards.</summary>
        public static void WithSetting(ApplicationSetting setting, string value, Action body)
        {
            var saved = new Dictionary<ApplicationSetting, string>();
            SetSetting(setting, value, saved);
            try
            {
                body();
            }
            finally
            {
                RestoreSettings(saved);
            }
        }

        /// <summary>A saved asset of the seeded organization, shop, class and make.</summary>
        public static Asset NewAsset()
        {
            var asset = Asset.NewAsset();
            asset.AssetNumber = "T" + Code(10);
            asset.AssetOrganization = "FLT";
            asset.AssetDepartment = "ROADS";
            asset.AssetShop = "FLT";
            asset.Availability = "AVL";
            asset.Class = "PICKUP";
            asset.BillCode = "STD";
            asset.License = Code(8);
            asset.SerialNumber = Code(17);
            asset.MakeID = 1;
            asset.ModelID = 1;
            asset.StateID = 1;
            asset.Year = 2020;
            return asset.Save();
        }

        /// <summary>A saved wiper blade with stock received at 10.00 the day before (none when stock is 0).</summary>
        public static Part ReceivedPart(string storeroom = "MSR", decimal stock = 5m)
        {
            var part = ActivePart("Wiper blade", storeroom).Save();
            if (stock > 0)
            {
                TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.AddDays(-1), part.PartID, 1, stock, 10m, 0, 0);
            }
            return part;
        }

        /// <summary>An active stock part of that name under a fresh number; not saved.</summary>
        public static Part ActivePart(string partName, string storeroom = "MSR")
        {
            var part = Part.NewPart();
            part.PartNumber = "P-" + Code(10);
            part.Storeroom = storeroom;
            part.PartStatus = "A";
            part.PartName = partName;
            part.PartTypeID = 1;
            part.PartStockTypeID = 1;
            return part;
        }

        /// <summary>A technician "Tech, lastName" of the shop at the seeded labor rate and shift; its TechnicianID.</summary>
        public static int NewTechnician(string lastName, int maintShopID)
        {
            int personID = Convert.ToInt32(Scalar("INSERT INTO faster.Person (FirstName, LastName) VALUES ('Tech', @p_0); SELECT LAST_INSERT_ID();", lastName));
            return Convert.ToInt32(Scalar(
                "INSERT INTO faster.TLTechnician (TechnicianID, PersonID, MaintShopID, LaborRateID, LaborShiftID) " +
                "SELECT COALESCE(MAX(TechnicianID), 0) + 1, @p_0, @p_1, 1, 1 FROM faster.TLTechnician; " +
                "SELECT TechnicianID FROM faster.TLTechnician WHERE PersonID = @p_0;", personID, maintShopID));
        }

        /// <summary>An active work order of the asset in the seeded department and shop, in two hours ago; not saved.</summary>
        public static WorkOrder OpenWorkOrder(int assetID)
        {
            var workOrder = WorkOrder.NewWorkOrder();
            workOrder.AssetID = assetID;
            workOrder.DepartmentID = 1;
            workOrder.MaintShopID = 1;
            workOrder.InDate = DateTime.Now.AddHours(-2);
            workOrder.PriorityID = 1;
            workOrder.Status = "A";
            return workOrder;
        }

        /// <summary>An open repair on the work order with the seeded reason, schedule and repair code; not saved.</summary>
        public static Repair OpenRepair(WorkOrder workOrder)
        {
            var repair = Repair.NewRepair();
            repair.DocumentID = workOrder.DocumentID;
            repair.MaintShopID = workOrder.MaintShopID;
            repair.RepairStatusID = (int)RepairStatus.Open;
            repair.RepairReasonID = 1;
            repair.RepairScheduleID = 1;
            repair.RepairGroupComponentActionID = 1;
            return repair;
        }
    }
}
