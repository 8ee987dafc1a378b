/*
 * A list-row entity that holds NeakId, EesztId and Patient at top level, where MdPrescription
 * nests them in PrescriptionData. It also holds both product lists.
 */
using System.Collections.Generic;
using Velranex.Core.Models.General.BaseClasses;

namespace Velranex.Prescription.Models.Mdp;

public class MdPrescriptionList : EntityBase
{
    public string NeakId { get; set; }
    public string EesztId { get; set; }
    public Patient Patient { get; set; }
    public List<PrescriptionProduct> Products { get; set; }
    public List<DispenseProduct> DispensedProducts { get; set; }
}
