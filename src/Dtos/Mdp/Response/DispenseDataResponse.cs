/*
 * Holds the dispense header as returned: a nullable date with offset, the patient and the review
 * description.
 */
using System;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class DispenseDataResponse
{
    public DateTimeOffset? DispenseDate { get; set; }
    public PatientResponse Patient { get; set; }
    public string ReviewDescription { get; set; }
}
