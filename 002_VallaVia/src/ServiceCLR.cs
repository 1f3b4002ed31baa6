/*
 * Offers a static, synchronous API over a ServiceClientCLR handle whose IServiceClient is built as
 * an InteractiveClient. Each public method forwards to a private helper, which starts the matching
 * async service call and blocks until it finishes. A handle must be created before use. After
 * DisposeServiceClient, its m_impl is null, so later calls on that handle cannot reach the
 * service.
 */
using System;
using System.Collections.Generic;
using Ralvolio.Client;
using DalsaTecModels;

namespace VallaVia
{
	public class ServiceClientCLR
	{
		internal IServiceClient m_impl;
	}

	public static class ServiceCLR
	{
		static void _newServiceClientCLR(out ServiceClientCLR serviceClient, string userName, string environmentFolder, string url)
		{
			serviceClient = new ServiceClientCLR();
			// Unlike the constructor used in ClientCLI, this one gets no native process path or
			// wait-for-authorization flag.
			var interactiveClient = new InteractiveClient(serviceClient, environmentFolder, userName, url);
			GC.SuppressFinalize(interactiveClient);
			serviceClient.m_impl = interactiveClient;
		}

		static void _createDocflowDLL(ServiceClientCLR serviceClient, string processType)
		{
			// Wait blocks the caller, and any failure surfaces wrapped in an AggregateException.
			serviceClient.m_impl.SendToDLLPathAsync(processType).Wait();
		}

		static void _hasBeenLoaded(ServiceClientCLR serviceClient, int dokv_id, string filePath)
		{
			serviceClient.m_impl.RegisterLoadedFileAsync(dokv_id, filePath).Wait();
		}

		static void _sendToReview(ServiceClientCLR serviceClient, string userId, RalvolioMail ralvolioMail)
		{
			// Copies the recipients into a new list, keeping their order, so two recipients give a
			// two-item list. A null recipient collection is passed on as null, not as an empty
			// list.
			List<string> emailRecipients = null;
			if (ralvolioMail.EmailRecipients != null)
			{
				emailRecipients = new List<string>();
				foreach (var curRecipient in ralvolioMail.EmailRecipients)
				{
					emailRecipients.Add(curRecipient);
				}
			}
			serviceClient.m_impl.SendToReviewAsync(userId, emailRecipients, ralvolioMail.EmailTemplate).Wait();
		}

		static Ralvolio.Common.Models.JobStatus _getExportTask(ServiceClientCLR serviceClient, string jobId)
		{
			// Result blocks until the call finishes and wraps any failure in AggregateException.
			return serviceClient.m_impl.GetExportTaskInfo(jobId).Result;
		}

		public static void CreateServiceClient(out ServiceClientCLR serviceClient, string environmentFolder, string userName, string url)
		{
			// The public method takes environmentFolder before userName, but the helper expects
			// userName first, so the arguments are swapped here to match.
			_newServiceClientCLR(out serviceClient, userName, environmentFolder, url);
		}

		public static void DisposeServiceClient(ref ServiceClientCLR serviceClient)
		{
			if (serviceClient != null)
			{
				// As ClientCLI's disposal: the provider's HttpClient is discarded and the reference
				// dropped; nothing is logged out here, and a null handle is ignored.
				HttpClientProvider.Instance.DiscardHttpClient();
				serviceClient.m_impl = null;
			}
		}

		public static void CreateDocflowDLL(ServiceClientCLR serviceClient, string processType)
		{
			_createDocflowDLL(serviceClient, processType);
		}

		public static void HasBeenLoaded(ServiceClientCLR serviceClient, int dokv_id, string filePath)
		{
			_hasBeenLoaded(serviceClient, dokv_id, filePath);
		}

		public static void SendToReview(ServiceClientCLR serviceClient, string userId, RalvolioMail ralvolioMail)
		{
			_sendToReview(serviceClient, userId, ralvolioMail);
		}

		public static Ralvolio.Common.Models.JobStatus GetExportTask(ServiceClientCLR serviceClient, string jobId)
		{
			return _getExportTask(serviceClient, jobId);
		}
	}
}
