/*
 * One status entry holding a single message string.
 */
namespace Velranex.Prescription.Models.Mdp.Eeszt;

public class GetEesztStatusMessage
{
    public string Message { get; set; }
}
