/*
 * Also holds just a NeakLoginToken string, like the other two token requests.
 */
namespace Velranex.Prescription.Dtos.Request;

public class ValidateSubmittedReportRequest
{
    public string NeakLoginToken { get; set; }
}
