/*
 * Resolves a direct charge's contact to a person ID. Execute looks up candidate people by asset
 * and matches first on employee number, then on full name, both ignoring case. It writes the
 * matched PersonID as an out value. Failing a match, it records a not-found error on the contact,
 * but only in the default import mode.
 */
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Application.TableLookup;
using FASTER.BusinessInfo.Asset;
using Csla.Core;
using Csla.Rules;
using System;
using System.Linq;

namespace FASTER.Business
{
    public class DirectChargeContactValidRule : BusinessRule
    {
        public DirectChargeContactValidRule(IPropertyInfo contactProperty, IPropertyInfo employeeNumberProperty, IPropertyInfo assetIDProperty, IPropertyInfo personIDProperty, IPropertyInfo importBehaviourProperty) : base(contactProperty)
        {
            // The person ID is not an input, and index 3 holds the import mode; the base
            // constructor puts the contact first in AffectedProperties, so the person ID sits at
            // index 1.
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

                // With both the employee number and the contact empty, nothing is resolved and no
                // error is raised.
                if (!string.IsNullOrEmpty(employeeNumber) || !string.IsNullOrEmpty(contact))
                {
                    int assetID = Convert.ToInt32(context.InputPropertyValues[InputProperties[2]]);

                    // An asset ID of 0, including a null value that Convert.ToInt32 turns into 0,
                    // reads the general person list; otherwise the asset's contact list is read,
                    // with the third argument false only when the lowercased contact equals the
                    // literal shown. Both branches project to the same three fields.
                    var personInfoList = assetID.Equals(0) ? PersonInfoList.GetPersonInfoList(assetID).Select(persons => new { persons.PersonID, persons.EmployeeNumber, persons.FullName }) : AssetContactInfoList.GetInfoList(assetID, true, !contact.ToLower().Equals("winadmin winadmin")).Select(persons => new { persons.PersonID, persons.EmployeeNumber, persons.FullName });

                    dynamic existingEmployee = null;
                    if (!string.IsNullOrEmpty(employeeNumber))
                    {
                        // An employee number match wins over a name match; if the number finds
                        // nobody, the name is tried next.
                        existingEmployee = personInfoList.FirstOrDefault(x => string.Equals(x.EmployeeNumber, employeeNumber, StringComparison.OrdinalIgnoreCase));
                    }

                    if (existingEmployee == null)
                    {
                        existingEmployee = personInfoList.FirstOrDefault(x => string.Equals(x.FullName, contact, StringComparison.OrdinalIgnoreCase));
                    }

                    // A match with a PersonID of 0 or less counts as no match.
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
            catch (Exception exception)
            {
                // Any exception, including a failed lookup, is reported as the same not-found
                // error as a missed match, whatever the import mode.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.ContactColumnName));
                Logger.Error(exception);
            }
        }
    }
}
