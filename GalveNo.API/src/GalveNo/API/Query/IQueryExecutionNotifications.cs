/*
 * Receives either a query result or a list of compilation errors.
 */
using System.Collections.Generic;

namespace GalveNo.API.Query
{
	public interface IQueryExecutionNotifications
	{
		public void UpdateResult(CCQueryResult result);
		public void HandleErrors(List<QueryCompilationError> errors);
	}
}
