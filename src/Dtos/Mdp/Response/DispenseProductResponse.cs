/*
 * Holds a dispensed product as returned: an EntityBase with code-name pairs for title, Ttt,
 * subsidization category and three Neak finance codes, plus the nullable prescription product
 * entry id it links to.
 */
using Velranex.Core.Models.General.BaseClasses;
using Velranex.Prescription.Dtos.Mdp.Common;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class DispenseProductResponse : EntityBase
{
    public CodeNamePairDto DispenseTitle { get; set; }
    public CodeNamePairDto Ttt { get; set; }
    public CodeNamePairDto SubsidizationCategory { get; set; }
    public CodeNamePairDto NeakFinancialCode { get; set; }
    public CodeNamePairDto NeakLegalType { get; set; }
    public CodeNamePairDto NeakMagistralFeeClass { get; set; }
    public int? PrescriptionProductEntryId { get; set; }
}
