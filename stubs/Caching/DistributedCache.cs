// Stand-in for ABP's Volo.Abp.Caching, over Microsoft's IDistributedCache.
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Distributed;

namespace Volo.Abp.Caching;

public interface IDistributedCache<TCacheItem, TCacheKey> where TCacheItem : class
{
    Task<TCacheItem> GetAsync(TCacheKey key);
    Task SetAsync(TCacheKey key, TCacheItem value);
}

public class DistributedCache<TCacheItem, TCacheKey>(IDistributedCache cache) : IDistributedCache<TCacheItem, TCacheKey>
    where TCacheItem : class
{
    /// <summary>
    /// The key is the item type's name plus the key; ABP uses its key normalizer instead.
    /// </summary>
    private static string ToCacheKey(TCacheKey key) => typeof(TCacheItem).FullName + ":" + key;

    public async Task<TCacheItem> GetAsync(TCacheKey key)
    {
        var json = await cache.GetStringAsync(ToCacheKey(key));
        return json == null ? null : JsonSerializer.Deserialize<TCacheItem>(json);
    }

    public Task SetAsync(TCacheKey key, TCacheItem value) => cache.SetStringAsync(ToCacheKey(key), JsonSerializer.Serialize(value));
}
