// Stand-in for ABP's Volo.Abp.Security; the signed-in principal stands in for sign-in.
using System;
using System.Security.Claims;
using System.Threading;

namespace Volo.Abp.Security.Claims;

public static class AbpClaimTypes
{
    public const string UserId = ClaimTypes.NameIdentifier;
    public const string TenantId = "tenantid";
    public const string Permission = "permission";
}

public static class CurrentPrincipalAccessor
{
    /// <summary>
    /// Static here; ABP injects an accessor that supports scoped changes.
    /// </summary>
    public static ClaimsPrincipal Principal => Thread.CurrentPrincipal as ClaimsPrincipal ?? new ClaimsPrincipal();

    public static Guid? FindGuid(string claimType) => Guid.TryParse(Principal.FindFirst(claimType)?.Value, out var id) ? id : null;
}
