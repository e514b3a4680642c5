using System;
using Model;

namespace M3.AI.API.Service
{
    /// <summary>
    /// Solves match-3 tasks in order, local ones and those the server pushes, answering each consumer once.
    /// </summary>
    public class M3AiService : IDisposable
    {
        private readonly ICommunicator _communicator;

        public M3AiService(ICommunicator communicator)
        {
            _communicator = communicator;
        }

        /// <summary>
        /// Queues the task and returns at once.
        /// </summary>
        public void PendTask(ITask task, IResultConsumer consumer)
        {
            throw new NotImplementedException("match-3");
        }

        public void Dispose()
        {
            throw new NotImplementedException("match-3");
        }
    }
}
