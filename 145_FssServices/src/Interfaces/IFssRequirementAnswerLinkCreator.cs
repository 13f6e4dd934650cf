/*
 * Contract for producing an optional redirect link for a doc flow id.
 */
namespace Fss.Services.Interfaces;

using System.Threading.Tasks;

public interface IFssRequirementAnswerLinkCreator
{
	Task<string?> GenerateLinkForRedirect(long idDocFlow);
}
