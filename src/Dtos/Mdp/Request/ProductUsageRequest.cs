/*
 * Carries only a nullable usage type id; ProductUsageResponse returns it as a code-name pair.
 */
namespace Velranex.Prescription.Dtos.Mdp.Request;

public class ProductUsageRequest
{
    public int? TypeId { get; set; }
}
