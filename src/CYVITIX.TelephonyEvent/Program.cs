using CYVITIX.Service.Base.Authentication;
using CYVITIX.Service.Base.Services.Context;
using CYVITIX.TelephonyEvent.Contract;
using CYVITIX.TelephonyEvent.Contract.Configuration;
using CYVITIX.TelephonyEvent.Contract.Controllers;
using ServiceRegister;

var builder = WebApplication.CreateBuilder(args);

builder.Services.Configure<Five9Configuration>(builder.Configuration.GetSection(Five9Configuration.SectionName));
builder.Services.Configure<VoipConfiguration>(builder.Configuration.GetSection(VoipConfiguration.SectionName));
builder.Services.AddControllers().AddApplicationPart(typeof(Five9Controller).Assembly);
builder.Services.AddTokenAuthentication();
builder.Services.AddHttpContextAccessor();
builder.Services.AddScoped<IRequestData, RequestData>();
builder.Services.RegisterModule<TelephonyEventModule>();

var app = builder.Build();

app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

app.Run();
