/*
 * Pairs a prescription entry id with a list of dispense product entry ids, the same shape as
 * MdpReportProductRequest.
 */
using System.Collections.Generic;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class FinancedProductIdsResponse
{
    public int PrescriptionEntryId { get; set; }
    public List<int> DispenseProductEntryIds { get; set; }
}
