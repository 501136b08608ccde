/*
 * Represents a fuel site and pump name linked to a fuel cost ID, and inserts that link through a
 * stored procedure. Instances are always marked as children and are created only through
 * NewFuelSitePump, which loads the three values without running rules. Its Insert method is called
 * by the owning list's Update; there is no fetch or update path.
 */
using System.Data;
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Fuel
{
    public class FuelSitePump : BusinessBase<FuelSitePump>
    {
        #region  Factory Methods

        private FuelSitePump()
        {
            MarkAsChild();
        }

        /// <summary>
        /// LoadProperty sets the values without running rules or marking the object dirty. IsNew is
        /// still true, which is the flag that FuelSitePumpList.Update checks.
        /// </summary>
        private FuelSitePump(string fuelSite, string pump, int fuelCostID)
        {
            MarkAsChild();
            LoadProperty(FuelSiteProperty, fuelSite);
            LoadProperty(PumpProperty, pump);
            LoadProperty(FuelCostIDProperty, fuelCostID);
        }
        #endregion
        private static readonly PropertyInfo<string> FuelSiteProperty = RegisterProperty<string>(typeof(FuelSitePump), new PropertyInfo<string>("FuelSite", "Fuel Site"));


        public string FuelSite
        {
            get => GetProperty(FuelSiteProperty);
            set => SetProperty(FuelSiteProperty, value);
        }

        private static readonly PropertyInfo<string> PumpProperty = RegisterProperty<string>(typeof(FuelSitePump), new PropertyInfo<string>("Pump", "Pump"));


        public string Pump
        {
            get => GetProperty(PumpProperty);
            set => SetProperty(PumpProperty, value);
        }

        private static readonly PropertyInfo<int> FuelCostIDProperty = RegisterProperty<int>(typeof(FuelSitePump), new PropertyInfo<int>("FuelCostID", "Fuel Cost ID"));

        public int FuelCostID
        {
            get => GetProperty(FuelCostIDProperty);
            set => SetProperty(FuelCostIDProperty, value);
        }

        /// <summary>
        /// Composite identity made from all three values. For example, site "A", pump "3" and cost
        /// ID 12 give "A:3:12".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}:{2}", ReadProperty(FuelSiteProperty), ReadProperty(PumpProperty), ReadProperty(FuelCostIDProperty));
        }

        /// <summary>
        /// Returns true without consulting any rule.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        internal static FuelSitePump NewFuelSitePump(string fuelSite, string pump, int fuelCostID)
        {
            return new FuelSitePump(fuelSite, pump, fuelCostID);
        }



        /// <summary>
        /// Sends the three values to the insert procedure on its own connection. Nothing is read
        /// back, and the object's state flags are not changed here.
        /// </summary>
        internal void Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd =
                    ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelSitePumpInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelCostID", ReadProperty(FuelCostIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSite", ReadProperty(FuelSiteProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pump", ReadProperty(PumpProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.FuelSitePumpNew, this);
                }
            }

        }
    }
}
