/*
 * Holds only a usage type, as a CodeNamePair lookup.
 */
namespace Velranex.Prescription.Models.Mdp;

public class ProductUsage
{
    public CodeNamePair Type { get; set; }
}
