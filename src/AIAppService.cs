using Zalvotia.Ics.AI.Localization;
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.AI;

/* Inherit your application services from this class.
 */
public abstract class AIAppService : ApplicationService
{
    protected AIAppService()
    {
        // Services deriving from this class localize against AIResource and map with this module's
        // AutoMapper profile.
        LocalizationResource = typeof(AIResource);
        ObjectMapperContext = typeof(AIApplicationModule);
    }
}
