using System;
using System.Security;
using System.Diagnostics.CodeAnalysis;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
#if (!SILVERLIGHT)
    [Serializable]
#endif
    public class SaList : BusinessListBase<SaList, AssetSa>
    {
        internal static SaList NewSaList()
        {
            SaList list = new SaList();
            return list;
        }


     

        #region Factory Methods

        private SaList()
        {
            // prevent direct creation

            // show the framework that this is a child object
            MarkAsChild();
        }

        #endregion

        internal void Insert(Int32 assetID, AssetMeterListFromTemplate meterList)
        {
            RaiseListChangedEvents = false;
            foreach (AssetSa item in this)
            {
                if (item.IsNew)
                {
                    item.Insert(assetID, meterList);
                }
            }
            RaiseListChangedEvents = true;
        }
    }
}
