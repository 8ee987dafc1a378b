/*
 * Like FinancedProductIds, but it holds whole DispenseProduct objects instead of their ids.
 */
using System.Collections.Generic;
using Velranex.Prescription.Models.Mdp;

namespace Velranex.Prescription.Models.MdpFinance;

public class FinancedProducts
{
    public int PrescriptionEntryId { get; set; }
    public List<DispenseProduct> Products { get; set; }
}
