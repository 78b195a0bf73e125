/*
 * Carries a query string and the chat it belongs to as read-only values set once at construction.
 */
using BrinoVel.Model;
using BrinoVel.Model.Tokens.Links;
using System;

namespace BrinoVel.View
{
	public class QueryAskedEventArgs : EventArgs
	{
		public string Query { get; }
		public BrinoVelChat Chat { get; }
		public QueryAskedEventArgs(string query, BrinoVelChat chat)
		{
			Query = query;
			Chat = chat;
		}
	}
}
