/*
 * Integration tests that start the ABP host for each test against a new temporary SQLite file and
 * sign in by setting Thread.CurrentPrincipal to claims. They seed one server, camera and type with
 * three video records, then check paging, filters, counts, closing and permission refusals through
 * the app services. The principal is shared state: each SignIn replaces it for the code that
 * follows in the same async flow. StartAsync must run before Get.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Authorization;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Modularity;
using Volo.Abp.Security.Claims;
using Xunit;
using Zalvotia.Ics.AI.Cameras;
using Zalvotia.Ics.AI.Cameras.Dtos;
using Zalvotia.Ics.AI.Example;
using Zalvotia.Ics.AI.Records;
using Zalvotia.Ics.AI.Records.Dtos;
using Zalvotia.Ics.AI.Servers;
using Zalvotia.Ics.AI.Servers.Dtos;
using Zalvotia.Ics.MessageNumber.Toolbars;

namespace Zalvotia.Ics.AI.Tests;

public class AITests
{
    /// <summary>
    /// Fixed for all sign-ins, so Close_AndReopen can expect it as CloserId.
    /// </summary>
    private static readonly Guid UserId = Guid.NewGuid();
    /// <summary>
    /// Seeded ClientTimes are this midnight minus 0, 1 and 2 days.
    /// </summary>
    private static readonly DateTime Today = DateTime.Today;
    private IAbpApplicationWithInternalServiceProvider _application;

    /// <summary>
    /// Baseline grant: only the video-record permission. Tests needing other permissions sign in
    /// again.
    /// </summary>
    public AITests() => SignIn("AI.AiVideoRecord");

    private async Task StartAsync<TModule>() where TModule : AbpModule
    {
        _application = await AbpApplicationFactory.CreateAsync<TModule>(options =>
        {
            options.Configuration.BasePath = AppContext.BaseDirectory;
            // The command-line value overrides the "Default" connection string, so each start gets
            // an empty file whose tables AIExampleModule's initialization creates.
            options.Configuration.CommandLineArgs = ["--ConnectionStrings:Default=Data Source=" + Path.GetTempFileName()];
        });
        await _application.InitializeAsync();
    }

    private T Get<T>() => _application.ServiceProvider.GetRequiredService<T>();

    private AiVideoRecordAppService Records => Get<AiVideoRecordAppService>();

    /// <summary>
    /// Each name becomes a permission claim, which the policy provider accepts only for a defined
    /// permission; with no names, only the user id claim remains.
    /// </summary>
    private static void SignIn(params string[] permissions) =>
        Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity(permissions
            .Select(name => new Claim(AbpClaimTypes.Permission, name))
            .Append(new Claim(AbpClaimTypes.UserId, UserId.ToString()))));

    // Records: camera C1 of server D1 today and yesterday (closed), and one of the unregistered D2.
    private async Task<(AiCameraDto Camera, AiVideoRecord[] Records)> SeedAsync()
    {
        await StartAsync<AIExampleModule>();
        // Thread.CurrentPrincipal lives in an async-local slot, so this sign-in holds only inside
        // SeedAsync. After the await, the caller keeps the principal it had, e.g. the
        // constructor's AI.AiVideoRecord grant.
        SignIn("AI.AiServer.Create", "AI.AiCamera.Create", "AI.AiType.Create");
        var server = await Get<AiServerAppService>().CreateAsync(new CreateUpdateAiServerDto { Name = "Gate", Code = "D1" });
        var camera = await Get<AiCameraAppService>().CreateAsync(new CreateUpdateAiCameraDto { ServerId = server.Id, Cid = "C1" });
        await Get<AiTypeAppService>().CreateAsync(new CreateUpdateAiTypeDto { Name = "Fire", Code = "fire" });
        AiVideoRecord[] records =
        [
            new() { CameraId = camera.Id, DeviceNo = "D1", Cid = "C1", Aid = "fire", ClientTime = Today },
            new() { CameraId = camera.Id, DeviceNo = "D1", Cid = "C1", Aid = "smoke", ClientTime = Today.AddDays(-1), IsClosed = true },
            new() { CameraId = Guid.NewGuid(), DeviceNo = "D2", Cid = "C1", Aid = "fire", ClientTime = Today.AddDays(-2) }
        ];
        foreach (var record in records)
        {
            // The records go straight through the repository, so no permission is checked. EF Core
            // writes each generated Guid Id into these objects, which lets tests match results to
            // records[i].
            await Get<IAiVideoRecordRepository>().InsertAsync(record);
        }

        return (camera, records);
    }

    [Fact]
    public async Task Start_ValidatesTheMaps() => await StartAsync<AIApplicationModule>();

    [Fact]
    public async Task Servers()
    {
        await StartAsync<AIExampleModule>();
        SignIn("AI.AiServer", "AI.AiServer.Create", "AI.AiServer.Update", "AI.AiServer.Delete");
        var service = Get<AiServerAppService>();
        var gate = await service.CreateAsync(new CreateUpdateAiServerDto { Name = "Gate", Code = "D1" });
        await service.CreateAsync(new CreateUpdateAiServerDto { Name = "Yard" });
        Assert.Equal("Gate", (await service.GetAsync(gate.Id)).Name);
        await service.UpdateAsync(gate.Id, new CreateUpdateAiServerDto { Name = "Door" });
        // The servers are now Door and Yard. "Name desc" orders them Yard, Door; SkipCount 1
        // leaves Door; TotalCount 2 is counted before paging.
        var page = await service.GetListAsync(new PagedAndSortedResultRequestDto { Sorting = "Name desc", SkipCount = 1 });
        Assert.Equal((2, "Door"), (page.TotalCount, page.Items.Single().Name));
        await service.DeleteAsync(gate.Id);
        Assert.Equal(["Yard"], (await service.GetAllListAsync()).Select(x => x.Name));
        SignIn("AI.AiServer");
        await Assert.ThrowsAsync<AbpAuthorizationException>(() => service.CreateAsync(new CreateUpdateAiServerDto()));
    }

    [Fact]
    public async Task Types()
    {
        await SeedAsync();
        SignIn("AI.AiType");
        Assert.Equal("Fire", (await Get<AiTypeAppService>().GetAllListAsync()).Single().Name);
    }

    [Fact]
    public async Task Cameras_NameTheirServer()
    {
        var (camera, _) = await SeedAsync();
        SignIn("AI.AiCamera", "AI.AiServer.Delete");
        var service = Get<AiCameraAppService>();
        Assert.Equal("Gate", (await service.GetListAsync(new PagedAndSortedResultRequestDto())).Items.Single().ServerName);
        await Get<AiServerAppService>().DeleteAsync(camera.ServerId);
        // Deleting the server leaves the camera in place, and its ServerName then comes back null.
        Assert.Null((await service.GetAllListAsync()).Single().ServerName);
    }

    [Fact]
    public async Task Records_Filtered()
    {
        var (camera, records) = await SeedAsync();
        var found = new List<string>();
        foreach (var filter in new AiVideoRecordPagedAndSortedResultRequestDto[]
        {
            new(), new() { CameraId = camera.Id }, new() { DeviceNo = "D2" }, new() { Aid = "smoke" }, new() { IsClosed = true },
            new() { StartTime = Today.AddDays(-1) }, new() { EndTime = Today.AddDays(-1) }
        })
        {
            // Newest first, so matches list in record order 0, 1, 2.
            filter.Sorting = "ClientTime desc";
            var items = (await Records.GetListAsync(filter)).Items;
            // Each item prints as its record index, ClientName, a colon and TypeName; e.g.
            // "2:Fire" is record 2, whose device D2 has no server.
            found.Add(string.Join(" ", items.Select(x => $"{Array.FindIndex(records, r => r.Id == x.Id)}{x.ClientName}:{x.TypeName}")));
        }

        // In filter order: all records; CameraId drops record 2; D2; smoke; closed; StartTime
        // yesterday keeps today and yesterday; EndTime yesterday keeps yesterday and earlier.
        Assert.Equal(["0Gate:Fire 1Gate:smoke 2:Fire", "0Gate:Fire 1Gate:smoke", "2:Fire", "1Gate:smoke", "1Gate:smoke",
            "0Gate:Fire 1Gate:smoke", "1Gate:smoke 2:Fire"], found);
    }

    [Fact]
    public async Task Current_IsTheLatest()
    {
        var (_, records) = await SeedAsync();
        Assert.Equal(records[0].Id, (await Records.GetCurrentAsync()).Id);
    }

    [Fact]
    public async Task CountReports()
    {
        var (camera, _) = await SeedAsync();
        // Over all records, fire counts records 0 and 2 and smoke counts record 1. On the camera,
        // record 2 drops out. Order() makes the service's ordering irrelevant.
        Assert.Equal([("fire", 2), ("smoke", 1)], (await Records.GetCountReportAsync()).Select(x => (x.Aid, x.Count)).Order());
        Assert.Equal([("fire", 1), ("smoke", 1)], (await Records.GetCameraCountReportAsync(camera.Id)).Select(x => (x.Aid, x.Count)).Order());
    }

    [Fact]
    public async Task Close_AndReopen()
    {
        var (_, records) = await SeedAsync();
        var input = new CloseAiRecordDto { Id = records[0].Id, IsClosed = true, CloseTime = Today, CloserName = "Ann" };
        var record = await Records.CloseAsync(input);
        // CloserId comes from the signed-in user, not the input.
        Assert.Equal((true, Today, UserId, "Ann"), (record.IsClosed, record.CloseTime, record.CloserId, record.CloserName));
        // The same input is sent again with IsClosed false; the closing fields must come back
        // cleared even though it still holds Today and "Ann".
        input.IsClosed = false;
        record = await Records.CloseAsync(input);
        Assert.Equal((false, DateTime.MinValue, Guid.Empty, ""), (record.IsClosed, record.CloseTime, record.CloserId, record.CloserName));
    }

    [Fact]
    public async Task CameraCount()
    {
        var (camera, _) = await SeedAsync();
        var count = await Records.GetCountAsync(new AiVideoRecordCountRequestDto { CameraId = camera.Id });
        // Today counts record 0, and All adds yesterday's record 1; record 2 is on another camera.
        Assert.Equal((1, 2), (count.Today, count.All));
    }

    [Fact]
    public async Task CameraLast()
    {
        var (_, records) = await SeedAsync();
        // Record 2 is alone on its random camera id.
        Assert.Equal(records[2].Id, (await Records.GetCameraLastAsync(records[2].CameraId)).Id);
    }

    [Fact]
    public async Task MessageNumber_CountsRegisteredServers()
    {
        await SeedAsync();
        var info = (await Get<MessageNumberAppService>().GetListAsync()).Single();
        Assert.Equal(("AI", "AI", 2), (info.Key, info.Name, info.Count));
        SignIn();
        // The service drops null answers, so an empty list means the contributor that answered
        // above returned null once no permission claim is held.
        Assert.Empty(await Get<MessageNumberAppService>().GetListAsync());
    }

    [Fact]
    public async Task UnknownIds_AndUngrantedCalls_AreRefused()
    {
        await StartAsync<AIExampleModule>();
        SignIn("AI.AiServer");
        // The call gets past its check to the repository, which throws for an unknown id.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => Get<AiServerAppService>().GetAsync(Guid.NewGuid()));
        foreach (var call in new Func<Task>[] { Get<AiTypeAppService>().GetAllListAsync, Records.GetCurrentAsync, Records.GetCountReportAsync,
            () => Records.CloseAsync(new()), () => Records.GetCountAsync(new()), () => Records.GetCameraLastAsync(default),
            () => Records.GetCameraCountReportAsync(default) })
        {
            // Only AI.AiServer is held now, replacing the constructor's grant. Each call must fail
            // with an authorization error rather than a not-found one, even with default inputs.
            await Assert.ThrowsAsync<AbpAuthorizationException>(call);
        }
    }
}
