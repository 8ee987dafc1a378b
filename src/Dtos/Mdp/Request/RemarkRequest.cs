/*
 * Wraps one remark string and nothing else.
 */
namespace Velranex.Prescription.Dtos.Mdp.Request;

public class RemarkRequest
{
    public string Remark { get; set; }
}
