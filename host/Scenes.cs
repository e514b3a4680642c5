using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Battle;
using Battle.Match3;
using Components;
using Components.StartBattle;
using Components.StartBattleScene;
using Model.Bank;
using Tutorial;
using Tutorial.Base;
using UI;
using UI.Battle;
using UI.Bank;
using UI.Chest;
using UI.Collection;
using UI.Lobby;
using UI.Windows.Match3.Wnd.DeckSelection;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;
using static UI.Windows.WindowParts;

namespace Host
{
    /// <summary>
    /// What the editor's scenes hold, made when the engine loads them: the game's scene components with their parts,
    /// and a TutorialObject on each object that a lesson of the scene names.
    /// </summary>
    public static class Scenes
    {
        public const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// A scene object with the component, as the editor's scene has it: each unset serialized field of an engine type
        /// gets an object of its own below it, except that the game's components are one of each type, shared, and the
        /// parts given stand for their types.
        /// </summary>
        public static T Build<T>(Transform parent = null, params Component[] parts) where T : Component =>
            (T)Build(typeof(T), parent, parts.ToDictionary(x => x.GetType(), x => (object)x));

        private static object Build(Type type, Transform parent, Dictionary<Type, object> parts)
        {
            if (parts.TryGetValue(type, out var part))
                return part;
            var go = new GameObject(type.Name);
            go.transform.parent = parent;
            if (type == typeof(GameObject) || type == typeof(Transform))
                return type == typeof(GameObject) ? go : go.transform;
            var c = go.AddComponent(type);
            if (type.Assembly != typeof(Main.Game).Assembly)
                return c;
            parts[type] = c;
            foreach (var f in type.GetFields(Fields))
                if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    f.SetValue(c, Build(f.FieldType, go.transform, parts));
            return c;
        }

        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Fields).GetValue(o);

        private static void Set(object o, string name, object value) => o.GetType().GetField(name, Fields).SetValue(o, value);

