/*
 * Maps one prescription entry id to a list of dispense product entry ids.
 */
using System.Collections.Generic;

namespace Velranex.Prescription.Models.MdpFinance;

public class FinancedProductIds
{
    public int PrescriptionEntryId { get; set; }
    public List<int> DispenseProductEntryIds { get; set; }
}
