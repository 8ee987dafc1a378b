/*
 * Has the same single NeakLoginToken field as NeakLoginTokenRequest, under its own type.
 */
namespace Velranex.Prescription.Dtos.Request;

public class SubmitReportToNeakRequest
{
    public string NeakLoginToken { get; set; }
}
