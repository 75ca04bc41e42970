/*
 * Builds and starts a web host that binds Five9 and VoIP settings from configuration,
 * authenticates requests by token, and serves controllers from the contract assembly.
 */
using System.Collections.Concurrent;
using CYVITIX.Service.Base.Authentication;
using CYVITIX.Service.Base.Services.Context;
using CYVITIX.TelephonyEvent.Contract;
using CYVITIX.TelephonyEvent.Contract.Configuration;
using CYVITIX.TelephonyEvent.Contract.Controllers;
using CYVITIX.TelephonyEvent.Contract.Models.DTOs;
using CYVITIX.TelephonyEvent.Contract.Services;
using CYVITIX.TelephonyEvent.Services;
using ServiceRegister;

var builder = WebApplication.CreateBuilder(args);

builder.Services.Configure<Five9Configuration>(builder.Configuration.GetSection(Five9Configuration.SectionName));
builder.Services.Configure<VoipConfiguration>(builder.Configuration.GetSection(VoipConfiguration.SectionName));
// Adds the assembly holding Five9Controller as an application part, so its controllers are
// discovered.
builder.Services.AddControllers().AddApplicationPart(typeof(Five9Controller).Assembly);
builder.Services.AddTokenAuthentication();
builder.Services.AddHttpContextAccessor();
builder.Services.AddScoped<IRequestData, RequestData>();
builder.Services.RegisterModule<TelephonyEventModule>();

// Call records by Id, shared by the Five9 and VoIP event services.
builder.Services.AddSingleton<ConcurrentDictionary<string, CallRecordDto>>();
// Both services are singletons, so they share the one call-record dictionary and keep records
// across requests.
builder.Services.AddSingleton<IFive9EventService, Five9EventService>();
builder.Services.AddSingleton<IVoipEventService, VoipEventService>();

var app = builder.Build();

// Authentication runs before authorization so the token identity exists when policies are checked.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

// Blocks until the host shuts down.
app.Run();
