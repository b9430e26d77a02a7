/*
 * An EF Core context with one table per aggregate, and one repository per aggregate that binds its
 * domain interface to the generic EF repository over this context. A service asking for
 * IAiCameraRepository therefore gets EF-backed storage.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Zalvotia.Ics.AI.Cameras;
using Zalvotia.Ics.AI.Records;
using Zalvotia.Ics.AI.Servers;

namespace Zalvotia.Ics.AI.EntityFrameworkCore;

/// <summary>
/// There is no model configuration: each Id becomes the key by convention, and EF Core generates a
/// Guid for an unset Guid key on insert.
/// </summary>
public class AIDbContext(DbContextOptions<AIDbContext> options) : DbContext(options)
{
    public DbSet<AiServer> AiServers { get; set; }
    public DbSet<AiType> AiTypes { get; set; }
    public DbSet<AiCamera> AiCameras { get; set; }
    public DbSet<AiVideoRecord> AiVideoRecords { get; set; }
}

public class EfCoreAiServerRepository(AIDbContext dbContext)
    : EfCoreRepository<AIDbContext, AiServer, Guid>(dbContext), IAiServerRepository;

public class EfCoreAiTypeRepository(AIDbContext dbContext)
    : EfCoreRepository<AIDbContext, AiType, Guid>(dbContext), IAiTypeRepository;

public class EfCoreAiCameraRepository(AIDbContext dbContext)
    : EfCoreRepository<AIDbContext, AiCamera, Guid>(dbContext), IAiCameraRepository;

public class EfCoreAiVideoRecordRepository(AIDbContext dbContext)
    : EfCoreRepository<AIDbContext, AiVideoRecord, Guid>(dbContext), IAiVideoRecordRepository;
