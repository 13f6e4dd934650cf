/*
 * Contract for three responses to a doc flow transaction. Approve and SalaryRequest return an
 * optional link, and Refuse takes a reason and returns optional text.
 */
using Services.Shared.Models;

namespace Fss.Services.Interfaces;

using System.Threading.Tasks;

public interface IFssResponseRequestCheckPrepareService
{
	Task<OnlineSprinterLink?> Approve(long docFlowId, long transactionId);
	Task<OnlineSprinterLink?> SalaryRequest(long docFlowId, long transactionId);
	Task<string?> Refuse(long docFlowId, long transactionId, string reason);
}
