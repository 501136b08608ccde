/*
 * Holds two values of any types as a generic CSLA criteria object. They sit in readonly fields set
 * once by the constructor, not in registered managed properties, so neither can change after
 * construction. Each getter simply returns its field.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Csla;
using Csla.Core;
using Csla.Rules;

namespace FASTER.Application.Common
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable()]
    public class DoubleCriteria<C,D> : CriteriaBase<DoubleCriteria<C,D>>
    {
        #region Business Methods

        private readonly C _value1;
        private readonly D _value2;
        #endregion Business Methods
        
        #region Properties
        public C Value1
        {
            get 
            {
                return _value1; ;
            }
        }

        public D Value2
        {
            get 
            {
                return _value2; ;
            }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// 
        /// </summary>
        public DoubleCriteria(C value1, D value2)
        {
            _value1 = value1;
            _value2 = value2;
        }

        #endregion Factory Methods
    }
}
