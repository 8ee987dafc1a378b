/*
 * Carries a single NeakLoginToken string.
 */
namespace Velranex.Prescription.Models.MdpFinanceReportNeak;

public class SubmitReportToNeak
{
    public string NeakLoginToken { get; set; }
}
