/*
 * Serves permission-checked reads of AI video records, plus an operation to close or reopen a
 * record and several count reports. List requests go through the base read-only service:
 * CreateFilteredQueryAsync narrows the rows by the optional filters, and the mapped page then gets
 * server and type display names. The two latest-record lookups share one distributed cache keyed
 * by a nullable Guid. The tenant-wide lookup uses the tenant id as its key and the per-camera
 * lookup uses the camera id. CloseAsync writes through the repository and does not touch that
 * cache.
 */
using Zalvotia.Ics.AI.Cameras;
using Zalvotia.Ics.AI.Records.Dtos;
using Zalvotia.Ics.AI.Servers;
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Zalvotia.Ics.AI.Permissions;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Authorization.Permissions;
using Volo.Abp.Caching;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Users;

namespace Zalvotia.Ics.AI.Records;

public class AiVideoRecordAppService : ReadOnlyAppService<AiVideoRecord, AiVideoRecordDto, Guid, AiVideoRecordPagedAndSortedResultRequestDto>, IAiVideoRecordAppService
{
    private readonly IAiVideoRecordRepository _repository;
    private readonly IAiServerRepository _serverRepository;
    private readonly IAiTypeRepository _typeRepository;
    /// <summary>
    /// The key is nullable so that CurrentTenant.Id, which is null for the host, can be used as a
    /// key alongside camera ids.
    /// </summary>
    private readonly IDistributedCache<AiVideoRecordDto, Guid?> _recordCache;
    /// <summary>
    /// Has the same repository type as _serverRepository. GetCountAsync uses it to look up a
    /// camera's server by id.
    /// </summary>
    private readonly IAiServerRepository _clientRepository;
    private readonly IAiCameraRepository _cameraRepository;
    /// <summary>
    /// Single-record reads and list reads use the same permission name. GetCurrentAsync, CloseAsync
    /// and GetCameraLastAsync also check GetPolicyName.
    /// </summary>
    protected override string GetPolicyName { get; set; } = "AI.AiVideoRecord";
    protected override string GetListPolicyName { get; set; } = "AI.AiVideoRecord";
    public AiVideoRecordAppService(
        IAiVideoRecordRepository repository, 
        IAiServerRepository serverRepository,
        IAiTypeRepository typeRepository,
        IDistributedCache<AiVideoRecordDto, Guid?> recordCache,
        IAiServerRepository clientRepository,
        IAiCameraRepository cameraRepository)
        : base(repository)
    {
        _repository = repository;
        _serverRepository = serverRepository;
        _typeRepository = typeRepository;
        _recordCache = recordCache;
        _clientRepository = clientRepository;
        _cameraRepository = cameraRepository;
    }


    protected override async Task<IQueryable<AiVideoRecord>> CreateFilteredQueryAsync(AiVideoRecordPagedAndSortedResultRequestDto input)
    {
        // Each filter applies only when its input is set. Both time bounds are inclusive on
        // ClientTime, so a range of 08:00 to 09:00 keeps a record stamped exactly 09:00.
        return (await base.CreateFilteredQueryAsync(input)).WhereIf(input.CameraId != null, x => x.CameraId == input.CameraId)
            .WhereIf(!string.IsNullOrEmpty(input.DeviceNo), x => x.DeviceNo == input.DeviceNo)
            .WhereIf(!input.Aid.IsNullOrEmpty(), x => x.Aid == input.Aid)
            .WhereIf(input.IsClosed != null, x => x.IsClosed == input.IsClosed)
            .WhereIf(input.StartTime != null, x => x.ClientTime >= input.StartTime)
            .WhereIf(input.EndTime != null, x => x.ClientTime <= input.EndTime);
    }


    protected override async Task<List<AiVideoRecordDto>> MapToGetListOutputDtosAsync(List<AiVideoRecord> entities)
    {
        // Loads every server and every type once per page and matches them in memory, so the cost
        // grows with those tables, not with the page size.
        var serverList = await _serverRepository.GetListAsync();
        var typeList = await _typeRepository.GetListAsync();
        var dtos = await base.MapToGetListOutputDtosAsync(entities);
        foreach (var dto in dtos)
        {
            // Matches the server by its Code against the record's DeviceNo. When nothing matches,
            // ClientName keeps whatever the mapping set.
            var server = serverList.FirstOrDefault(x => x.Code == dto.DeviceNo);
            if (server!=null)
            {
                dto.ClientName = server.Name;
            }
            var type = typeList.FirstOrDefault(x => x.Code == dto.Aid);
            if (type != null)
            {
                dto.TypeName = type.Name;
            }
            else
            {
                // An unknown type code falls back to the raw Aid, so TypeName is never left unset
                // when Aid has a value.
                dto.TypeName = dto.Aid;
            }
        }
        return dtos;
    }

