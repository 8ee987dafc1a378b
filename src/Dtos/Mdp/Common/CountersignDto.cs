/*
 * Has no members; MdpRequest and MdpDataResponse carry it as a property.
 */
namespace Velranex.Prescription.Dtos.Mdp.Common;

public class CountersignDto
{
}
