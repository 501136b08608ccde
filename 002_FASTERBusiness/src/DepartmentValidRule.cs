/*
 * Checks an imported department code against the department lookup and, when the code is usable,
 * writes the matching department ID to the ID property. The code and the import mode are the
 * inputs, the ID is the only value written, and errors go on the code property. An obsolete
 * department is rejected only when the import mode is Create, so other modes still receive the ID
 * of an obsolete department.
 */
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Application.TableLookup;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    public class DepartmentValidRule : BusinessRule
    {
        #region Ctor
        public DepartmentValidRule(IPropertyInfo departmentProperty, IPropertyInfo departmentIDProperty, IPropertyInfo importBehaviourProperty) : base(departmentProperty)
        {
            InputProperties = new List<IPropertyInfo> { departmentProperty, importBehaviourProperty };
            // The base constructor makes the code property the primary property at index 0 of
            // AffectedProperties, so the ID property added here is at index 1, which Execute uses.
            AffectedProperties.Add(departmentIDProperty);
        }
        #endregion

        protected override void Execute(IRuleContext context)
        {
            try
            {
                string department = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                // This unboxing cast throws on a null or non-ImportMode value, and the catch below
                // then reports the code as not found.
                ImportMode importBehaviour = (ImportMode)context.InputPropertyValues[InputProperties[1]];
                // An empty code is not an error: the rule writes nothing and the ID keeps its
                // earlier value.
                if (!string.IsNullOrEmpty(department))
                {

                    TLDepartment info = TLDepartment.Get(department);

                    // A null result and an ID of zero or less both count as not found.
                    if (info != null && info.DepartmentID > 0)
                    {
                        if (importBehaviour == ImportMode.Create && info.IsObsolete)
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.DepartmentCodeColumnName));
                        }
                        else
                        {
                            context.AddOutValue(AffectedProperties[1], info.DepartmentID);
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.DepartmentCodeColumnName));
                    }
                }
            }
            catch (Exception ex)
            {
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.DepartmentCodeColumnName));
                Logger.Error(ex);
            }
        }
    }    
}
