/*
 * Adds SQLite storage on top of the application module. AIDbContext is registered with the
 * "Default" connection string from configuration. Once the container is built, initialization
 * creates the database and its tables from the model, unless the database already has tables.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Modularity;
using Zalvotia.Ics.AI.EntityFrameworkCore;

namespace Zalvotia.Ics.AI.Example;

[DependsOn(typeof(AIApplicationModule))]
public class AIExampleModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddDbContext<AIDbContext>(options =>
            options.UseSqlite(context.Services.GetConfiguration().GetConnectionString("Default")));
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        context.ServiceProvider.GetRequiredService<AIDbContext>().Database.EnsureCreated();
    }
}
