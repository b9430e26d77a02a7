// Stand-in for ABP's Volo.Abp.AutoMapper; maps added with validate: true are asserted at initialisation.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using Volo.Abp.Modularity;

namespace Volo.Abp.AutoMapper;

public class AbpAutoMapperOptions
{
    public Dictionary<Assembly, bool> Maps { get; } = new();

    public void AddMaps<TModule>(bool validate = false) => Maps[typeof(TModule).Assembly] = validate;
}

public static class AbpAutoMapperServiceCollectionExtensions
{
    /// <summary>
    /// TContext is ignored: one shared mapper covers all added assemblies, where ABP registers a
    /// mapper for that context.
    /// </summary>
    public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services)
    {
        services.TryAddSingleton(provider => new MapperConfiguration(configuration =>
            configuration.AddMaps(provider.GetRequiredService<IOptions<AbpAutoMapperOptions>>().Value.Maps.Keys)).CreateMapper());
        return services;
    }
}

public class AbpAutoMapperModule : AbpModule
{
    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        foreach (var map in context.ServiceProvider.GetRequiredService<IOptions<AbpAutoMapperOptions>>().Value.Maps.Where(map => map.Value))
        {
            new MapperConfiguration(configuration => configuration.AddMaps(map.Key)).AssertConfigurationIsValid();
        }
    }
}
