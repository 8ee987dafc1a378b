/*
 * Extends OrganizationNicknameDto with a free-text delete description.
 */
using Velranex.Core.Dtos.Eeszt;

namespace Velranex.Prescription.Dtos.Mdp.Request;

public class MdpDeleteRequest : OrganizationNicknameDto
{
    public string DeleteDescription { get; set; }
}
