/*
 * Registers the AI application layer with ABP after its domain, contracts, DDD and AutoMapper
 * modules, and makes AutoMapper this module's object mapper.
 */
using Zalvotia.Ics.AI.Records.Etos;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application;
using Volo.Abp.AutoMapper;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.AI;

[DependsOn(                       
    typeof(AIDomainModule),
    typeof(AIApplicationContractsModule),
    typeof(AbpDddApplicationModule),
    typeof(AbpAutoMapperModule)
)]
public class AIApplicationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAutoMapperObjectMapper<AIApplicationModule>();
        Configure<AbpAutoMapperOptions>(options =>
        {
            // Scans this assembly for profiles and validates them at startup, so an unmapped
            // member fails early.
            options.AddMaps<AIApplicationModule>(validate: true);
        }); 
    }
}
