/*
 * Loads the read-only storeroom view from the same TLStoreroomGet procedure the editable class
 * uses. It also answers whether a storeroom is outsourced, through a command object run on the
 * data portal. StoreroomIsOutsourced is the public entry point; it executes the private command
 * and returns its flag.
 */
using System;
using Csla;
using Csla.Core;
using Csla.Data;
using FASTER.Application.Common;


namespace FASTER.Application.TableLookup
{
    public partial class TLStoreroomInfo
    {	
	    #region 'Data Access'

	    #region 'Data Retrieval'

        /// <summary>
        /// Value1 is the code; when no row matches, Value2 decides between throwing and returning
        /// an object left at default values, so GetInfo("X", false) for an unknown code yields
        /// StoreroomID 0.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<string, bool> criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(
                    System.Data.CommandType.StoredProcedure,
                    "faster.TLStoreroomGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter(
                            "@p_Storeroom", criteria.Value1));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else if (criteria.Value2)
                            throw new Csla.DataPortalException(
                                    ExceptionResources.TLStoreroomInfoGet,
                                    this);
                    }
                }
            }
        }
        /// <summary>
        /// Unlike the editable Fetch, this one reads the description as nullable.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(StoreroomIDProperty, dr.GetInt32("StoreroomID"));
            LoadProperty(StoreroomProperty, dr.GetString("Storeroom"));
            LoadProperty(StoreroomDescProperty, dr.GetNullableString("StoreroomDesc"));
            LoadProperty(DefaultMarkupProperty, dr.GetDecimal("DefaultMarkup"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(IsOutsourcedProperty, dr.GetBoolean("IsOutsourced"));

            // Example: code A01 and description Main give "A01 [Main]".
            LoadProperty(StoreroomDescExProperty, string.Format("{0} [{1}]",
                ReadProperty(StoreroomProperty), ReadProperty(StoreroomDescProperty)));
            // Assigned through the private setters, which store the values with LoadProperty.
            NapaStoreNumber = dr.GetNullableString("NapaStoreNumber");
            NapaCustomerNumber = dr.GetNullableString("NapaCustomerNumber");
        }
	    #endregion
        #endregion

        #region 'Command Method(s)'

        [Serializable]
        private class StoreroomIsOutsourcedCommand : CommandBase<StoreroomIsOutsourcedCommand>
        {
            public bool IsOutsourced
            {
                get { return _isOutsourced; }
            }

            private readonly string _storeroom;
            private bool _isOutsourced;

            /// <summary>
            /// The flag starts false, so it stays false unless the query returns a value.
            /// </summary>
            public StoreroomIsOutsourcedCommand(string storeroom)
            {
                _isOutsourced = false;
                _storeroom = storeroom;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(
                               System.Data.CommandType.StoredProcedure,
                               "faster.StoreroomIsOutsourced"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", _storeroom));

                        // A null result, meaning no row, leaves the flag false; otherwise the
                        // first column is converted to bool.
                        var result = cmd.ExecuteScalar();
                        if (result != null)
                            _isOutsourced = Convert.ToBoolean(result);
                    }
                }
            }
        }
        #endregion

        #region 'Static Method(s)'

        /// <summary>
        /// Returns false when the procedure finds no row for the code.
        /// </summary>
        public static bool StoreroomIsOutsourced(string storeroom)
        {
            var cmd = DataPortal.Execute(new StoreroomIsOutsourcedCommand(storeroom));
            return cmd.IsOutsourced;
        }

        #endregion
    }
}
