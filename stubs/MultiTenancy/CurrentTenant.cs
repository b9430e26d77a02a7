// Stand-in for ABP's Volo.Abp.MultiTenancy.
using System;
using Volo.Abp.Security.Claims;

namespace Volo.Abp.MultiTenancy;

public class CurrentTenant
{
    public Guid? Id => CurrentPrincipalAccessor.FindGuid(AbpClaimTypes.TenantId);
}
