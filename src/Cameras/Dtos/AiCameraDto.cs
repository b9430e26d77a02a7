/*
 * Outputs carry an Id and the create and update inputs do not. Camera output adds ServerName,
 * which is not on the entity; tests expect it from the linked server, and null once that server is
 * deleted.
 */
using System;
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.AI.Cameras.Dtos;

public class AiTypeDto : EntityDto<Guid>
{
    public string Name { get; set; }
    public string Code { get; set; }
}

public class CreateUpdateAiTypeDto
{
    public string Name { get; set; }
    public string Code { get; set; }
}

public class AiCameraDto : EntityDto<Guid>
{
    public Guid ServerId { get; set; }
    public string Cid { get; set; }
    public string ServerName { get; set; }
}

public class CreateUpdateAiCameraDto
{
    public Guid ServerId { get; set; }
    public string Cid { get; set; }
}
