/*
 * Defines the Guid-keyed server aggregate, its repository and a contract listing all servers; the
 * tests link records to a server by matching DeviceNo to Code.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.AI.Servers.Dtos;

namespace Zalvotia.Ics.AI.Servers;

public class AiServer : AggregateRoot<Guid>
{
    public string Name { get; set; }
    public string Code { get; set; }
}

public interface IAiServerRepository : IRepository<AiServer, Guid>
{
}

public interface IAiServerAppService
{
    Task<List<AiServerDto>> GetAllListAsync();
}
