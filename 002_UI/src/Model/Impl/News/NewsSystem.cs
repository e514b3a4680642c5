using Model.News;

namespace Model.Impl.News
{
    public class NewsSystem : INewsSystem
    {
        private readonly ICommunicator _communicator;

        public NewsSystem(ICommunicator communicator)
        {
            _communicator = communicator;
        }

        public INewsAboutUpdate newsAboutUpdate { get; private set; }
    }
}
