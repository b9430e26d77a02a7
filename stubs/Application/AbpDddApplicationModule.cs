// Stand-in for ABP: the Ddd.Application module, registering the stand-ins.
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application.Services;
using Volo.Abp.Authorization.Permissions;
using Volo.Abp.Caching;
using Volo.Abp.Modularity;

namespace Volo.Abp.Application;

public class AbpDddApplicationModule : AbpModule
{
    public override void PreConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddConventionalRegistrar(new ApplicationServiceConventionalRegistrar());
    }

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAuthorizationCore();
        context.Services.AddSingleton<IAuthorizationPolicyProvider, PermissionPolicyProvider>();
        context.Services.AddDistributedMemoryCache();
        context.Services.AddSingleton(typeof(IDistributedCache<,>), typeof(DistributedCache<,>));
    }
}
