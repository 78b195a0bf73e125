using System;
using BrinoVel.Model.Responses;
using NDepend.UI.Base.KernelInterface;

namespace BrinoVel.Controler
{
    /// <summary>
    /// Until the AI companion's controler (003 BrinoVel/Controler/AIControler.2.cs, built over the
    /// kernel) comes into the build: the data provider's AI members answer that it is not there.
    /// Delete this file when that one is built.
    /// </summary>
    internal partial class AIControler
    {
        const string NotBuilt = "The AI companion is not built yet.";

        public AIControler(IKernel kernel)
        {
        }

        public void LoadChats(Action<System.Collections.Generic.List<BrinoVel.Model.BrinoVelChat>> action) { throw new NotSupportedException(NotBuilt); }
        public void AddNewChat(string name, Action<BrinoVel.Model.BrinoVelChat> action) { throw new NotSupportedException(NotBuilt); }
        public void LoadChat(int chatId, Action<BrinoVel.Model.BrinoVelChat> action) { throw new NotSupportedException(NotBuilt); }
        public void AddChatMessage(int chatId, int nodeId, BrinoVel.Model.Tokens.Links.ActionKind actionKind) { throw new NotSupportedException(NotBuilt); }
        public void TreatQuery(int chatId, string gptquery, Action<AIResponse> action) { throw new NotSupportedException(NotBuilt); }

        public void TreatQueryForCity(string gptquery, Action<AIResponse> action)
        {
            throw new NotSupportedException(NotBuilt);
        }
    }
}
