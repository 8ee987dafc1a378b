/*
 * Adds an Operation to the inherited OrganizationNicknameDto members, matching the nickname and
 * operation that EesztValidate takes.
 */
using Velranex.Core.Dtos.Eeszt;
using Velranex.Prescription.Shared.Common;

namespace Velranex.Prescription.Dtos.Mdp.Request;

public class ValidatePrescriptionRequest : OrganizationNicknameDto
{
    public Operation Operation { get; set; }
}
