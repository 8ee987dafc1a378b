/*
 * Dispense calls toward Eeszt, each keyed by a prescription id and an organization nickname and
 * each returning a GetEesztStatus. The five calls cover add, details, update, review and delete.
 * Like the local dispense service, all of them end with the same four optional result callbacks.
 */
using System.Threading.Tasks;
using Velranex.Core.Interfaces.Services;

namespace Velranex.Prescription.Interfaces.Services;

public interface IEesztDispenseService
{
    Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseAdd(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseDetails(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseUpdate(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseReview(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Only this call takes a deleteDescription. It sits before the callbacks, so callers that pass
    /// callbacks by position must supply it first.
    /// </summary>
    Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseDelete(int prescriptionId, string organizationNickname, string deleteDescription, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
}
