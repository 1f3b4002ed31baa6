using System.Collections.Generic;
using System.Threading.Tasks;
using Ralvolio.Client;
using Ralvolio.Common.Models;

namespace DalsaTecModels
{
	/// <summary>
	/// The review mail that a native caller hands to ServiceCLR.SendToReview.
	/// </summary>
	public class RalvolioMail
	{
		public List<string> EmailRecipients { get; set; }
		public string EmailTemplate { get; set; }
	}

	/// <summary>
	/// The calls that ServiceCLR makes on its service client: values go to the server's Python half
	/// as JSON, under dalsatec/.
	/// </summary>
	public static class ServiceClientExtensions
	{
		public static Task SendToDLLPathAsync(this IServiceClient client, string processType)
		{
			return PostAsync(client, "dalsatec/send-to-dll-path", new { processType });
		}

		public static Task RegisterLoadedFileAsync(this IServiceClient client, int dokvId, string filePath)
		{
			return PostAsync(client, "dalsatec/register-loaded-file", new { dokvId, filePath });
		}

		public static Task SendToReviewAsync(this IServiceClient client, string userId, List<string> emailRecipients, string emailTemplate)
		{
			return PostAsync(client, "dalsatec/send-to-review", new { userId, emailRecipients, emailTemplate });
		}

		public static Task<JobStatus> GetExportTaskInfo(this IServiceClient client, string jobId)
		{
			return client.Task.Status(jobId).Request().GetAsync();
		}

		private static async Task PostAsync(IServiceClient client, string relativeUrl, object values)
		{
			var response = await client.PyServer(relativeUrl).Request().PostAsync(values).ConfigureAwait(false);
			if (response.HttpStatusCode < 200 || response.HttpStatusCode > 299)
			{
				throw new ResponseException($"The server answered {relativeUrl} with status {response.HttpStatusCode}.", response.ResponseContent as string);
			}
		}
	}
}
