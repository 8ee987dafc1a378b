/*
 * Pairs a prescription entry id with a list of dispense product entry ids, the same shape as
 * FinancedProductIdsResponse.
 */
using System.Collections.Generic;

namespace Velranex.Prescription.Dtos.Mdp.Request;

public class MdpReportProductRequest
{
    public int PrescriptionEntryId { get; set; }
    public List<int> DispenseProductEntryIds { get; set; }
}
