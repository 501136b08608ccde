/*
 * Holds the advanced-search inputs for a parts mass update as four lists: field IDs, values,
 * operators and conditions. The class only stores these lists and does not read or validate them.
 */
using System.Collections.Generic;
namespace FASTER.BusinessInfo.Part
{
 /// <summary>
    /// Search criteria for parts mass update
    /// </summary>
    [System.Serializable()]
    public class PartsMassUpdateSearchCriteria
    {
        #region Variables
        /// <summary>
        /// The field initializers create empty lists, which the parameterless constructor keeps;
        /// the other constructor replaces all four.
        /// </summary>
        private List<string> _advanceSearchFieldOperatorList = new List<string>();
        private List<int> _advanceSearchFieldIDList = new List<int>();
        private List<string> _advanceSearchFieldValueList = new List<string>();
        private List<string> _advanceSearchConditionList = new List<string>();
        #endregion
        #region Constructors
        public PartsMassUpdateSearchCriteria() { }

        /// <summary>
        /// The parameter order here (IDs, values, operators, conditions) differs from the field
        /// order. The caller's list objects are stored as they are, not copied, and neither their
        /// lengths nor nulls are checked, so a null argument makes the matching property return
        /// null.
        /// </summary>
        public PartsMassUpdateSearchCriteria(List<int> advanceSearchFieldID, List<string> advanceSearchFieldValue, List<string> advanceSearchOperator, List<string> advanceSearchConditionList)
        {
            _advanceSearchFieldOperatorList = advanceSearchOperator;
            _advanceSearchFieldIDList = advanceSearchFieldID;
            _advanceSearchFieldValueList = advanceSearchFieldValue;
            _advanceSearchConditionList = advanceSearchConditionList;
        }
        #endregion
        #region Properties
        public List<int> AdvanceSearchFieldIDList
        {
            get
            {
                return _advanceSearchFieldIDList;
            }
        }

        public List<string> AdvanceSearchFieldValueList
        {
            get
            {
                return _advanceSearchFieldValueList;
            }
        }
        public List<string> AdvanceSearchFieldOperatorList
        {
            get
            {
                return _advanceSearchFieldOperatorList;
            }

        }
        public List<string> AdvanceSearchFieldConditionList
        {
            get
            {
                return _advanceSearchConditionList;
            }
        }
        #endregion
    }
}
