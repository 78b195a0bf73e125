using System.Collections.Generic;

namespace BrinoVel.Model
{
    /// <summary>
    /// A conversation with the AI assistant: its messages in order, and whether it is the one
    /// open or a sample shipped with the product.
    /// </summary>
    public class BrinoVelChat
    {
        public BrinoVelChat(string name)
        {
            Name = name;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public bool IsSample { get; set; }
        public List<AIMessage> Messages { get; set; } = new List<AIMessage>();
    }

    /// <summary>
    /// Who a chat message comes from: the user's question or action, or the assistant's answer.
    /// </summary>
    public enum MessageKind
    {
        Query,
        Response,
        ActionProvided,
        ASK = Query,
        RESPONSE = Response,
        Reply = Response
    }
}
