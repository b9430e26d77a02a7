/*
 * Defines how AutoMapper converts between the AI entities, their read DTOs and an event object,
 * and how create/update DTOs are written onto entities. The module validates this profile at
 * startup, so every mapping must pass AutoMapper's check.
 */
using AutoMapper;
using Zalvotia.Ics.AI.Cameras;
using Zalvotia.Ics.AI.Cameras.Dtos;
using Zalvotia.Ics.AI.Records;
using Zalvotia.Ics.AI.Records.Dtos;
using Zalvotia.Ics.AI.Records.Etos;
using Zalvotia.Ics.AI.Servers;
using Zalvotia.Ics.AI.Servers.Dtos;

namespace Zalvotia.Ics.AI;

public class AIApplicationAutoMapperProfile : Profile
{
    public AIApplicationAutoMapperProfile()
    {
        // ClientName and TypeName are ignored so that validation passes; they keep their default
        // values after mapping unless other code fills them in.
        CreateMap<AiVideoRecord, AiVideoRecordDto>()
            .ForMember(x => x.ClientName, options => options.Ignore())
            .ForMember(x => x.TypeName, options => options.Ignore());

        CreateMap<AiServer, AiServerDto>();
        // MemberList.Source makes validation require that every DTO member reaches the entity, not
        // that every entity member is filled.
        CreateMap<CreateUpdateAiServerDto, AiServer>(MemberList.Source);
        
        CreateMap<AiType, AiTypeDto>();
        CreateMap<CreateUpdateAiTypeDto, AiType>(MemberList.Source);

        CreateMap<AiCamera, AiCameraDto>()
            .ForMember(x => x.ServerName, options => options.Ignore());
        CreateMap<CreateUpdateAiCameraDto, AiCamera>(MemberList.Source);

        CreateMap<AiVideoRecord, AiVideoRecordEto>()
            .ForMember(x => x.TenantId, options => options.Ignore())
            .ForMember(x => x.ClientName, options => options.Ignore())
            .ForMember(x => x.TypeName, options => options.Ignore());
    }
}
