/*
 * Declares two ABP modules that add no services, configuration or dependencies.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.AI;

public class AIDomainModule : AbpModule
{
}

public class AIApplicationContractsModule : AbpModule
{
}
