/*
 * Holds an id, a code and a name, the shape response DTOs use for coded values.
 */
namespace Velranex.Prescription.Dtos.Mdp.Common;

public class CodeNamePairDto
{
    public int Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
}
