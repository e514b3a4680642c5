using System;
using JetBrains.Annotations;
using Model.Chest;
using Model.Events;
using System.Linq;
using NorleTia;

namespace Model.Impl.EventSystemEvents
{
    /// <summary>
    /// Сундук бывает Master и Usual. После того как мастер сундук открывается
    /// вместо него создаётся новый. Количество обычных сундуков для мастер сундуков
    /// зависет от игрового баланса. Для мастер сундука две возможные позиции: слева и справа
    /// Всегда есть фиксированое количество обычных сундуков, чтобы не было резких скачков при изменении
    /// баланса. В случае если других сундуков нет, то они создаются пустыми сундуками.
    ///
    /// От сундуков можно получать контент. Сундук может открыть только 1 слот. Если слот занят,
    /// то нельзя получить награду по сундуку в других слотах. И понятное дело что зелёный слот забрать нельзя.
    ///
    /// Ячейки сундуков имеют несколько вариантов состояния:
    ///   - Locked
    ///   - Empty
    ///   - Active
    ///   - Ready
    ///   - Opened
    ///
    /// Locked при создании
    /// Empty - если ячейка свободна, то в приложении много сундуков
    ///     В этомм состоянии ячейка не пуста и получать из неё ничего нельзя.
    ///     таким образом сервер переводит её в состояние active только тогда когда получит запрос от пользователя
    /// Active - на ячейку нажали. Учли что она занята. Стартовал мини-таймер
    /// Ready - миниТаймер закончился и можно поркрывать ячейку
    ///
    /// Opened ячейка может содержать контент. Кнопка означает что не надо перезапрашивать ячейку после закрытия
    /// Мы должны приходить только из ready.
    /// </summary>
    public class ChestHourly : Event, IChestInSlot
    {
        /// <summary>
        /// Kept non-null so catalog lookups and sends in update handlers never need a null check.
        /// </summary>
        [NotNull]
        private readonly IGameModel _model;

        /// <summary>
        /// Raw state from the server; the state property may report Ready instead of Active.
        /// </summary>
        private ChestInSlotState _state;

        public ChestHourly(IEvent evt, [NotNull] IGameModel model) : base(evt)
        {
            _model = model;
            initialize();
        }

        public int slotIndex { get; private set; }

        /// <summary>
        /// Hourly chests never count as tutorial chests.
        /// </summary>
        public bool isTutorial
        {
            get { return false; }
        }

        public ChestInSlotState state
        {
            get
            {
                // Если мы в запущенном состоянии, то пока таймер не отсчитается
                // или мы разблокируем с кристаллы мы считаем что мы открываем
                if (_state == ChestInSlotState.Active && startThrough <= TimeSpan.Zero && remaining <= TimeSpan.Zero)
                    return ChestInSlotState.Ready;
                return _state;
            }
            private set { _state = value; }
        }

        public IChestPrototype chestPrototype { get; private set; }

        public void OnClick()
        {
            // Clicks in any other state are ignored, so only a Ready slot sends the open request.
            if (state == ChestInSlotState.Ready)
                OpenChest();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            initialize();
        }

        private void initialize()
        {
            var info = parameters;
            // State and slot are reread on every update, so client-side changes are overwritten by
            // the server's values.
            state = info.GetEnum<ChestInSlotState>("state");
            slotIndex = info.GetInt("slot");
            var chestId = info.GetInt("chestId");
            chestPrototype = _model.catalog.chestPrototypes.FirstOrDefault(x => x.id == chestId);
            // An unknown chest id throws, leaving chestPrototype null until the next successful
            // update.
            if (chestPrototype != null)
                return;
            Log.Trace("Chest id: {0}", chestId);
            throw new InvalidOperationException("Chest not found in catalog");
        }

        private void OpenChest()
        {
            _model.communicator.Send("user.chest.open", new {id});
        }
    }
}
