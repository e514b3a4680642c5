/*
 * Solves match-3 tasks from a queue, each task paired with the consumer that receives its answer.
 * Tasks come from PendTask and from server notifications; the latter are wrapped as ServerTask and
 * answered through ServerResult. One coroutine drains the queue, solving one task per frame and
 * calling Result or NoResult for it. The coroutine ends when the queue is empty, and the next
 * PendTask starts a new one. Dispose unsubscribes, drops any queued tasks and stops the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using jsonrpc.v2;
using Model;
using NorleTia;

namespace M3.AI.API.Service
{
    /// <summary>
    /// Solves match-3 tasks in order, one a frame, local ones and those the server pushes, answering each consumer
    /// once.
    /// </summary>
    public class M3AiService : IDisposable, INotificationsHandler
    {
        private readonly ICommunicator _communicator;
        private readonly Queue<KeyValuePair<ITask, IResultConsumer>> _tasks =
            new Queue<KeyValuePair<ITask, IResultConsumer>>();
        private UnityEngine.Coroutine _coroutine;

        public M3AiService(ICommunicator communicator)
        {
            _communicator = communicator;
            // From here on, server notifications reach OnNotification.
            communicator.Subscribe(this);
        }

        /// <summary>
        /// Queues the task and returns at once.
        /// </summary>
        public void PendTask(ITask task, IResultConsumer consumer)
        {
            _tasks.Enqueue(new KeyValuePair<ITask, IResultConsumer>(task, consumer));
            // A null coroutine means nothing is draining the queue; SolveTasks resets it to null
            // on finishing, so only one coroutine drains the queue at a time.
            if (_coroutine == null)
            {
                _coroutine = CoroutineHelper.Start(SolveTasks());
            }
        }

        public void Dispose()
        {
            // Unsubscribing first keeps notifications from queueing new tasks after the queue is
            // cleared.
            _communicator.Unsubscribe(this);
            _tasks.Clear();
            if (_coroutine != null)
            {
                CoroutineHelper.Stop(_coroutine);
            }
        }

        public void OnNotification(string method, ObjectOrArray parameters, IJsonRpc context)
        {
            // Notifications with any other method name are ignored.
            if (method == "client.service.match3Solver.task")
            {
                PendTask(new ServerTask(parameters), new ServerResult(_communicator));
            }
        }

        private IEnumerator SolveTasks()
        {
            while (_tasks.Count > 0)
            {
                // Yields before each solve, so even the first task waits one frame and later tasks
                // run one per frame.
                yield return null;
                var task = _tasks.Dequeue();
                // Times only this solve, unlike the task's stopwatch, which started when its data
                // arrived.
                var clock = Stopwatch.StartNew();
                IList<Goal> met;
                var path = Solver.Solve(task.Key.field, task.Key.goals, task.Key.settings, out met);
                // A null path means the solver found no solution, which is reported through
                // NoResult.
                if (path == null)
                {
                    task.Value.NoResult(task.Key.token, new DeviceInfo(), clock.Elapsed.TotalSeconds,
                        task.Key.timeFromDataReceived);
                }
                else
                {
                    task.Value.Result(task.Key.token, path, met, new DeviceInfo(), clock.Elapsed.TotalSeconds,
                        task.Key.timeFromDataReceived);
                }
            }
            // Clearing the handle lets the next PendTask start a new coroutine.
            _coroutine = null;
        }

        /// <summary>
        /// A task the server pushed: {id, board {width, height, colors, cells}, goals [[{color, count}]]}, the cells
        /// in the field's wire form.
        /// </summary>
        private class ServerTask : ITask
        {
            public ServerTask(ObjectOrArray parameters)
            {
                // Started when the notification arrives, so it also counts the time the task waits
                // in the queue.
                timeFromDataReceived = Stopwatch.StartNew();
                var data = parameters.To<TaskData>();
                token = new Token(data.id);
                // The field is parsed from the board width and the cells string.
                field = Field.Parse(data.board.width, data.board.cells);
                // Each goal list of the payload becomes one IList<Goal> entry in goals.
                goals = data.goals.Cast<IList<Goal>>().ToList();
                settings = new AISettings(10, 10, 5, 5);
            }

            public Field field { get; private set; }
            public List<IList<Goal>> goals { get; private set; }
            public AISettings settings { get; private set; }
            public Token token { get; private set; }
            public Stopwatch timeFromDataReceived { get; private set; }
        }

        private class TaskData
        {
            public long id { get; set; }
            public BoardData board { get; set; }
            public List<Goal>[] goals { get; set; }
        }

        private class BoardData
        {
            public int width { get; set; }
            public string cells { get; set; }
        }

        /// <summary>
        /// Answers the server with the task's id, "solved" and the path, or "noResult".
        /// </summary>
        private class ServerResult : IResultConsumer
        {
            private readonly ICommunicator _communicator;

            public ServerResult(ICommunicator communicator)
            {
                _communicator = communicator;
            }

            public void Result(Token token, PointsPath result, IEnumerable<Goal> goal, DeviceInfo deviceInfo,
                double solveSeconds, Stopwatch timeFromDataReceived)
            {
                // Only the id, the state, the path and the solve seconds are sent; the other
                // arguments are not.
                _communicator.Send("service.match3Solver.result", new
                {
                    id = token.id,
                    state = "solved",
                    path = result,
                    seconds = solveSeconds
                });
            }

            public void NoResult(Token token, DeviceInfo deviceInfo, double solveSeconds,
                Stopwatch timeFromDataReceived)
            {
                _communicator.Send("service.match3Solver.result",
                    new {id = token.id, state = "noResult", seconds = solveSeconds});
            }
        }
    }
}
