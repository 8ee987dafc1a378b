/*
 * Carries only a nullable country id, where AddressResponse returns a code-name pair.
 */
namespace Velranex.Prescription.Dtos.Mdp.Request;

public class AddressRequest
{
    public int? CountryId { get; set; }
}
