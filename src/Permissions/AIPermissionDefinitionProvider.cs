/*
 * Defines the "AI" permission group. Servers, types and cameras each get a base permission with
 * Create, Update and Delete children, such as "AI.AiCamera.Delete". Video records get only
 * "AI.AiVideoRecord", for thirteen names in all.
 */
using Volo.Abp.Authorization.Permissions;

namespace Zalvotia.Ics.AI.Permissions;

public class AIPermissionDefinitionProvider : PermissionDefinitionProvider
{
    public override void Define(PermissionDefinitionContext context)
    {
        var group = context.AddGroup("AI");
        foreach (var name in new[] { "AI.AiServer", "AI.AiType", "AI.AiCamera" })
        {
            var permission = group.AddPermission(name);
            permission.AddChild(name + ".Create");
            permission.AddChild(name + ".Update");
            permission.AddChild(name + ".Delete");
        }

        group.AddPermission("AI.AiVideoRecord");
    }
}
