// Stands in for the host and its sign-in: signs in the configured user and makes one call.
using System;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Security.Claims;
using Zalvotia.Ics.AI;
using Zalvotia.Ics.AI.Example;

using var application = await AbpApplicationFactory.CreateAsync<AIExampleModule>(
    options => options.Configuration.BasePath = AppContext.BaseDirectory);
await application.InitializeAsync();

var user = application.ServiceProvider.GetRequiredService<IConfiguration>().GetSection("User");
// Blank entries and spaces are dropped, so "AI.AiType, AI.AiCamera," gives two permission claims,
// and the user id claim is added after them.
var claims = user["Permissions"].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
    .Select(name => new Claim(AbpClaimTypes.Permission, name))
    .Append(new Claim(AbpClaimTypes.UserId, user["Id"]));
// Permission checks and CurrentUser read this principal.
Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity(claims));

try
{
    // args[0] is the service name without its suffix, e.g. "AiType" finds AiTypeAppService; no
    // match or several matches throw into the catch.
    var type = typeof(AIApplicationModule).Assembly.GetTypes().Single(t => t.Name == args[0] + "AppService");
    // The overload is picked by arity: each argument after the first two feeds one parameter and
    // is parsed as JSON with web defaults.
    var method = type.GetMethods().Single(m => m.Name == args[1] && m.GetParameters().Length == args.Length - 2);
    var arguments = method.GetParameters()
        .Select((parameter, i) => JsonSerializer.Deserialize(args[i + 2], parameter.ParameterType, JsonSerializerOptions.Web));
    var task = (Task)method.Invoke(application.ServiceProvider.GetRequiredService(type), arguments.ToArray());
    await task;
    // Only Task<T> has Result, so a plain Task prints null.
    Console.WriteLine(JsonSerializer.Serialize(method.ReturnType.GetProperty("Result")?.GetValue(task), JsonSerializerOptions.Web));
    return 0;
}
catch (Exception exception)
{
    // Invoke wraps exceptions the target throws synchronously in TargetInvocationException, so the
    // inner message is printed; faults of the awaited task come through unwrapped.
    Console.WriteLine((exception as TargetInvocationException)?.InnerException?.Message ?? exception.Message);
    return 1;
}
