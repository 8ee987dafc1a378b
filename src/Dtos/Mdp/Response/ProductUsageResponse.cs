/*
 * Holds only the usage type, as a code-name pair.
 */
using Velranex.Prescription.Dtos.Mdp.Common;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class ProductUsageResponse
{
    public CodeNamePairDto Type { get; set; }
}
