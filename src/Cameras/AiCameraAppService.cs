/*
 * Provides CRUD operations for cameras on top of ABP's CrudAppService, with a separate permission
 * for reading, creating, updating and deleting. Whenever a list of cameras is mapped to DTOs, the
 * server list is loaded and each DTO's ServerName is filled in from the server whose Id equals its
 * ServerId. GetAllListAsync returns every camera without paging, checks the same list permission
 * as paged queries, and reuses the same mapping, so its DTOs carry server names too.
 */
using Zalvotia.Ics.AI.Cameras.Dtos;
using System.Threading.Tasks;
using Volo.Abp.Application.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvotia.Ics.AI.Servers;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.AI.Cameras
{
    /// <summary>
    /// 摄像头应用服务实现
    /// </summary>
    public class AiCameraAppService : CrudAppService<
        AiCamera,
        AiCameraDto,
        Guid,
        Volo.Abp.Application.Dtos.PagedAndSortedResultRequestDto,
        CreateUpdateAiCameraDto,
        CreateUpdateAiCameraDto>, IAiCameraAppService
    {
        /// <summary>
        /// Typed camera repository that GetAllListAsync uses to fetch every camera in one call,
        /// without paging or sorting.
        /// </summary>
        private readonly IAiCameraRepository _repository;

        /// <summary>
        /// Server repository that is read only to look up server names during list mapping.
        /// </summary>
        private readonly IAiServerRepository _serverRepository;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="repository">摄像头仓储</param>
        /// <param name="serverRepository">服务器仓储</param>
        public AiCameraAppService(IAiCameraRepository repository, IAiServerRepository serverRepository)
            : base(repository)
        {
            _repository = repository;
            _serverRepository = serverRepository;

        }

        /// <summary>
        /// Reading a single camera and listing cameras share one permission. Create, update and
        /// delete each need their own child permission.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "AI.AiCamera";
        protected override string GetListPolicyName { get; set; } = "AI.AiCamera";
        protected override string CreatePolicyName { get; set; } = "AI.AiCamera.Create";
        protected override string UpdatePolicyName { get; set; } = "AI.AiCamera.Update";
        protected override string DeletePolicyName { get; set; } = "AI.AiCamera.Delete";


        /// <summary>
        /// Loads all servers once per call and matches them in memory, instead of querying once per
        /// camera. A camera whose ServerId matches no server keeps the ServerName the base mapping
        /// produced. For example, five cameras and two servers take one server query and five
        /// in-memory scans.
        /// </summary>
        protected override async Task<List<AiCameraDto>> MapToGetListOutputDtosAsync(List<AiCamera> entities)
        {
            var servers = await _serverRepository.GetListAsync();
            var list = await  base.MapToGetListOutputDtosAsync(entities);
            foreach (var dto in list)
            {
                // Each DTO does a linear scan of the server list, and the first server with a
                // matching Id is used.
                var server = servers.FirstOrDefault(x => x.Id == dto.ServerId);
                if (server!=null)
                {
                    dto.ServerName = server.Name;
                }
            }

            return list;
        }

        /// <summary>
        /// 获取全部摄像头列表
        /// </summary>        
        /// <returns>摄像头列表</returns>
        public virtual async Task<List<AiCameraDto>> GetAllListAsync()
        {
            // The permission is checked before any data is queried, so a caller without it fails
            // without hitting the database.
            await CheckGetListPolicyAsync();
            List<AiCamera> aiCameras = await _repository.GetListAsync();
            return await MapToGetListOutputDtosAsync(aiCameras);
        }
    }
}
