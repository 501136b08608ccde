/*
 * Holds the KpiDefaultSettings items for one KPI ID or one setting string, loaded from the same
 * stored procedure with a different parameter for each criterion. Every item is built with the
 * child flag. Saving the list therefore runs each item's Child_Insert, Child_Update or
 * Child_DeleteSelf inside the list's own TransactionScope.
 */
using System;
using Csla;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Dashboard
{
     [Serializable]
    public class KpiDefaultSettingsList :  BusinessListBase<KpiDefaultSettingsList, KpiDefaultSettings>
    {
        private KpiDefaultSettingsList() { /* require use of factory methods */ }

         /// <summary>
         /// Creates an empty list locally; DataPortal_Create adds nothing.
         /// </summary>
         public static KpiDefaultSettingsList NewKpiDefaultSettingsList()
         {
             return DataPortal.Create<KpiDefaultSettingsList>();
         }

         /// <summary>
         /// The two Get overloads differ only in the criteria type, which selects the matching
         /// DataPortal_Fetch overload.
         /// </summary>
         public static KpiDefaultSettingsList Get(int kpiID)
         {
             return DataPortal.Fetch<KpiDefaultSettingsList>(kpiID);
         }

         public static KpiDefaultSettingsList Get(String kpiSetting)
         {
             return DataPortal.Fetch<KpiDefaultSettingsList>(kpiSetting);
         }


         [RunLocal]
         protected override void DataPortal_Create()
         {
         }

         /// <summary>
         /// Child_Update from the CSLA list base saves removed children first and then new or
         /// changed ones. It runs while a connection manager is held open by the using block, and
         /// the whole pass sits in one transaction.
         /// </summary>
         [Transactional(TransactionalTypes.TransactionScope)]
         protected override void DataPortal_Update()
         {
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 Child_Update();
             }
         }

         /// <summary>
         /// List-changed events are switched off while rows are added, so each Add raises none.
         /// Every returned row becomes a child item, and an empty result leaves the list empty.
         /// </summary>
         private void DataPortal_Fetch(int criteria)
         {
             RaiseListChangedEvents = false;
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsGet"))
                 {
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiID", criteria));
                     using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                     {
                         while (dr.Read())
                         {
                             Add(new KpiDefaultSettings(dr, true));
                         }
                     }
                 }
             }
             RaiseListChangedEvents = true;
         }

         private void DataPortal_Fetch(String criteria)
         {
             RaiseListChangedEvents = false;
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsGet"))
                 {
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiSetting", criteria));
                     using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                     {
                         while (dr.Read())
                         {
                             Add(new KpiDefaultSettings(dr, true));
                         }
                     }
                 }
             }
             RaiseListChangedEvents = true;
         }


    }
}
