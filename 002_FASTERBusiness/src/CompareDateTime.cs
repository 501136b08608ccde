/*
 * Adds a result on the primary property when its value is less than the compare-to property's
 * value. The comparison goes through IComparable, so any comparable type works, not only dates.
 */
using System;
using System.Collections.Generic;
using Csla.Core;
using Csla.Properties;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Business
{
    public class CompareDateTime : CommonBusinessRule
    {
      public CompareDateTime(IPropertyInfo primaryProperty, IPropertyInfo compareToProperty)
        : base(primaryProperty)
      {
        this.CompareTo = compareToProperty;
        this.InputProperties = new List<IPropertyInfo>()
        {
          primaryProperty, compareToProperty
        };
      }

      private IPropertyInfo CompareTo { get; set; }

      protected override string GetMessage()
      {
        // With no message delegate set, this default text is used; {0} and {1} are filled with the
        // two properties' friendly names.
        if (!this.HasMessageDelegate)
          return "{0} must be greater than or equal to {1}.";
        return base.GetMessage();
      }

      protected override void Execute(IRuleContext context)
      {
          IComparable priamry = (IComparable)context.InputPropertyValues[PrimaryProperty];
          IComparable comparedTo = (IComparable)context.InputPropertyValues[CompareTo];

          // Equal values pass. For example, comparing 1 March with 1 March gives CompareTo 0, so
          // no result is added.
          if (priamry.CompareTo(comparedTo) < 0)
          {
              context.Results.Add(new RuleResult(RuleName, PrimaryProperty,
                String.Format(GetMessage(), PrimaryProperty.FriendlyName, CompareTo.FriendlyName))
              {
                  // Severity is taken from the rule, so whoever registers it decides whether the
                  // result is an error, a warning or information.
                  Severity = Severity
              });
          }
      }
    }
}
