/*
 * Holds only a SubsidizationCategory lookup, under the same property name that DispenseProduct
 * uses.
 */
namespace Velranex.Prescription.Models.Mdp;

public class Subsidization
{
    public CodeNamePair SubsidizationCategory { get; set; }
}
