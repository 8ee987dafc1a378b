/*
 * A dispense product entry id together with a Reason string.
 */
namespace Velranex.Prescription.Models.MdpFinance;

public class InvalidProductForFinanceReport
{
    public int DispenseProductEntryId { get; set; }
    public string Reason { get; set; }
}
