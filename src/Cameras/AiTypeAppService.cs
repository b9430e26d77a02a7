/*
 * Provides CRUD operations for camera types through ABP's CrudAppService, guarded by separate
 * permissions for reading, creating, updating and deleting. GetAllListAsync adds an unpaged list
 * of every type and checks the same permission as the paged list.
 */
using Zalvotia.Ics.AI.Cameras.Dtos;
using System.Threading.Tasks;
using Volo.Abp.Application.Services;
using System;
using System.Collections.Generic;

namespace Zalvotia.Ics.AI.Cameras
{
    /// <summary>
    /// 摄像头类型应用服务实现
    /// </summary>
    public class AiTypeAppService : CrudAppService<
        AiType,
        AiTypeDto,
        Guid,
        Volo.Abp.Application.Dtos.PagedAndSortedResultRequestDto,
        CreateUpdateAiTypeDto,
        CreateUpdateAiTypeDto>, IAiTypeAppService
    {
        /// <summary>
        /// Typed repository kept so that GetAllListAsync can load every camera type without paging.
        /// </summary>
        private readonly IAiTypeRepository _repository;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="repository">摄像头类型仓储</param>
        public AiTypeAppService(IAiTypeRepository repository)
            : base(repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// Reading one type and listing types share the same permission, while each write operation
        /// needs its own child permission.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "AI.AiType";
        protected override string GetListPolicyName { get; set; } = "AI.AiType";
        protected override string CreatePolicyName { get; set; } = "AI.AiType.Create";
        protected override string UpdatePolicyName { get; set; } = "AI.AiType.Update";
        protected override string DeletePolicyName { get; set; } = "AI.AiType.Delete";

        /// <summary>
        /// 获取全部摄像头类型列表
        /// </summary>        
        /// <returns>摄像头类型列表</returns>
        public virtual async Task<List<AiTypeDto>> GetAllListAsync()
        {
            // This custom method calls the list permission check itself before it queries.
            await CheckGetListPolicyAsync();
            List<AiType> aiTypes = await _repository.GetListAsync();
            // Uses the base DTO mapping unchanged, with no extra fields filled in.
            return await MapToGetListOutputDtosAsync(aiTypes);
        }
    }
}
