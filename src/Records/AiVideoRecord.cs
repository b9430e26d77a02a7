/*
 * Defines the video record aggregate, which ties an event to a camera by CameraId and holds
 * device, camera and AI codes, the client's time and the closing details. The file also holds its
 * repository and service contract. In the tests, DeviceNo matches a server's Code and Aid matches
 * an AI type's Code. Reopening a record resets CloseTime to DateTime.MinValue, CloserId to
 * Guid.Empty and CloserName to empty.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.AI.Records.Dtos;

namespace Zalvotia.Ics.AI.Records;

public class AiVideoRecord : AggregateRoot<Guid>
{
    public Guid CameraId { get; set; }
    public string DeviceNo { get; set; }
    public string Cid { get; set; }
    public string Aid { get; set; }
    public DateTime ClientTime { get; set; }
    public bool IsClosed { get; set; }
    public DateTime CloseTime { get; set; }
    public Guid CloserId { get; set; }
    public string CloserName { get; set; }
    public string ProblemReason { get; set; }
    public string TreatmentMethod { get; set; }
    public string ProcessingResults { get; set; }
}

public interface IAiVideoRecordRepository : IRepository<AiVideoRecord, Guid>
{
}

public interface IAiVideoRecordAppService
{
    Task<AiVideoRecordDto> GetCurrentAsync();
    Task<List<AiVideoRecordCountReportDto>> GetCountReportAsync();
    Task<AiVideoRecordDto> CloseAsync(CloseAiRecordDto input);
    Task<AiVideoRecordCountDto> GetCountAsync(AiVideoRecordCountRequestDto input);
    Task<AiVideoRecordDto> GetCameraLastAsync(Guid cameraId);
    Task<List<AiVideoRecordCountReportDto>> GetCameraCountReportAsync(Guid cameraId);
}
