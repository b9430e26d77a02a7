// Stand-in for ABP's Volo.Abp.Authorization.
namespace Volo.Abp.Authorization;

public class AbpAuthorizationException(string message) : AbpException(message);
