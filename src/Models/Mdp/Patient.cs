/*
 * A patient entity. It holds an identifier-type lookup with its string value, nationality and
 * gender lookups, and a nullable birth date.
 */
using System;
using Velranex.Core.Models.General.BaseClasses;

namespace Velranex.Prescription.Models.Mdp;

public class Patient : EntityBase
{
    public CodeNamePair PatientIdentifierType { get; set; }
    public CodeNamePair Nationality { get; set; }
    public CodeNamePair Gender { get; set; }
    public DateTime? BirthDate { get; set; }
    public string PatientIdentifierValue { get; set; }
}
