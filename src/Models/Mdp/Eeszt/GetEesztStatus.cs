/*
 * Pairs an EesztId with a list of status message entries.
 */
using System.Collections.Generic;

namespace Velranex.Prescription.Models.Mdp.Eeszt;

public class GetEesztStatus
{
    public string EesztId { get; set; }
    public List<GetEesztStatusMessage> Messages { get; set; }
}
