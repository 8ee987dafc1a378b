/*
 * Dispense record: a nullable date, a patient and a review description string.
 */
using System;

namespace Velranex.Prescription.Models.Mdp;

public class DispenseData
{
    public DateTimeOffset? DispenseDate { get; set; }
    public Patient Patient { get; set; }
    public string ReviewDescription { get; set; }
}
