// Stand-in for ABP's permissions: a defined one is granted by a permission claim of its name.
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Options;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Security.Claims;

namespace Volo.Abp.Authorization.Permissions;

public interface IPermissionDefinitionProvider
{
    void Define(PermissionDefinitionContext context);
}

public abstract class PermissionDefinitionProvider : IPermissionDefinitionProvider, ITransientDependency
{
    public abstract void Define(PermissionDefinitionContext context);
}

public class PermissionDefinitionContext
{
    public HashSet<string> PermissionNames { get; } = new();

    /// <summary>
    /// Group names are ignored and repeats pass silently; ABP keeps named groups and throws on a
    /// repeated group or permission name.
    /// </summary>
    public PermissionGroupDefinition AddGroup(string name) => new(PermissionNames);
}

public class PermissionGroupDefinition(HashSet<string> permissionNames)
{
    public PermissionDefinition AddPermission(string name)
    {
        permissionNames.Add(name);
        return new PermissionDefinition(permissionNames);
    }
}

public class PermissionDefinition(HashSet<string> permissionNames) : PermissionGroupDefinition(permissionNames)
{
    public PermissionDefinition AddChild(string name) => AddPermission(name);
}

public class PermissionPolicyProvider : DefaultAuthorizationPolicyProvider
{
    private readonly HashSet<string> _permissionNames;

    public PermissionPolicyProvider(IOptions<AuthorizationOptions> options, IEnumerable<IPermissionDefinitionProvider> providers)
        : base(options)
    {
        var context = new PermissionDefinitionContext();
        foreach (var provider in providers)
        {
            provider.Define(context);
        }

        _permissionNames = context.PermissionNames;
    }

    public override Task<AuthorizationPolicy> GetPolicyAsync(string policyName)
    {
        var policy = new AuthorizationPolicyBuilder();
        // Policies configured in options are never consulted, unlike ABP, which asks the base
        // provider first.
        return Task.FromResult((_permissionNames.Contains(policyName)
            ? policy.RequireClaim(AbpClaimTypes.Permission, policyName)
            : policy.RequireAssertion(_ => false)).Build());
    }
}

public static class AbpAuthorizationServiceExtensions
{
    public static async Task<bool> IsGrantedAsync(this IAuthorizationService authorizationService, string name) =>
        (await authorizationService.AuthorizeAsync(CurrentPrincipalAccessor.Principal, name)).Succeeded;
}
