// Stand-in for ABP's Volo.Abp.Ddd.Domain.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Domain.Repositories;

public interface IAsyncQueryableExecuter
{
    Task<T> FirstOrDefaultAsync<T>(IQueryable<T> queryable);
    Task<List<T>> ToListAsync<T>(IQueryable<T> queryable);
    Task<int> CountAsync<T>(IQueryable<T> queryable);
}

public interface IRepository<TEntity, TKey> where TEntity : AggregateRoot<TKey>
{
    IAsyncQueryableExecuter AsyncExecuter { get; }
    Task<IQueryable<TEntity>> GetQueryableAsync();
    Task<List<TEntity>> GetListAsync();
    Task<TEntity> GetAsync(TKey id);
    Task<TEntity> InsertAsync(TEntity entity);
    Task<TEntity> UpdateAsync(TEntity entity);
    Task DeleteAsync(TKey id);
}
