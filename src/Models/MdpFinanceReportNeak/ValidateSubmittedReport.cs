/*
 * Same shape as SubmitReportToNeak: one NeakLoginToken string.
 */
namespace Velranex.Prescription.Models.MdpFinanceReportNeak;

public class ValidateSubmittedReport
{
    public string NeakLoginToken { get; set; }
}
