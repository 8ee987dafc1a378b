/*
 * Returns the country as a code-name pair rather than a bare id.
 */
using Velranex.Prescription.Dtos.Mdp.Common;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class AddressResponse
{
    public CodeNamePairDto Country { get; set; }
}
