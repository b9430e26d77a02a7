// Stand-in for ABP's Volo.Abp.EntityFrameworkCore; saves at once (no unit of work), registered by convention.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Volo.Abp.EntityFrameworkCore;

public class EfCoreRepository<TDbContext, TEntity, TKey>(TDbContext dbContext) : IRepository<TEntity, TKey>, IAsyncQueryableExecuter,
    ITransientDependency
    where TDbContext : DbContext
    where TEntity : AggregateRoot<TKey>
{
    public IAsyncQueryableExecuter AsyncExecuter => this;

    public Task<IQueryable<TEntity>> GetQueryableAsync() => Task.FromResult<IQueryable<TEntity>>(dbContext.Set<TEntity>());

    public Task<List<TEntity>> GetListAsync() => dbContext.Set<TEntity>().ToListAsync();

    public async Task<TEntity> GetAsync(TKey id) =>
        await dbContext.Set<TEntity>().FindAsync(id) ?? throw new EntityNotFoundException(typeof(TEntity), id);

    public async Task<TEntity> InsertAsync(TEntity entity)
    {
        dbContext.Add(entity);
        await dbContext.SaveChangesAsync();
        return entity;
    }

    public async Task<TEntity> UpdateAsync(TEntity entity)
    {
        dbContext.Update(entity);
        await dbContext.SaveChangesAsync();
        return entity;
    }

    public async Task DeleteAsync(TKey id)
    {
        var entity = await dbContext.Set<TEntity>().FindAsync(id);
        if (entity != null)
        {
            dbContext.Remove(entity);
            await dbContext.SaveChangesAsync();
        }
    }

    /// <summary>
    /// EF Core's async operators need an EF query; ABP's executer also runs other queryables.
    /// </summary>
    public Task<T> FirstOrDefaultAsync<T>(IQueryable<T> queryable) => queryable.FirstOrDefaultAsync();

    public Task<List<T>> ToListAsync<T>(IQueryable<T> queryable) => queryable.ToListAsync();

    public Task<int> CountAsync<T>(IQueryable<T> queryable) => queryable.CountAsync();
}
