/*
 * Server output with its Id, and the create and update input without one, both with a name and a
 * code.
 */
using System;
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.AI.Servers.Dtos;

public class AiServerDto : EntityDto<Guid>
{
    public string Name { get; set; }
    public string Code { get; set; }
}

public class CreateUpdateAiServerDto
{
    public string Name { get; set; }
    public string Code { get; set; }
}
