/*
 * Exposes create, read, update and delete operations for AI servers through ABP's CrudAppService,
 * which checks the policy named for each operation before it runs. One extra method returns every
 * server at once instead of a paged list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvotia.Ics.AI.Servers.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.AI.Servers;

public class AiServerAppService :
    CrudAppService<AiServer, AiServerDto, Guid, PagedAndSortedResultRequestDto, CreateUpdateAiServerDto, CreateUpdateAiServerDto>,
    IAiServerAppService
{
    private readonly IAiServerRepository _repository;
    
    /// <summary>
    /// Single reads and list reads use the same policy, so any caller allowed to read one server
    /// may also list all of them.
    /// </summary>
    protected override string GetPolicyName { get; set; } = "AI.AiServer";
    protected override string GetListPolicyName { get; set; } = "AI.AiServer";
    protected override string CreatePolicyName { get; set; } = "AI.AiServer.Create";
    protected override string UpdatePolicyName { get; set; } = "AI.AiServer.Update";
    protected override string DeletePolicyName { get; set; } = "AI.AiServer.Delete";
    
    public AiServerAppService(IAiServerRepository repository) : base(repository)
    {
        _repository = repository;
    }

    protected async override Task<List<AiServerDto>> MapToGetListOutputDtosAsync(List<AiServer> entities)
    {
        return await base.MapToGetListOutputDtosAsync(entities);
    }
    
    /// <summary>
    /// Returns every server with no paging or sorting; the list policy is checked first, so an
    /// unauthorized call throws before the repository is queried.
    /// </summary>
    public virtual async Task<List<AiServerDto>> GetAllListAsync()
    {
        await CheckGetListPolicyAsync();

        var entities = await _repository.GetListAsync();
        return await MapToGetListOutputDtosAsync(entities);
    }
}
