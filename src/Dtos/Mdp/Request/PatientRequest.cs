/*
 * Holds a patient as sent in requests: a plain int EntryId, nullable identifier type, nationality
 * and gender ids, an optional birth date and the identifier value as a string.
 */
using System;

namespace Velranex.Prescription.Dtos.Mdp.Request;

public class PatientRequest
{
    public int EntryId { get; set; }
    public int? PatientIdentifierTypeId { get; set; }
    public int? NationalityId { get; set; }
    public int? GenderId { get; set; }
    public DateTime? BirthDate { get; set; }
    public string PatientIdentifierValue { get; set; }
}
