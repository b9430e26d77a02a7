// Stand-in for ABP's Volo.Abp.Ddd.Application.Contracts.
using System.Collections.Generic;

namespace Volo.Abp.Application.Dtos;

public class EntityDto<TKey>
{
    public TKey Id { get; set; }
}

public class PagedAndSortedResultRequestDto
{
    public string Sorting { get; set; }
    public int SkipCount { get; set; }
    /// <summary>
    /// Uncapped here; ABP validates it against a maximum.
    /// </summary>
    public int MaxResultCount { get; set; } = 10;
}

public class PagedResultDto<T>(long totalCount, IReadOnlyList<T> items)
{
    public long TotalCount { get; } = totalCount;
    public IReadOnlyList<T> Items { get; } = items;
}
