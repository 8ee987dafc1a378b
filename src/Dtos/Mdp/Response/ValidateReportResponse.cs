using System.ComponentModel.DataAnnotations;

namespace Velranex.Prescription.Dtos.Mdp.Response;

/// <summary>
/// A validation result of a report; the profile hands it on as its base class.
/// </summary>
public class ValidateReportResponse : ValidationResult
{
    public ValidateReportResponse() : base((string)null)
    {
    }
}