    /// <summary>
    /// This parameterless overload ignores all request filters and only sorts newest first. The
    /// count reports use it, and the ordering does not change their grouped counts.
    /// </summary>
    private async Task<IQueryable<AiVideoRecord>> CreateFilteredQueryAsync()
    {
        return (await _repository.GetQueryableAsync()).OrderByDescending(x => x.ClientTime);
    }
    public virtual async Task<AiVideoRecordDto> GetCurrentAsync()
    {
        await CheckPolicyAsync(GetPolicyName);
        // The key is the tenant id, which is null for the host.
        var dto=await _recordCache.GetAsync(CurrentTenant.Id);
        if (dto==null)
        {
            var queryable = await _repository.GetQueryableAsync();
            var record = await _repository.AsyncExecuter.FirstOrDefaultAsync(queryable.OrderByDescending(x => x.ClientTime));
            if (record != null)
            {
                dto=await MapToGetOutputDtoAsync(record);
            }

            // Runs whether or not a record was found, so an empty table passes null to the cache.
            // No entry options are given here.
            await _recordCache.SetAsync(CurrentTenant.Id, dto);
        }

        return dto;
    }
    public virtual async Task<List<AiVideoRecordCountReportDto>> GetCountReportAsync()
    {
        await CheckGetListPolicyAsync();
        var queryable = await CreateFilteredQueryAsync();
        // Grouping happens in the query and gives one entry per distinct Aid. For example, three
        // records with Aid A and one with Aid B give A:3 and B:1.
        var groupQuery = queryable.GroupBy(x => x.Aid).Select(g => new AiVideoRecordCountReportDto
        {
            Aid = g.Key,
            Count = g.Count(),
        });
        return await _repository.AsyncExecuter.ToListAsync(groupQuery);
    }
    public virtual async Task<AiVideoRecordDto> CloseAsync(CloseAiRecordDto input)
    {
        await CheckPolicyAsync(GetPolicyName);
        // Throws if no record has this id, before any field changes.
        var record=await _repository.GetAsync(input.Id);
        record.IsClosed = input.IsClosed;
        // Reopening (IsClosed false) resets every close field to a sentinel: DateTime.MinValue,
        // Guid.Empty or an empty string.
        record.CloseTime = input.IsClosed ? input.CloseTime : DateTime.MinValue;
        // Closing needs an authenticated user, because reading .Value on a null CurrentUser.Id
        // throws.
        record.CloserId = input.IsClosed ? CurrentUser.Id.Value : Guid.Empty;
        record.CloserName = input.IsClosed ? input.CloserName : "";
        record.ProblemReason = input.IsClosed ? input.ProblemReason : "";
        record.TreatmentMethod = input.IsClosed ? input.TreatmentMethod : "";
        record.ProcessingResults = input.IsClosed ? input.ProcessingResults : "";
        record = await _repository.UpdateAsync(record);
        return await MapToGetOutputDtoAsync(record);
    }

    public virtual async Task<AiVideoRecordCountDto> GetCountAsync(AiVideoRecordCountRequestDto input)
    {
        await CheckGetListPolicyAsync();
        var camera = await _cameraRepository.GetAsync(input.CameraId);
        // Throws if the camera or its server is missing. Records are then matched by the server
        // Code as DeviceNo together with the camera's Cid, not by CameraId.
        var client=await _clientRepository.GetAsync(camera.ServerId);
        var queryable = await _repository.GetQueryableAsync();
        var query = queryable.Where(x=>x.DeviceNo==client.Code&&x.Cid==camera.Cid);
        // DateTime.Today is local midnight on this server, and it is compared against ClientTime.
        var todayCount = await _repository.AsyncExecuter.CountAsync(query.Where(x => x.ClientTime >= DateTime.Today));
        var count = await _repository.AsyncExecuter.CountAsync(query);
        return new AiVideoRecordCountDto
        {
            Today = todayCount,
            All = count
        };
    }

    public virtual async Task<AiVideoRecordDto> GetCameraLastAsync(Guid cameraId)
    {
        await CheckPolicyAsync(GetPolicyName);
        // Camera ids share this cache's key space with the tenant ids used by GetCurrentAsync.
        var dto = await _recordCache.GetAsync(cameraId);
        if (dto == null)
        {
            var queryable = await _repository.GetQueryableAsync();
            var query = queryable.Where(x => x.CameraId == cameraId);
            query = query.OrderByDescending(x => x.ClientTime);
            var record = await _repository.AsyncExecuter.FirstOrDefaultAsync(query);
            if (record != null)
            {
                dto = await MapToGetOutputDtoAsync(record);
            }

            await _recordCache.SetAsync(cameraId, dto);
        }

        return dto;
    }
    public virtual async Task<List<AiVideoRecordCountReportDto>> GetCameraCountReportAsync(Guid cameraId)
    {
        await CheckGetListPolicyAsync();
        var queryable = await CreateFilteredQueryAsync();
        // Applies the same per-Aid grouping as GetCountReportAsync, but only to records whose
        // CameraId matches.
        var query = queryable.Where(x => x.CameraId == cameraId);
        var groupQuery = query.GroupBy(x => x.Aid).Select(g => new AiVideoRecordCountReportDto
        {
            Aid = g.Key,
            Count = g.Count(),
        });
        return await _repository.AsyncExecuter.ToListAsync(groupQuery);
    }
}
