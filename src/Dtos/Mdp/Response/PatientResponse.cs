/*
 * Holds a patient as an EntityBase. Identifier type, nationality and gender come back as code-name
 * pairs where PatientRequest sends nullable ids.
 */
using System;
using Velranex.Core.Models.General.BaseClasses;
using Velranex.Prescription.Dtos.Mdp.Common;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class PatientResponse : EntityBase
{
    public CodeNamePairDto PatientIdentifierType { get; set; }
    public CodeNamePairDto Nationality { get; set; }
    public CodeNamePairDto Gender { get; set; }
    public DateTime? BirthDate { get; set; }
    public string PatientIdentifierValue { get; set; }
}
