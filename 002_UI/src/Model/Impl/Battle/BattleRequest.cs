using System;
using System.Collections.Generic;
using jsonrpc.v2;
using M3;
using NorleTia;
using UnityEngine;

namespace Model.Impl.Battle
{
    /// <summary>
    /// One matchmaking request and, once accepted, the running battle it sends the user's actions for.
    /// </summary>
    public class BattleRequest : IBattleRequest, INotificationsHandler
    {
        private readonly ICommunicator _communicator;
        private readonly ICatalog _catalog;
        private readonly Queue<object> _events = new Queue<object>();
        private IActiveBattleInfo _activeBattleInfo;
        private float _timerReceived;
        private float _timerTaken;

        public BattleRequest(ICommunicator communicator, ICatalog catalog, IUserSettings userSettings)
        {
            _communicator = communicator;
            _catalog = catalog;
            _communicator.Subscribe(this);
        }

        /// <summary>
        /// For a battle already running, e.g. after a reconnect.
        /// </summary>
        public BattleRequest(ICommunicator communicator, ICatalog catalog, IActiveBattleInfo info,
            IUserSettings userSettings) : this(communicator, catalog, userSettings)
        {
            activeBattleInfo = info;
        }

        public event Action<IActiveBattleInfo> RequestAccepted;
        public event Action RequestCancelled;

        /// <summary>
        /// Set when the server's battle info arrives: the request is accepted.
        /// </summary>
        public IActiveBattleInfo activeBattleInfo
        {
            get { return _activeBattleInfo; }
            set
            {
                _activeBattleInfo = value;
                RequestAccepted.Fire(value);
            }
        }

        public void StartRequest()
        {
            _communicator.Send("battle.request", null);
        }

        public void CancelRequest()
        {
            _communicator.Send("battle.request.cancel", null);
        }

        public void Match3FinalMove(PointsPath pathRemainings)
        {
            _communicator.Send("battle.action.match3Final", new {path = pathRemainings});
        }

        public void Match3PartialMove(PointsPath pathSteps)
        {
            _communicator.Send("battle.action.match3Partial", new {path = pathSteps});
        }

        /// <summary>
        /// Tells how long the last timers waited for the battle scene and how long ago it took them.
        /// </summary>
        public void StartMatch3Timer()
        {
            _communicator.Send("battle.action.beginTurn", new
            {
                previous = timerState.ToString(),
                current = TimerState.Match3.ToString(),
                timeFromLastTimerAction = Time.time - _timerTaken,
                timeInQueue = _timerTaken - _timerReceived
            });
        }

        /// <summary>
        /// The local user's state in the last timers taken.
        /// </summary>
        public TimerState timerState { get; private set; }

        public void SendUserIsActive()
        {
            _communicator.Send("battle.action.userActivity", new {action = "iAmHere"});
        }

        public void PlaceCard(int card, int cell)
        {
            _communicator.Send("battle.action.placeCard", new {card, x = cell});
        }

        public void UseHeroAbility(int cell)
        {
            _communicator.Send("battle.action.heroAbility", new {x = cell});
        }

        /// <summary>
        /// The next battle notification, parsed, or null: an IBattleState, IDoAction, ITimerInfo, a match-3 turn
        /// (IUserMatch3FinalTurn or IUserMatch3PatrialTurn) or the battle's end (a BattleEnd). They wait here until
        /// the battle scene takes them.
        /// </summary>
        public object TakeEvent(long userId)
        {
            if (_events.Count == 0)
                return null;
            var e = _events.Dequeue();
            var timers = e as TimerInfo;
            if (timers != null)
            {
                _timerTaken = Time.time;
                _timerReceived = timers.received;
                timerState = timers.timers.Find(x => x.userId == userId)?.state ?? TimerState.Disabled;
            }
            return e;
        }

        public void OnNotification(string method, ObjectOrArray parameters, IJsonRpc context)
        {
            switch (method)
            {
                case "client.battle.requestCancelled":
                    RequestCancelled.Fire();
                    break;
                case "client.battle.battleState":
                    _events.Enqueue(new BattleState(parameters.asObject, _catalog));
                    break;
                case "client.battle.doAction":
                    _events.Enqueue(parameters.To<DoAction>());
                    break;
                case "client.battle.timers":
                    var timers = parameters.To<TimerInfo>();
                    timers.received = Time.time;
                    _events.Enqueue(timers);
                    break;
                case "client.battle.turnPart":
                    _events.Enqueue(new Match3PartTurn(parameters.asObject));
                    break;
                case "client.battle.turnFinish":
                    _events.Enqueue(new Match3Turn(parameters.asObject));
                    break;
                case "client.battle.finish":
                    _events.Enqueue(new BattleEnd());
                    break;
            }
        }

        public void Dispose()
        {
            _communicator.Unsubscribe(this);
        }
    }
}
