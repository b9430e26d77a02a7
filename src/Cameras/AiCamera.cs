/*
 * Defines the Guid-keyed AI type aggregate, with a name and a code, and the camera aggregate,
 * which links to its server by ServerId. It also defines their repositories and service contracts
 * that list every item as DTOs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.AI.Cameras.Dtos;

namespace Zalvotia.Ics.AI.Cameras;

public class AiType : AggregateRoot<Guid>
{
    public string Name { get; set; }
    public string Code { get; set; }
}

public class AiCamera : AggregateRoot<Guid>
{
    public Guid ServerId { get; set; }
    public string Cid { get; set; }
}

public interface IAiTypeRepository : IRepository<AiType, Guid>
{
}

public interface IAiCameraRepository : IRepository<AiCamera, Guid>
{
}

public interface IAiTypeAppService
{
    Task<List<AiTypeDto>> GetAllListAsync();
}

public interface IAiCameraAppService
{
    Task<List<AiCameraDto>> GetAllListAsync();
}
