// Stand-in for ABP's Volo.Abp.Ddd.Application; the registrar hands the services their provider.
using System;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Authorization;
using Volo.Abp.Authorization.Permissions;
using Volo.Abp.DependencyInjection;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Users;

namespace Volo.Abp.Application.Services;

public abstract class ApplicationService
{
    public IServiceProvider ServiceProvider { get; set; }
    /// <summary>
    /// Nothing here reads these two; in ABP they select the localizer and the mapper context.
    /// </summary>
    protected Type LocalizationResource { get; set; }
    protected Type ObjectMapperContext { get; set; }
    /// <summary>
    /// Raw AutoMapper IMapper here, where ABP exposes its own IObjectMapper.
    /// </summary>
    protected IMapper ObjectMapper => ServiceProvider.GetRequiredService<IMapper>();
    protected IAuthorizationService AuthorizationService => ServiceProvider.GetRequiredService<IAuthorizationService>();
    protected CurrentUser CurrentUser { get; } = new();
    protected CurrentTenant CurrentTenant { get; } = new();

    protected async Task CheckPolicyAsync(string policyName)
    {
        if (!string.IsNullOrEmpty(policyName) && !await AuthorizationService.IsGrantedAsync(policyName))
        {
            throw new AbpAuthorizationException("Authorization failed! Given policy has not granted: " + policyName);
        }
    }
}

public class ApplicationServiceConventionalRegistrar : ConventionalRegistrarBase
{
    public override void AddType(IServiceCollection services, Type type)
    {
        if (!typeof(ApplicationService).IsAssignableFrom(type))
        {
            return;
        }

        object Create(IServiceProvider provider)
        {
            var service = (ApplicationService)ActivatorUtilities.CreateInstance(provider, type);
            service.ServiceProvider = provider;
            return service;
        }

        services.AddTransient(type, Create);
        var serviceInterface = type.GetInterface("I" + type.Name);
        if (serviceInterface != null)
        {
            services.AddTransient(serviceInterface, Create);
        }
    }
}