        /// <summary>
        /// Makes the object a button that calls the target's method when tapped.
        /// </summary>
        private static void OnTap(GameObject button, MonoBehaviour target, string method) =>
            button.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));

        /// <summary>
        /// A button that calls the target's method when tapped, standing for the name when one is given.
        /// </summary>
        private static GameObject Button(Transform parent, MonoBehaviour target, string method, string objectName)
        {
            var button = Child(parent, method);
            OnTap(button, target, method);
            if (objectName != null)
                TutorialObject.Mark(button, objectName);
            return button;
        }

        /// <summary>
        /// Three cells under the parent, each a button that hands its tap to its card; named name1..3, each with the arrow
        /// anchor battle.arrow.selectCard1..3, when a name is given.
        /// </summary>
        private static UnitCardVisual[] Cells(Transform parent, string name = null) => Enumerable.Range(1, 3).Select(i =>
        {
            var card = Build<UnitCardVisual>(parent);
            card.transform.parent = Button(parent, card, "OnClick", name == null ? null : name + i).transform;
            if (name != null)
                TutorialObject.AddChildren(card.transform.parent, "battle.arrow.selectCard" + i);
            return card;
        }).ToArray();

        /// <summary>
        /// The scene's root, switched on once all is made so that each Awake finds its references; with the crossfade's
        /// begin and end, and the tutorial's context on the scene's model.
        /// </summary>
        private static Transform Root(GameModelProvider model)
        {
            var root = new GameObject("scene");
            root.SetActive(false);
            model.transform.parent = root.transform;
            root.AddComponent<BeginCrossfadeOnLoadScene>();
            root.AddComponent<EndCrossfade>();
            var view = Build<TutorialExecutionContext>(root.transform, model).View;
            Field<GameObject>(view, "_clickBlocker").SetActive(false);
            var templates = new GameObject("templates").transform;
            templates.parent = view.transform;
            Set(view, "_hintTemplates", new[] { "SmallHint", "ArenaHint", "ArenaHintWithTimer" }.Select(x =>
            {
                var template = Build<TutorialHintView>(templates);
                template.name = x;
                return template;
            }).ToArray());
            return root.transform;
        }

        public static void MainMenu()
        {
            var model = new GameObject("model").AddComponent<GameModelProvider>();
            var root = Root(model);
            var catalog = Main.Game.GetModel().catalog;

            var lobby = Build<LobbyScreen>(root, model);
            lobby.collectionsController.scrollItem.scrollView.gameObject.AddComponent<UIPanel>();
            // Each arena's icon, back and shadow: blank widgets (missing art), kept under a hidden object as prefabs are.
            var arenaArt = Child(root, "arenaArt");
            arenaArt.SetActive(false);
            UIWidget Art(string name) => Child(arenaArt.transform, name).AddComponent<UIWidget>();
            Set(Field<ArenaViewInitializer>(lobby, "arenaViewInitializer"), "views", catalog.arenas.Select(x => new ArenaViewInitializer.ArenaView
                { iconPrefab = Art("icon" + x.id), backPrefab = Art("back" + x.id), shadowPrefab = Art("shadow" + x.id) }).ToList());
            var gui = lobby.collectionWindow.gui;
            // The filters' check boxes, each applying its row's filter when tapped; the faction, filter and search buttons.
            List<UIToggle> Toggles(string method) => Enumerable.Range(0, 4).Select(_ =>
            {
                var toggle = Build<UIToggle>(gui.transform);
                toggle.onChange.Add(new EventDelegate(gui, method));
                return toggle;
            }).ToList();
            gui.rarityCheckBoxes = Toggles("ToggleRarityCheckBox");
            gui.manaCheckBoxes = Toggles("ToggleManaCheckBox");
            foreach (var method in new[] { "FractionLeft", "FractionRight", "ShowFilters", "ShowSearch" })
                Button(gui.transform, gui, method, null);
            var factions = Field<CollectionSelectButtons>(lobby, "collectionSelectButtons");
            foreach (var method in new[] { "ShowPanel", "ShowKnights", "ShowMages" })
                Button(factions.transform, factions, method, null);
            var deckButton = TutorialObject.Mark(Field<DeckSelectionButton>(lobby, "deckButton").gameObject, "tutor.deckSelect.button").transform;
            TutorialObject.AddChildren(deckButton, "tutor.deckSelect.arrow", "tutor.deckSelect.hint");
            OnTap(Field<GameObject>(lobby, "createDeckButton"), lobby, "CreateNewDeck");
            var editOrCreate = lobby.collectionWindow.deckButton;
            OnTap(editOrCreate.editDeckButton, editOrCreate, "ShowSelectDeckToEdit");
            OnTap(editOrCreate.createDeckButton, editOrCreate, "CreateNewDeck");
            var tab = Button(lobby.transform, lobby, "ScrollToCollections", "lobby.tab.collections.btn").transform;
            TutorialObject.AddChildren(tab, "lobby.tab.collections.arrow", "tutor.disenchant.hint");
            var sell = Button(lobby.collectionWindow.transform, lobby.collectionWindow, "SellUnusedCards", "collection.desinchantAll").transform;
            TutorialObject.AddChildren(sell, "collection.desinchantAll.arrow", "collection.desinchantAll.hint");
            TutorialObject.AddChildren(lobby.collectionWindow.transform, "collection.canCraft.hintAvoidScroll");

            // The server's four chest slots and the daily bonus's timed slots 5 and 6, each a button with an object per chest visual.
            var finish = Build<FinishBattleLobbyController>(root, model);
            var chests = Build<LobbyChestController>(root, model, finish);
            T Slot<T>() where T : LobbyChestSlotBase
            {
                var slot = Build<T>(chests.transform, model);
                OnTap(slot.gameObject, slot, "OnButtonClick");
                slot.chestVisual.config = Enum.GetValues<ChestVisualTypes>().Select(x =>
                    new LobbyChestVisualSetUp.ChestVisualConfig { type = x, chest = Child(slot.chestVisual.transform, x.ToString()) }).ToList();
                return slot;
            }
            var timed = Slot<LobbyChestTimedSlot>();
            timed.Slots = new[] { 5, 6 };
            Set(timed, "_secondChest", Build<DailyBonusChestView>(timed.transform));
            Set(chests, "chests", Enumerable.Range(1, 4).Select(i =>
            {
                var slot = Slot<LobbyChestSlot>();
                slot.SlotIndex = i;
                slot.hintPrefab.defaultTimeToHide = 2;
                slot.hintPrefab.parents = new LobbyChestHint.HintParentWithDirection[0];
                var hint = slot.hintPrefab.hintContent;
                new[] { hint.openPayButton, hint.openFreeButton, hint.buyButton }.ToList().ForEach(x => OnTap(x, slot.hintPrefab, "Tap"));
                return (LobbyChestSlotBase)slot;
            }).Append(timed).ToList());
            TutorialObject.Mark(Field<List<LobbyChestSlotBase>>(chests, "chests")[0].gameObject, "chests.slot0");
            TutorialObject.AddChildren(chests.transform, "chests.slot0.hint", "chests.slot0.arrow");

            var bank = Build<LobbyBankItem>(root);
            bank.cardInstances = new[] { CurrencyType.Chest, CurrencyType.HardCurrency }
                .Select(x => new LobbyBankItem.BankCardPrefabConfig { cardPrefab = Build<UIBankCard>(bank.groupOfCardsInstance.transform), type = x }).ToList();
            bank.cardInstances.ForEach(x => x.cardPrefab.gameObject.SetActive(false));

            // The battle button hides while a request is in progress.
            var start = Build<StartBattleProcess>(root, model);
            var battle = Button(start.transform, start, "StartBattleRequest", "tutor.battle.button");
            TutorialObject.AddChildren(battle.transform, "tutor.battle.arrow", "tutor.battle.hint");
            var hidden = start.gameObject.AddComponent<ShowWhenActiveRequestInProgress>();
            hidden.controlledGameObject = battle;
            hidden.modelProvider = model;
            var training = Button(lobby.transform, lobby, "ShowTutorialsList", "tutor.training.button");
            TutorialObject.AddChildren(training.transform, "tutor.training.arrow", "tutor.training.hint");
            foreach (var method in new[] { "ShowInGameMenu", "ShowArenasInfo", "ScrollToBank", "ScrollToMainLobby", "GoToDecksScene", "GoToDeckEdit" })
                Button(lobby.transform, lobby, method, null);
            Build<SwitchGameViewsHelper>(root, model);
            root.gameObject.SetActive(true);
        }

        public static void Battle()
        {
            var root = Root(new GameObject("model").AddComponent<GameModelProvider>());
            var timers = Build<TimerController>(root);
            // The lessons wait for the battle's animations.
            root.Cast<Transform>().Select(x => x.GetComponent<TutorialExecutionContext>()).First(x => x != null).Player =
                timers._battleComponent.gameObject.AddComponent<M3.Components.AnimationPlayer>();
            var driver = timers._match3Component.Match3Driver;
            Build<BattleMatch3Help>(root, driver);
            var boards = timers._battleComponent._boards;
            var user = TutorialObject.Mark(Child(boards.transform, "user"), "battle.playerField").transform;
            boards._userCards = Cells(user);
            boards._opponentCards = Cells(TutorialObject.Mark(Child(boards.transform, "opponent"), "battle.opponentField").transform);
            boards._rowCards = Cells(boards.transform, "battle.characterSelect.");
            TutorialObject.AddChildren(user, "battle.arrow.firstCardTargetPlace", "battle.arrow.cardCost");
            TutorialObject.AddChildren(boards._rowCards[1].transform, "battle.hint.selectCard2.attack", "battle.arrow.selectCard2.attack",
                "battle.hint.selectCard2.health", "battle.arrow.selectCard2.health");
            TutorialObject.Mark(boards._mana.gameObject, "battle.player.mana");
            TutorialObject.Mark(boards._opponentHealth.gameObject, "battle.bigOpponent.hp");
            TutorialObject.AddChildren(Button(root, timers._battleComponent, "OnUserTurnTimeElapsed", "battle.nextStepBtn").transform,
                "battle.arrow.nextStage", "battle.hint.nextStep");
            TutorialObject.AddChildren(Button(root, boards, "UseHeroAbility", "battle.heroAbility").transform, "battle.heroAbilityButton.arrow");
            // The battle line's arrows show only while a lesson explains it.
            var line = TutorialObject.Mark(Child(root, "battleLine"), "battle.explainBattleLine.arrows");
            line.proxiedObject = Child(line.transform, "arrows");
            line.proxiedObject.SetActive(false);
            TutorialObject.AddChildren(line.transform, "battle.explainBattleLine.hint");
            TutorialObject.Mark(driver.gameObject, "battle.m3Field");
            TutorialObject.AddChildren(root, "battle.settings", "battle.hint.center", "battle.hint.top", "battle.hint.manaDecrease",
                "battle.hint.middleScreen", "battle.hint.spellTarget", "battle.hint.bottom");
            TutorialObject.AddChildren(TutorialObject.Mark(Child(root, "match3Result"), "battle.match3Result").transform, "battle.match3Result.arrow");
            root.gameObject.SetActive(true);
        }
    }
}
