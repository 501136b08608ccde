/*
 * Declares a serializable read-only CSLA list of IXLATOAddOnKeyInfo items, with only a public
 * constructor.
 */
using System;
using System.Web;
using Csla;

namespace FASTER.Application.TableLookup._Static.A
{   
    [Serializable]
    public class IXLATOAddOnKeyInfoList : ReadOnlyListBase<IXLATOAddOnKeyInfoList, IXLATOAddOnKeyInfo>
    {
        /// <summary>
        /// Public, so callers can construct it directly; a new instance starts empty.
        /// </summary>
        public IXLATOAddOnKeyInfoList()
        {
           
        }
    }
}
