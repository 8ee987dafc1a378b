/*
 * Wraps a single NeakLoginToken string.
 */
namespace Velranex.Prescription.Dtos.Request;

public class NeakLoginTokenRequest
{
    public string NeakLoginToken { get; set; }
}
