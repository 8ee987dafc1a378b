/*
 * Tests the AutoMapper profile PrescriptionMapperDefinitions: that every map in it compiles, and
 * the rules for particular conversions, such as code-list references becoming ids, the fallback
 * for the doctor stamp number, filling one FinanceData in two passes, and mapping product types.
 * The configuration is built once for the class, and each test gets a mapper from it.
 */
using System.Collections.Generic;
using AutoMapper;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Implementations.Helper;
using Velranex.Prescription.Models.Mdp;
using Velranex.Prescription.Models.MdpFinance;
using Xunit;

namespace Velranex.Prescription.Tests;

public class MapperTests
{
    private static readonly MapperConfiguration Configuration =
        new(cfg => cfg.AddProfile<PrescriptionMapperDefinitions>());

    private readonly IMapper mapper = Configuration.CreateMapper();

    [Fact]
    public void ProfileConfigurationBuildsEveryMap()
    {
        // CompileMappings builds every type map now, so a map that cannot be built throws here
        // instead of at first use; the test has no assert and passes when nothing throws.
        Configuration.CompileMappings();
    }

    [Fact]
    public void CodeListReferenceBecomesItsIdOrNull()
    {
        // Gender holds id 2, so GenderId becomes 2; Nationality is never set, so NationalityId
        // must be null.
        PatientRequest request = mapper.Map<PatientRequest>(new Patient
        {
            EntryId = 4,
            Gender = new CodeNamePair { Id = 2, Code = "F" },
            PatientIdentifierValue = "123456789"
        });

        Assert.Equal(2, request.GenderId);
        Assert.Null(request.NationalityId);
        Assert.Equal(4, request.EntryId);
        Assert.Equal("123456789", request.PatientIdentifierValue);
    }

    [Fact]
    public void DoctorStampNumberFallsBackToEnkkId()
    {
        // A stamp number wins when both are present; when only EnkkId is set, "E1" is used; with
        // no doctor at all the result is null, not an exception.
        FinanceData withStamp = mapper.Map<FinanceData>(new PrescriptionData { PrescribingDoctor = new Doctor { StampNumber = "S1", EnkkId = "E1" } });
        FinanceData withEnkk = mapper.Map<FinanceData>(new PrescriptionData { PrescribingDoctor = new Doctor { EnkkId = "E1", OrganizationUnitNnkId = "O1" } });
        FinanceData withoutDoctor = mapper.Map<FinanceData>(new PrescriptionData());

        Assert.Equal("S1", withStamp.DoctorStampNumber);
        Assert.Equal("E1", withEnkk.DoctorStampNumber);
        Assert.Equal("O1", withEnkk.DoctorPraxisOrganizationCode);
        Assert.Null(withoutDoctor.DoctorStampNumber);
    }

    [Fact]
    public void FinanceRecordIsFilledFromPrescriptionThenDispense()
    {
        FinanceData finance = mapper.Map<FinanceData>(new PrescriptionData { PrescribingDoctor = new Doctor { StampNumber = "S1" } });
        // This Map overload writes into the existing instance, so the stamp number from the first
        // pass stays while the patient fields are added.
        mapper.Map(new DispenseData { Patient = new Patient { PatientIdentifierValue = "111", BirthDate = new System.DateTime(1950, 1, 2) } }, finance);

        Assert.Equal("S1", finance.DoctorStampNumber);
        Assert.Equal("111", finance.PatientSsn);
        Assert.Equal(new System.DateTime(1950, 1, 2), finance.PatientBirthDate);
    }

    [Fact]
    public void PrescribedProductStartsDispensedProduct()
    {
        // The prescription product's EntryId 7 becomes PrescriptionProductEntryId, and
        // PrescriptionTitle becomes DispenseTitle.
        DispenseProduct product = mapper.Map<DispenseProduct>(new PrescriptionProduct
        {
            EntryId = 7,
            PrescriptionTitle = new CodeNamePair { Id = 3 },
            Ttt = new CodeNamePair { Id = 9 }
        });

        Assert.Equal(7, product.PrescriptionProductEntryId);
        Assert.Equal(3, product.DispenseTitle.Id);
        Assert.Equal(9, product.Ttt.Id);
    }

    [Fact]
    public void ModelEntryIdReachesDispenseProductEntryId()
    {
        // A list maps element by element; EntryId 12 becomes DispenseProductEntryId, and the unset
        // NeakFinancialCode gives a null id.
        List<FinanceProductRequest> requests = mapper.Map<List<FinanceProductRequest>>(new List<DispenseProduct>
        {
            new() { EntryId = 12, NeakLegalType = new CodeNamePair { Id = 5 } }
        });

        Assert.Equal(12, requests[0].DispenseProductEntryId);
        Assert.Equal(5, requests[0].NeakLegalTypeId);
        Assert.Null(requests[0].NeakFinancialCodeId);
    }
}
