// Stand-in for ABP's Volo.Abp.Ddd.Application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Volo.Abp.Application.Services;

public abstract class ReadOnlyAppService<TEntity, TEntityDto, TKey, TGetListInput>(IRepository<TEntity, TKey> repository)
    : ApplicationService
    where TEntity : AggregateRoot<TKey>
    where TGetListInput : PagedAndSortedResultRequestDto
{
    protected IRepository<TEntity, TKey> Repository { get; } = repository;
    protected virtual string GetPolicyName { get; set; }
    protected virtual string GetListPolicyName { get; set; }

    public virtual async Task<TEntityDto> GetAsync(TKey id)
    {
        await CheckPolicyAsync(GetPolicyName);
        return await MapToGetOutputDtoAsync(await Repository.GetAsync(id));
    }

    public virtual async Task<PagedResultDto<TEntityDto>> GetListAsync(TGetListInput input)
    {
        await CheckGetListPolicyAsync();
        var query = await CreateFilteredQueryAsync(input);
        var totalCount = await Repository.AsyncExecuter.CountAsync(query);
        if (!string.IsNullOrWhiteSpace(input.Sorting))
        {
            query = query.OrderBy(input.Sorting);
        }

        var entities = await Repository.AsyncExecuter.ToListAsync(query.Skip(input.SkipCount).Take(input.MaxResultCount));
        return new PagedResultDto<TEntityDto>(totalCount, await MapToGetListOutputDtosAsync(entities));
    }

    protected virtual Task CheckGetListPolicyAsync() => CheckPolicyAsync(GetListPolicyName);

    protected virtual async Task<IQueryable<TEntity>> CreateFilteredQueryAsync(TGetListInput input) => await Repository.GetQueryableAsync();

    protected virtual Task<TEntityDto> MapToGetOutputDtoAsync(TEntity entity) => Task.FromResult(ObjectMapper.Map<TEntityDto>(entity));

    protected virtual Task<List<TEntityDto>> MapToGetListOutputDtosAsync(List<TEntity> entities) =>
        Task.FromResult(ObjectMapper.Map<List<TEntityDto>>(entities));
}

public abstract class CrudAppService<TEntity, TEntityDto, TKey, TGetListInput, TCreateInput, TUpdateInput>(IRepository<TEntity, TKey> repository)
    : ReadOnlyAppService<TEntity, TEntityDto, TKey, TGetListInput>(repository)
    where TEntity : AggregateRoot<TKey>
    where TGetListInput : PagedAndSortedResultRequestDto
{
    protected virtual string CreatePolicyName { get; set; }
    protected virtual string UpdatePolicyName { get; set; }
    protected virtual string DeletePolicyName { get; set; }

    public virtual async Task<TEntityDto> CreateAsync(TCreateInput input)
    {
        await CheckPolicyAsync(CreatePolicyName);
        var entity = ObjectMapper.Map<TEntity>(input);
        // Always overwrites Id with a new Guid, so non-Guid keys fail the cast; ABP sets a
        // generated Guid only when the key is a Guid and still unset.
        entity.Id = (TKey)(object)Guid.NewGuid();
        return await MapToGetOutputDtoAsync(await Repository.InsertAsync(entity));
    }

    public virtual async Task<TEntityDto> UpdateAsync(TKey id, TUpdateInput input)
    {
        await CheckPolicyAsync(UpdatePolicyName);
        var entity = await Repository.GetAsync(id);
        ObjectMapper.Map(input, entity);
        return await MapToGetOutputDtoAsync(await Repository.UpdateAsync(entity));
    }

    public virtual async Task DeleteAsync(TKey id)
    {
        await CheckPolicyAsync(DeletePolicyName);
        await Repository.DeleteAsync(id);
    }
}
