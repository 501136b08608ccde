using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
	/// <summary>
	/// AssetTemplateEngineList (editable child list).<br/>
	/// This is a generated <see cref="AssetTemplateEngineList"/> business object.
	/// </summary>
    [Serializable]
    public class AssetTemplateEngineList : BusinessListBase<AssetTemplateEngineList, AssetTemplateEngine>
	{
        #region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="AssetTemplateEngineList"/> class.
		/// </summary>
        /// <remarks>
        /// Do not use to create a Csla List. Use factory methods instead.
        /// </remarks>
        private AssetTemplateEngineList()
        {
            /* Do not use to create a Csla List. Use factory methods instead. */
        }
        #endregion

        #region Factory Methods

        public static AssetTemplateEngineList GetAssetTemplateEngineList(int assetID)
        {
            return DataPortal.Fetch<AssetTemplateEngineList>(assetID);
        }

        /// <summary>
        /// Loads the engines of the given asset from the database.
        /// </summary>
        /// <param name="assetID">The AssetID parameter of the list to fetch.</param>
        protected void DataPortal_Fetch(int assetID)
		{
            // List change events are paused while rows are added, so bound views refresh once
            // rather than per row; they are turned back on only if the fetch does not throw.
            this.RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineGet"))
                {
                    // Same stored procedure as the single fetch, filtered by asset; an asset with
                    // no engines gives an empty list.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID",assetID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(rdr);
                    }
                }
            }

			this.RaiseListChangedEvents = true;
		}

        protected void Fetch(NullableDataReader rdr)
		{
			while (rdr.Read())
			{
				// Each item is marked old and as a child, so only later edits, additions or
				// removals are saved by Child_Update.
				this.Add(new AssetTemplateEngine(rdr, true));
			}
		}


        #endregion

        #region Data Access

        /// <summary>
        /// Update data portal method (DataPortal_Update).
        /// This method is called to save (insert, update or delete) a <see cref="AssetTemplateEngineList"/> collection.
        /// </summary>
		protected override void DataPortal_Update()
		{
            // Events are paused during saving so inserts, updates and removals do not each notify
            // bound views.
            this.RaiseListChangedEvents = false;

            Child_Update();

            this.RaiseListChangedEvents = true;
		}
        #endregion
	}
}
