// Stand-in of the pharmacy back end: mdp/eeszt routes. An in-memory registry, keyed by EESZT id,
// stands in for the national e-health registry.
using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation.Results;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Velranex.Core.Dtos.Eeszt;
using Velranex.Core.Shared.General;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Dtos.Mdp.Response;
using Velranex.Prescription.Shared.Common;
using static MdpBackend.Answers;

namespace MdpBackend;

public static class EesztRoutes
{
    public static void MapEesztRoutes(this WebApplication app, Store store)
    {
        RouteGroupBuilder group = app.MapGroup("mdp/eeszt");

        // A blank organization nickname stands for a missing or expired registry authorization.
        static IResult Authorized(OrganizationNicknameDto request, ApiResultType type, Func<IResult> action)
        {
            return string.IsNullOrWhiteSpace(request?.OrganizationNickname)
                ? Fail(StatusCodes.Status401Unauthorized, type, "The registry authorization is missing or expired.")
                : action();
        }

        IResult Registered(string eesztId, Func<MdpResponse, IResult> action)
        {
            return eesztId != null && store.Registry.TryGetValue(eesztId, out (MdpResponse Copy, DateTime Date) entry)
                ? action(entry.Copy) : NotFound("Registry prescription", eesztId);
        }

        group.MapPost("validate/{id:int}", (int id, ValidatePrescriptionRequest request) => Authorized(request, ApiResultType.InvalidEesztToken, () => store.Read(id, prescription =>
        {
            List<ValidationFailure> failures = new();
            if (string.IsNullOrWhiteSpace(prescription.PrescriptionData.Patient?.PatientIdentifierValue))
            {
                failures.Add(new ValidationFailure("PatientIdentifierValue", "The patient identifier is missing."));
            }
            if (string.IsNullOrWhiteSpace(prescription.PrescriptionData.PrescribingDoctor?.StampNumber))
            {
                failures.Add(new ValidationFailure("StampNumber", "The doctor's stamp number is missing."));
            }
            if (request.Operation >= Operation.DispenseAdd && prescription.DispenseData == null)
            {
                failures.Add(new ValidationFailure("DispenseData", "The prescription has no dispense."));
            }
            return Results.Ok(new ValidationResult(failures));
        })));

        group.MapPost("prescription/list/{patientId:int}", (int patientId, DateTime startDate, DateTime endDate, int? pageNumber, bool? onlyOpen, OrganizationNicknameDto request) =>
            Authorized(request, ApiResultType.InvalidEesztToken, () => Results.Ok(store.Registry
                .Where(entry => entry.Value.Copy.PrescriptionData.Patient?.EntryId == patientId && entry.Value.Date >= startDate && entry.Value.Date <= endDate
                    && (onlyOpen != true || entry.Value.Copy.DispenseData == null))
                .OrderBy(entry => entry.Value.Date)
                .Skip(((pageNumber ?? 1) - 1) * 10)
                .Take(10)
                .Select(entry => new EesztPrescriptionHeaderResponse { EesztId = entry.Key, PrescriptionDate = entry.Value.Date, IsOpen = entry.Value.Copy.DispenseData == null }))));

        group.MapPost("prescription/get/{eesztId}", (string eesztId, OrganizationNicknameDto request) => Authorized(request, ApiResultType.InvalidEesztToken, () => Registered(eesztId, copy =>
            Results.Ok(new EesztPrescriptionResponse
            {
                EesztId = eesztId,
                Patient = copy.PrescriptionData.Patient,
                PrescribingDoctor = copy.PrescriptionData.PrescribingDoctor,
                PrescriptionType = copy.PrescriptionData.PrescriptionType,
                ProductType = copy.PrescriptionData.ProductType,
                Bno = copy.PrescriptionData.Bno
            }))));

        // A new local prescription, with fresh entry ids, from the registry's prescription and products.
        group.MapPost("prescription/import/{eesztId}", (string eesztId, OrganizationNicknameDto request) => Authorized(request, ApiResultType.InvalidEesztToken, () => Registered(eesztId, copy =>
        {
            MdpResponse imported = Clone(copy);
            imported.EntryId = store.NextId();
            imported.PrescriptionProducts.ForEach(product => product.EntryId = store.NextId());
            imported.DispenseData = null;
            imported.DispensedProducts = new();
            store.Prescriptions[imported.EntryId] = imported;
            return Results.Ok(imported);
        })));

        group.MapPost("prescription/import_dispense/{eesztId}", (string eesztId, OrganizationNicknameDto request) => Authorized(request, ApiResultType.InvalidEesztToken, () => Registered(eesztId, copy =>
        {
            MdpResponse local = store.Prescriptions.Values.FirstOrDefault(item => item.PrescriptionData.EesztId == eesztId);
            if (local == null || copy.DispenseData == null)
            {
                return local == null ? NotFound("Local prescription of", eesztId) : Rule($"The registry has no dispense of {eesztId}.");
            }
            local.DispenseData = Clone(copy.DispenseData);
            local.DispensedProducts = Clone(copy.DispensedProducts);
            return Results.Ok(Store.Status(eesztId, "Dispense imported from the registry."));
        })));

        group.MapPost("prescription/add/{id:int}", (int id, OrganizationNicknameDto request) => Authorized(request, ApiResultType.InvalidEesztToken, () => store.Read(id, prescription =>
        {
            if (prescription.PrescriptionData.EesztId != null && store.Registry.ContainsKey(prescription.PrescriptionData.EesztId))
            {
                return Rule($"Prescription {id} is already in the registry.");
            }
            prescription.PrescriptionData.EesztId = $"E{store.NextId():D8}";
            MdpResponse copy = Clone(prescription);
            copy.DispenseData = null;
            copy.DispensedProducts = new();
            store.Registry[copy.PrescriptionData.EesztId] = (copy, DateTime.Now);
            return Results.Ok(Store.Status(prescription.PrescriptionData.EesztId, "Prescription registered."));
        })));

        group.MapPost("prescription/delete/{id:int}", (int id, MdpDeleteRequest request) => Authorized(request, ApiResultType.InvalidEesztToken, () => store.Read(id, prescription =>
            Registered(prescription.PrescriptionData.EesztId, copy =>
            {
                string eesztId = prescription.PrescriptionData.EesztId;
                store.Registry.Remove(eesztId);
                prescription.PrescriptionData.EesztId = null;
                return Results.Ok(Store.Status(eesztId, $"Prescription deleted: {request.DeleteDescription}"));
            }))));

        // add, details, update and review copy the local dispense, or a part of it, to the registry; delete removes it there.
        group.MapPost("dispense/{operation}/{id:int}", (string operation, int id, MdpDeleteRequest request) => Authorized(request, ApiResultType.EESZTUnauthorized, () => store.Read(id, prescription =>
            Registered(prescription.PrescriptionData.EesztId, copy =>
            {
                string eesztId = prescription.PrescriptionData.EesztId;
                if (operation != "delete" && prescription.DispenseData == null)
                {
                    return Rule($"Prescription {id} has no dispense.");
                }
                if ((operation == "add") != (copy.DispenseData == null))
                {
                    return Rule(operation == "add" ? $"The registry already has the dispense of {eesztId}." : $"The registry has no dispense of {eesztId}.");
                }
                switch (operation)
                {
                    case "add":
                    case "update":
                        copy.DispenseData = Clone(prescription.DispenseData);
                        copy.DispensedProducts = Clone(prescription.DispensedProducts);
                        break;
                    case "details":
                        copy.DispenseData.Patient = Clone(prescription.DispenseData.Patient);
                        break;
                    case "review":
                        copy.DispenseData.ReviewDescription = prescription.DispenseData.ReviewDescription;
                        break;
                    case "delete":
                        copy.DispenseData = null;
                        copy.DispensedProducts = new();
                        return Results.Ok(Store.Status(eesztId, $"Dispense deleted: {request.DeleteDescription}"));
                    default:
                        return NotFound("Operation", operation);
                }
                return Results.Ok(Store.Status(eesztId, $"Dispense {operation} done."));
            }))));
    }
}
