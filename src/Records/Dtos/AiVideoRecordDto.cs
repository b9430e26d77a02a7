/*
 * Transfer shapes for video records: the output, a paged filter, per-Aid counts, the close input
 * and a camera's counts.
 */
using System;
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.AI.Records.Dtos;

public class AiVideoRecordDto : EntityDto<Guid>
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
    /// <summary>
    /// Not on the entity; tests expect the name of the server whose Code equals DeviceNo, and empty
    /// when none matches.
    /// </summary>
    public string ClientName { get; set; }
    /// <summary>
    /// Tests expect the name of the AI type for Aid, or Aid itself when no type has that code, e.g.
    /// "smoke".
    /// </summary>
    public string TypeName { get; set; }
}

/// <summary>
/// Null fields do not filter. In the tests both time bounds are inclusive, e.g. an EndTime of
/// yesterday keeps yesterday's record.
/// </summary>
public class AiVideoRecordPagedAndSortedResultRequestDto : PagedAndSortedResultRequestDto
{
    public Guid? CameraId { get; set; }
    public string DeviceNo { get; set; }
    public string Aid { get; set; }
    public bool? IsClosed { get; set; }
    public DateTime? StartTime { get; set; }
    public DateTime? EndTime { get; set; }
}

public class AiVideoRecordCountReportDto
{
    public string Aid { get; set; }
    public int Count { get; set; }
}

public class CloseAiRecordDto
{
    public Guid Id { get; set; }
    public bool IsClosed { get; set; }
    public DateTime CloseTime { get; set; }
    public string CloserName { get; set; }
    public string ProblemReason { get; set; }
    public string TreatmentMethod { get; set; }
    public string ProcessingResults { get; set; }
}

public class AiVideoRecordCountRequestDto
{
    public Guid CameraId { get; set; }
}

public class AiVideoRecordCountDto
{
    public int Today { get; set; }
    public int All { get; set; }
}
