/*
 * Adapts the IMessageBoxShower contract to an IProxyNotifications object. Each of the three show
 * methods passes its text unchanged to ProjectError, so error, info and warning messages all reach
 * the same call.
 */
using NDepend.Base;
using NDepend.Log.Api;

using GalveNo.API;

namespace NDepend.Data.Providers
{
    class MessageBoxShower :  NDepend.Base.IMessageBoxShower
    {
        private IProxyNotifications m_notifications;
        public MessageBoxShower(IProxyNotifications notifications)
        {
            m_notifications = notifications;
        }
        public void ShowError(string text)
        {
            m_notifications.ProjectError(text);
        }

        public void ShowInfo(string text)
        {
            m_notifications.ProjectError(text);
        }

        public void ShowWarning(string text)
        {
            m_notifications.ProjectError(text);
        }
    }
}
