using System.Collections.Generic;
using System.Threading.Tasks;
using Velranex.Core.Dtos.Eeszt;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using Velranex.Core.Shared.General;
using Velranex.Prescription.Dtos.Mdp.Request;

namespace Velranex.Prescription.Interfaces.Services;

public interface IEesztDispenseService
{
    Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseAdd(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseDetails(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseUpdate(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseReview(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseDelete(int prescriptionId, string organizationNickname, string deleteDescription, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
}
