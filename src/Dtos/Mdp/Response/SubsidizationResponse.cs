/*
 * Returns just a subsidization category as a code-name pair.
 */
using Velranex.Prescription.Dtos.Mdp.Common;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class SubsidizationResponse
{
    public CodeNamePairDto SubsidizationCategory { get; set; }
}
