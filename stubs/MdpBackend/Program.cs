// Stand-in of the pharmacy back end: an ASP.NET Core minimal API that keeps everything in memory and
// answers the routes that the library's services call. It has no sign-in, no EESZT and no NEAK; those
// parts only keep state here.
using System;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MdpBackend;
using Velranex.Core.Shared.General;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
WebApplication app = builder.Build();
Store store = new();

// A PATCH key that names no member, or a value of the wrong shape, is a syntax error.
app.Use(async (context, next) =>
{
    try
    {
        await next(context);
    }
    catch (Exception exception) when (exception is ArgumentException or JsonException)
    {
        await Answers.Fail(StatusCodes.Status400BadRequest, ApiResultType.SyntaxError, exception.Message).ExecuteAsync(context);
    }
});

app.MapPrescriptionRoutes(store);
app.MapDispenseRoutes(store);
app.MapEesztRoutes(store);
app.MapFinanceRoutes(store);
app.MapReportRoutes(store);

app.Run();

public partial class Program
{
}
