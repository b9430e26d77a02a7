// Stand-in for ABP's Volo.Abp.Users.
using System;
using Volo.Abp.Security.Claims;

namespace Volo.Abp.Users;

public class CurrentUser
{
    public Guid? Id => CurrentPrincipalAccessor.FindGuid(AbpClaimTypes.UserId);
}
