/*
 * Supplies the AI entry for the message-number toolbar: a count of video records belonging to
 * known servers. The entry is returned only to users who hold the video-record permission. The
 * server codes are loaded first, and only records whose DeviceNo matches one of those codes are
 * counted.
 */
using Zalvotia.Ics.AI.Records;
using Zalvotia.Ics.AI.Servers;
using Zalvotia.Ics.MessageNumber.Toolbars;
using System.Linq;
using System.Threading.Tasks;
using Zalvotia.Ics.AI.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using Volo.Abp.Authorization.Permissions;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Security.Claims;
using Volo.Abp.Threading;

namespace Zalvotia.Ics.AI.MessageNumber;


public class AiMessageNumberAppServiceContributor : IMessageNumberAppServiceContributor, ITransientDependency
{
    private readonly IAuthorizationService AuthorizationService;
    private readonly IStringLocalizer<AIResource> L;
    private readonly IAiVideoRecordRepository _repository;
    private readonly IAiServerRepository _clientRepository;


    public AiMessageNumberAppServiceContributor(
        IAuthorizationService authorizationService,
        IStringLocalizer<AIResource> localizer,
        IAiVideoRecordRepository repository,
        IAiServerRepository clientRepository)
    {
        AuthorizationService = authorizationService;
        L = localizer;
        _repository = repository;
        _clientRepository = clientRepository;
    }

    public virtual async Task<MessageNumberInfo> GetInfoAsync()
    {
        var isGranted = await AuthorizationService.IsGrantedAsync("AI.AiVideoRecord");
        if (!isGranted)
        {
            // A null result means this user gets no AI entry.
            return null;
        }

        var clients = await _clientRepository.GetListAsync();
        // Server codes serve as device numbers. With server codes A and B, records whose DeviceNo
        // values are A, A and C count as 2.
        var deviceNoArr = clients.Select(x => x.Code).ToArray();
        var queryable = await _repository.GetQueryableAsync();
        queryable = queryable.Where(x => deviceNoArr.Contains(x.DeviceNo));
        // Count runs the filtered query synchronously.
        var count = queryable.Count();
        return new MessageNumberInfo
        {
            Key = "AI",
            Name = L["Menu:AI"],
            Count = count
        };
    }
}
