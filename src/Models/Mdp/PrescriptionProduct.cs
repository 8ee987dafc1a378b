/*
 * A prescribed-product entity with title, Iso and Ttt lookups. DispenseProduct also has a Ttt
 * lookup.
 */
using Velranex.Core.Models.General.BaseClasses;

namespace Velranex.Prescription.Models.Mdp;

public class PrescriptionProduct : EntityBase
{
    public CodeNamePair PrescriptionTitle { get; set; }
    public CodeNamePair Iso { get; set; }
    public CodeNamePair Ttt { get; set; }
}
