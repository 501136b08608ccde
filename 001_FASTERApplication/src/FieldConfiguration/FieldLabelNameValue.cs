using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Host.View;


namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// Provides the current label of each field, keyed by its id attribute
    /// </summary>
    [Serializable]
    public class FieldLabelNameValue : NameValueListBase<string, string>
    {
        #region Shared methods

        /// <summary>
        /// One list is shared by the whole process and by every tenant until InvalidateCache clears
        /// it.
        /// </summary>
        private static FieldLabelNameValue _list;

        private static readonly object syncRoot = new object();

        /// <summary>
        /// Gets the name value list. No changes are expected to this list so returned const
        /// </summary>
        /// <returns></returns>
        public static FieldLabelNameValue GetNameValueList()
        {
            if (_list==null)
            {
              
                // The null check is outside the lock and not repeated inside, so threads that
                // arrive together can each fetch and overwrite the list; the lock only makes one
                // fetch run at a time.
                lock (syncRoot)
                {
                    _list = DataPortal.Fetch<FieldLabelNameValue>();
                }
            }
            return _list;
        }

        /// <summary>
        /// Must invalidate the cache if changes are made so the next get list will be fresh.
        /// </summary>
        public static void InvalidateCache()
        {
            // Setting the field to null makes the next GetNameValueList call fetch again; callers
            // that already hold the old list keep it.
            _list = null;
        }


        #endregion

        #region Private constructor
        /// <summary>
        /// Empty Private Constructor
        /// </summary>
        private FieldLabelNameValue()
        { // prevent direct creation            
        }
        #endregion

        #region Data access + code to create object when fetched

        /// <summary>
        /// Retrieves the Field Lables
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false; // remove the 'lock' before adding items
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
    
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FieldLabelGetAll"))
                {

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        Common.Logger.Info($"Name Value Database Call");
                        while (dr.Read())
                        {
                            // IdAttribute is the key and LabelCurrent the value; either can be
                            // null here, and duplicate keys are all kept, with a lookup by key
                            // finding whichever was added first.
                            this.Add(new NameValuePair(
                                dr.GetNullableString("IdAttribute"),
                                dr.GetNullableString("LabelCurrent")));
                        }
                    }
                }
            }
            this.IsReadOnly = true; // mark it read only
            this.RaiseListChangedEvents = true;
        }



        #endregion
    }
}
