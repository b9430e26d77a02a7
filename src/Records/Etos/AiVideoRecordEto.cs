/*
 * Event form of a video record: every output field plus an optional tenant id.
 */
using System;
using Zalvotia.Ics.AI.Records.Dtos;

namespace Zalvotia.Ics.AI.Records.Etos;

public class AiVideoRecordEto : AiVideoRecordDto
{
    public Guid? TenantId { get; set; }
}
