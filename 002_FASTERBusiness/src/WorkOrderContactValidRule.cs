/*
 * Resolves a work order's contact to a person ID using the person list for the given asset.
 * Execute matches first on employee number, then on full name, both ignoring case, and writes the
 * PersonID as an out value. An unmatched contact is an error only in the default import mode.
 */
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Application.TableLookup;
using Csla.Core;
using Csla.Rules;
using System;
using System.Linq;

namespace FASTER.Business
{
    public class WorkOrderContactValidRule : BusinessRule
    {
        public WorkOrderContactValidRule(IPropertyInfo contactProperty, IPropertyInfo employeeNumberProperty, IPropertyInfo assetIDProperty, IPropertyInfo personIDProperty, IPropertyInfo importBehaviourProperty) : base(contactProperty)
        {
            // Index 3 holds the import mode; the person ID is output only, at
            // AffectedProperties[1] after the primary contact property.
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { contactProperty, employeeNumberProperty, assetIDProperty, importBehaviourProperty };
            AffectedProperties.Add(personIDProperty);
        }

        protected override void Execute(IRuleContext context)
        {
            try
            {
                string contact = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                string employeeNumber = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);
                ImportMode importBehaviour = (ImportMode)context.InputPropertyValues[InputProperties[3]];

                if (!string.IsNullOrEmpty(employeeNumber) || !string.IsNullOrEmpty(contact))
                {
                    int assetID = Convert.ToInt32(context.InputPropertyValues[InputProperties[2]]);

                    // An asset ID of 0 or less, or a null one that Convert.ToInt32 turns into 0,
                    // skips the lookup entirely, so neither a person ID nor an error is produced.
                    if (assetID > 0)
                    {
                        PersonInfoList personInfoList = PersonInfoList.GetPersonInfoList(assetID);

                        PersonInfo existingEmployee = null;
                        if (!string.IsNullOrEmpty(employeeNumber))
                        {
                            // Employee number takes priority; the name match below runs only if
                            // this finds nobody or no number was given.
                            existingEmployee = personInfoList.FirstOrDefault(x => string.Equals(x.EmployeeNumber, employeeNumber, StringComparison.OrdinalIgnoreCase));
                        }

                        if (existingEmployee == null)
                        {
                            existingEmployee = personInfoList.FirstOrDefault(x => x.FullName.Equals(contact, StringComparison.OrdinalIgnoreCase));
                        }

                        // A PersonID of 0 or less is treated as not found.
                        if (existingEmployee != null && existingEmployee.PersonID > 0)
                        {
                            context.AddOutValue(AffectedProperties[1], existingEmployee.PersonID);
                        }
                        else if (importBehaviour == ImportMode.Default)
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.ContactColumnName));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Every exception is reported as the not-found contact error, regardless of import
                // mode.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.ContactColumnName));
                Logger.Error(exception);
            }
        }
    }
}
