/*
 * Answers a query request. An extended query runs the handler registered under Value. A name query
 * gathers each active Transform whose name equals Value. Every hit becomes a result with its name,
 * active state, slash path and data. Any failure is caught and returned as Success false with the
 * exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeLia.TestingAutomation.Queries.Extended;
using UnityEngine;

namespace JaldeLia.TestingAutomation.Queries
{
	/// <summary>
	/// Answers automation queries from the scene, by object name or through registered extended
	/// query handlers.
	/// </summary>
	public class QueryEngine
	{
		private readonly Dictionary<string, ExtendedQueryHandler> _extendedHandlers = new Dictionary<string, ExtendedQueryHandler>();

		public void RegisterExtendedQueryHandler(ExtendedQueryHandler handler)
		{
			// A second handler with the same Name replaces the first.
			_extendedHandlers[handler.Name] = handler;
		}

		public QueryResponse Query(QueryRequest request)
		{
			// QueryId is set before the try so that failed responses still carry it.
			var response = new QueryResponse { QueryId = request == null ? null : request.QueryId };
			try
			{
				if (request == null)
				{
					throw new ArgumentNullException("request");
				}
				if (request.QueryType == QueryRequest.EXTENDED_QUERY)
				{
					ExtendedQueryHandler handler;
					// A null Value is looked up as empty, because Dictionary keys cannot be null.
					if (!_extendedHandlers.TryGetValue(request.Value ?? string.Empty, out handler))
					{
						throw new InvalidOperationException("No extended query named " + request.Value);
					}
					response.Results = handler.GetResults().Select(result => ToResultObject(result.Target, result.Data)).ToList();
				}
				else if (request.QueryType == QueryRequest.OBJECT_NAME_QUERY)
				{
					response.Results = UnityEngine.Object.FindObjectsOfType<Transform>()
						.Where(transform => transform.name == request.Value)
						.Select(transform => ToResultObject(transform.gameObject, null))
						.ToList();
				}
				else
				{
					throw new InvalidOperationException("Unknown query type " + request.QueryType);
				}
				response.Success = true;
			}
			catch (Exception exception)
			{
				response.Success = false;
				response.Error = exception.Message;
			}
			return response;
		}

		private static QueryResultObject ToResultObject(GameObject target, Dictionary<string, string> data)
		{
			var result = new QueryResultObject { Data = data ?? new Dictionary<string, string>() };
			if (target == null)
			{
				return result;
			}
			result.Name = target.name;
			result.IsActive = target.activeInHierarchy;
			string path = target.name;
			// Walks up to the root, so a Button under Panel under Canvas gives the path
			// Canvas/Panel/Button.
			for (Transform parent = target.transform.parent; parent != null; parent = parent.parent)
			{
				path = parent.name + "/" + path;
			}
			result.Path = path;
			return result;
		}
	}
}
