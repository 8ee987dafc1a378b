/*
 * Declares no properties, so its instances hold no values.
 */
namespace Velranex.Prescription.Dtos.Mdp.Common;

public class PreliminaryCountersignDto
{
}
