/*
 * An entity for one dispensed product. It holds six CodeNamePair lookups, three of them with
 * Neak-prefixed names, and a nullable PrescriptionProductEntryId that is null when no prescription
 * product entry id is set.
 */
using Velranex.Core.Models.General.BaseClasses;

namespace Velranex.Prescription.Models.Mdp;

public class DispenseProduct : EntityBase
{
    public CodeNamePair DispenseTitle { get; set; }
    public CodeNamePair Ttt { get; set; }
    public CodeNamePair SubsidizationCategory { get; set; }
    public CodeNamePair NeakFinancialCode { get; set; }
    public CodeNamePair NeakLegalType { get; set; }
    public CodeNamePair NeakMagistralFeeClass { get; set; }
    public int? PrescriptionProductEntryId { get; set; }
}
