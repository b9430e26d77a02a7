// Stand-in for ABP's Volo.Abp.Ddd.Domain.
using System;

namespace Volo.Abp.Domain.Entities;

public abstract class AggregateRoot<TKey>
{
    /// <summary>
    /// Public setter; ABP's is protected.
    /// </summary>
    public virtual TKey Id { get; set; }
}

public class EntityNotFoundException(Type entityType, object id)
    : AbpException($"There is no {entityType.Name} with id {id}.");
