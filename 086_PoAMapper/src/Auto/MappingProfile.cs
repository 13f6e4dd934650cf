/*
 * Registers an AutoMapper profile that copies ListOfPoaCount values into EntitiesCount objects.
 */
using AutoMapper;
using PoA.Interface.Models.ListOf;
using Router.PoA.Models.Response;

namespace PoA.Mapper.Auto
{
	public class MappingProfile : Profile
	{
		public MappingProfile()
		{
			CreateMap<ListOfPoaCount, EntitiesCount>();
		}
	}
}
