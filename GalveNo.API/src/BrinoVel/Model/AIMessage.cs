/*
 * Holds one chat message as plain state: its kind, query text, target code element, title, action
 * and three status flags, each a property over a private field. System.Text.Json reads and writes
 * these properties under the names in the attributes, which differ from the C# names, while the
 * Response object is left out of the JSON.
 */
using BrinoVel.Model.Responses;
using BrinoVel.Model.Tokens.Links;
using System.Text.Json.Serialization;

namespace BrinoVel.Model
{
	public class AIMessage
	{
		MessageKind m_kind;
		string m_Query;
		/// <summary>
		/// These three flags start false, so a message read from JSON that lacks their keys counts
		/// as not in context, not compiled and not treated.
		/// </summary>
		bool isInContext = false;
		bool m_IsQueryCompiled = false;
		bool m_treated = false;

		[JsonPropertyName("kind")]
		public MessageKind Kind
		{
			get { return m_kind; }
			set { m_kind = value; }
		}
		[JsonPropertyName("query")]
		public string Query
		{
			get { return m_Query; }
			set { m_Query = value; }
		}

		AIResponse m_response;
		string m_codeElementFullName;
		int m_Id;
		string m_elementKind;
		ActionKind m_actionKind;

		[JsonPropertyName("id")]
		public int Id
		{
			get { return m_Id; }
			set { m_Id = value; }
		}
		[JsonPropertyName("treated")]
		public bool Treated
		{
			get { return m_treated; }
			set { m_treated = value; }
		}
		/// <summary>
		/// The JSON key is "element", not the property name, so JSON producers and consumers must
		/// use that key.
		/// </summary>
		[JsonPropertyName("element")]
		public  string CodeElementFullName
		{
			get { return m_codeElementFullName; }
			set { m_codeElementFullName = value; }
		}

		string m_title;

		[JsonPropertyName("title")]
		public string Title
		{
			get { return m_title; }
			set { m_title = value; }
		}

		[JsonPropertyName("elementKind")]
		public string ElementKind
		{
			get { return m_elementKind; }
			set { m_elementKind = value; }
		}

		[JsonPropertyName("isInContext")]
		public bool IsInContext
		{
			get { return isInContext; }
			set { isInContext = value; }
		}

		/// <summary>
		/// The key is all lower case ("iscompiled"), unlike the property name.
		/// </summary>
		[JsonPropertyName("iscompiled")]
		public bool IsQueryCompiled
		{
			get { return m_IsQueryCompiled; }
			set { m_IsQueryCompiled = value; }
		}

		/// <summary>
		/// Left out of the JSON, so a message read back from JSON has a null Response until one is
		/// assigned.
		/// </summary>
		[JsonIgnore]
		public AIResponse Response
		{
			get { return m_response; }

			set { m_response = value; }
		}

		[JsonPropertyName("action")]
		public ActionKind ActionKind
		{
			get { return m_actionKind; }
			set { m_actionKind = value; }
		}
	}
}
