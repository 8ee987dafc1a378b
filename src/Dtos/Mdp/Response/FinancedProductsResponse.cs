/*
 * Like FinancedProductIdsResponse, but holds full dispense product responses instead of ids.
 */
using System.Collections.Generic;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class FinancedProductsResponse
{
    public int PrescriptionEntryId { get; set; }
    public List<DispenseProductResponse> Products { get; set; }
}
