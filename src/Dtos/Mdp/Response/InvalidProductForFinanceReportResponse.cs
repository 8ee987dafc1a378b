/*
 * Pairs a dispense product entry id with a reason text.
 */
namespace Velranex.Prescription.Dtos.Mdp.Response;

public class InvalidProductForFinanceReportResponse
{
    public int DispenseProductEntryId { get; set; }
    public string Reason { get; set; }
}
