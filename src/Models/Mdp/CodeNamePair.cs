/*
 * A reusable lookup value: an int id plus a string code and name, used by most of these models.
 */
namespace Velranex.Prescription.Models.Mdp;

public class CodeNamePair
{
    public int Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
}
