/*
 * Builds a list of message-count entries by asking each registered contributor in turn, in the
 * order the container supplies them. It awaits one contributor before asking the next. A
 * contributor that answers null is left out, so an empty list means every contributor returned
 * null or none is registered.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.MessageNumber.Toolbars;

public interface IMessageNumberAppServiceContributor
{
    Task<MessageNumberInfo> GetInfoAsync();
}

public class MessageNumberInfo
{
    public string Key { get; set; }
    public string Name { get; set; }
    public int Count { get; set; }
}

public class MessageNumberAppService(IEnumerable<IMessageNumberAppServiceContributor> contributors) : ApplicationService
{
    public virtual async Task<List<MessageNumberInfo>> GetListAsync()
    {
        var list = new List<MessageNumberInfo>();
        foreach (var contributor in contributors)
        {
            var info = await contributor.GetInfoAsync();
            if (info != null)
            {
                list.Add(info);
            }
        }

        return list;
    }
}
