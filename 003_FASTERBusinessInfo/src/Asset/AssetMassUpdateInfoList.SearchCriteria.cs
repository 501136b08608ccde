/*
 * Builds the inputs for an asset mass-update search. A serializable criteria object carries lists
 * of advanced-search field IDs, values, operators and conditions, plus PM/SA cycle-type, month and
 * meter-type lists. The list class's static helpers read those lists. GetParametersString hands
 * five of the lists to SetParameters inside an open connection and command, and returns the string
 * that comes back. The other helpers scan the field-ID list for entries equal to the AssetTypes
 * field: one counts them, one tests a single position, and two find the index of an entry that is
 * not AssetTypes.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Linq;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    public partial class AssetMassUpdateInfoList : ReadOnlyListBase<AssetMassUpdateInfoList, AssetMassUpdateInfo>
    {
        /// <summary>
        /// The using blocks dispose both the connection and the command once SetParameters returns,
        /// so only the string survives. The operator, condition and month lists are not passed.
        /// </summary>
        public static string GetParametersString(AssetMassUpdateSearchCriteria assetMassUpdateSearchCriteria)
        {

            string paramString = string.Empty;
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connection.CreateCommand())
                {
                    paramString = SetParameters(connection, command, assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList, assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList, assetMassUpdateSearchCriteria.PmSaCycleTypeIDList, assetMassUpdateSearchCriteria.PmSaCycleTypeList, assetMassUpdateSearchCriteria.MeterTypeIDList);
                    return paramString;
                }
            }

        }

        /// <summary>
        /// Counts the entries in the field-ID list that equal the AssetTypes field; for IDs
        /// {AssetTypes, 5, AssetTypes} it returns 2.
        /// </summary>
        private static int GetMultiSelectionFieldsCount(AssetMassUpdateSearchCriteria assetMassUpdateSearchCriteria)
        {
            return (assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Count(i => i.Equals((int)FASTER.Application.Common.Fields.AssetTypes)));
        }
        /// <summary>
        /// The argument is used as a position, not a count, and the List indexer throws
        /// ArgumentOutOfRangeException when it is outside the field-ID list.
        /// </summary>
        private static bool CheckIfMultiSelectionField(AssetMassUpdateSearchCriteria assetMassUpdateSearchCriteria, int count)
        {
            return (assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList[count].Equals(((int)FASTER.Application.Common.Fields.AssetTypes)));
        }

        /// <summary>
        /// Takes the first ID that is not AssetTypes and returns the position of its first
        /// occurrence. If every ID is AssetTypes, FirstOrDefault yields 0, and IndexOf returns -1
        /// unless 0 itself is in the list.
        /// </summary>
        private static int GetIndexOfFirstNonMultiSelectionField(AssetMassUpdateSearchCriteria assetMassUpdateSearchCriteria)
        {
            return assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList.IndexOf(assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList.FirstOrDefault(i => !(i.Equals((int)Application.Common.Fields.AssetTypes))));
        }
        /// <summary>
        /// Returns currentIndex unchanged when that position is not AssetTypes; otherwise it
        /// searches from currentIndex onward. Example: IDs {7, AssetTypes, 9} with currentIndex 1
        /// skip to {AssetTypes, 9}, pick 9, and return 2.
        /// </summary>
        private static int GetIndexOfNextNonMultiSelectionField(AssetMassUpdateSearchCriteria assetMassUpdateSearchCriteria, int currentIndex)
        {
            if(!CheckIfMultiSelectionField(assetMassUpdateSearchCriteria, currentIndex))
            {
                return currentIndex;
            }

            int nextIndex = 0;

            if (assetMassUpdateSearchCriteria != null)
                nextIndex = assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList.IndexOf(assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Skip(currentIndex).FirstOrDefault(i => !(i.Equals((int)Application.Common.Fields.AssetTypes))));
            // -1 occurs when no ID from currentIndex onward differs from AssetTypes and 0 is not
            // in the list; the method then returns one past currentIndex, so {7, AssetTypes} at
            // index 1 gives 2.
            if (nextIndex >= 0)
                return nextIndex;

            return currentIndex + 1;
        }
    }

    [Serializable()]
    public class AssetMassUpdateSearchCriteria : CriteriaBase<AssetMassUpdateSearchCriteria>
    {
        /// <summary>
        /// Every list starts empty, so a criteria built with the parameterless constructor exposes
        /// empty lists rather than null ones.
        /// </summary>
        private List<string> _advanceSearchFieldOperatorList = new List<string>();
        private List<int> _advanceSearchFieldIDList = new List<int>();
        private List<string> _advanceSearchFieldValueList = new List<string>();
        private List<string> _advanceSearchConditionList = new List<string>();
        private List<string> _pmSaCycleTypeIDList = new List<string>();
        private List<string> _pmSaCycleTypeList = new List<string>();
        private List<string> _monthlist = new List<string>();
        private List<string> _monthlistvalue = new List<string>();

        private List<int> _meterTypeIDList = new List<int>();

        public AssetMassUpdateSearchCriteria() { }

        /// <summary>
        /// Stores the caller's list references as given, so later changes to those lists show
        /// through the getters, and a null argument leaves that property null. Note that the third
        /// argument fills the operator list even though that field is declared first.
        /// </summary>
        public AssetMassUpdateSearchCriteria(List<int> advanceSearchFieldID, List<string> advanceSearchFieldValue, List<string> advanceSearchOperator, List<string> advanceSearchConditionList, List<string> pmSaCycleTypeIDList, List<string> pmSaCycleTypeList, List<string> monthlist, List<string> monthlistvalue, List<int> meterTypeIDList)
        {
            _advanceSearchFieldOperatorList = advanceSearchOperator;
            _advanceSearchFieldIDList = advanceSearchFieldID;
            _advanceSearchFieldValueList = advanceSearchFieldValue;
            _advanceSearchConditionList = advanceSearchConditionList;
            _pmSaCycleTypeIDList = pmSaCycleTypeIDList;
            _pmSaCycleTypeList = pmSaCycleTypeList;
            _monthlist = monthlist;
            _monthlistvalue = monthlistvalue;
            _meterTypeIDList = meterTypeIDList;
        }

        public List<string> Monthlist
        {
            get { return _monthlist; }
        }

        public List<string> Monthlistvalue
        {
            get { return _monthlistvalue; }
        }

        public List<string> PmSaCycleTypeIDList
        {
            get { return _pmSaCycleTypeIDList; }
        }

        public List<string> PmSaCycleTypeList
        {
            get { return _pmSaCycleTypeList; }
        }

        public List<int> MeterTypeIDList
        {
            get { return _meterTypeIDList; }
        }

        /// <summary>
        /// The property is read-only, but the list it returns is the same mutable list the criteria
        /// holds.
        /// </summary>
        public List<int> AdvanceSearchFieldIDList
        {
            get { return _advanceSearchFieldIDList; }
        }

        public List<string> AdvanceSearchFieldValueList
        {
            get { return _advanceSearchFieldValueList; }
        }

        public List<string> AdvanceSearchFieldOperatorList
        {
            get { return _advanceSearchFieldOperatorList; }
        }

        public List<string> AdvanceSearchFieldConditionList
        {
            get { return _advanceSearchConditionList; }
        }
    }
}
