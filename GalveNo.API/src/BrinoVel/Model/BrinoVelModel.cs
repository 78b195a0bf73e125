/*
 * Holds the chats and a readiness flag: the chat list starts empty rather than null, and IsReady
 * starts false until set.
 */
using System.Collections.Generic;

namespace BrinoVel.Model
{
    public class BrinoVelModel
    {
        private List<BrinoVelChat> m_Chats = new List<BrinoVelChat>();
		private bool isReady = false;

		public List<BrinoVelChat> Chats
        {
            get { return m_Chats; }
            set { m_Chats = value; }
        }

        public bool IsReady
        {
            get { return isReady; }
            set { isReady = value; }
        }
    }
}
