/*
 * Holds only a country, as a CodeNamePair of id, code and name.
 */
namespace Velranex.Prescription.Models.Mdp;

public class Address
{
    public CodeNamePair Country { get; set; }
}
