/*
 * Declares no members, so it returns no data.
 */
namespace Velranex.Prescription.Dtos.Mdp.Response;

public class EesztUserResponse
{
}
