/*
 * Summary row: an EesztId, a DateTime prescription date and an IsOpen flag.
 */
using System;

namespace Velranex.Prescription.Models.Mdp.Eeszt;

public class EesztPrescriptionHeader
{
    public string EesztId { get; set; }
    public DateTime PrescriptionDate { get; set; }
    public bool IsOpen { get; set; }
}
