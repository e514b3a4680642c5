using jsonrpc.v2;
using Model.News;

namespace Model.Impl.News
{
    /// <summary>
    /// Keeps the news the server pushes with client.news: {"appUpdateType"} tells of an app update.
    /// </summary>
    public class NewsSystem : INewsSystem, INotificationsHandler
    {
        public NewsSystem(ICommunicator communicator)
        {
            communicator.Subscribe(this);
        }

        public INewsAboutUpdate newsAboutUpdate { get; private set; }

        public void OnNotification(string method, ObjectOrArray parameters, IJsonRpc context)
        {
            if (method == "client.news")
                newsAboutUpdate = parameters.To<NewsAboutUpdate>();
        }

        private class NewsAboutUpdate : INewsAboutUpdate
        {
            public UpdateType appUpdateType { get; set; }
        }
    }
}
