/*
 * A header row made of an EesztId string, a prescription date and an IsOpen flag.
 */
using System;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class EesztPrescriptionHeaderResponse
{
    public string EesztId { get; set; }
    public DateTime PrescriptionDate { get; set; }
    public bool IsOpen { get; set; }
}
