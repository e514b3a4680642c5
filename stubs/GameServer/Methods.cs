// Stand-in for the game server (see Server.cs): the JSON-RPC method names it knows. Methods named client.* go from the
// server to the client, all others from the client to the server. Each area adds its names to its own group.
namespace GameServer;

public static class Methods
{
    // Named by the first commit's code.
    public const string UserCreate = "user.create";
    public const string ClientUserCreate = "client.user.create";
    public const string SessionStart = "session.start";
    public const string SystemExceptionCreate = "system.exception.create";

    // Chosen for the runtime: a ping is answered by client.ping with the same params.
    public const string Ping = "ping";
    public const string ClientPing = "client.ping";

    // Chosen for start-up: each X.get is answered by client.X.get with the data; the others are pushes.
    public const string ConfigGet = "config.get";
    public const string ClientConfigGet = "client.config.get";
    public const string CatalogGet = "catalog.get";
    public const string ClientCatalogGet = "client.catalog.get";
    public const string UserEventsGet = "user.events.get";
    public const string ClientUserEventsGet = "client.user.events.get";
    public const string UserSettingsGet = "user.settings.get";
    public const string ClientUserSettingsGet = "client.user.settings.get";
    public const string UserSettingsSet = "user.settings.set";
    public const string UserProfileGet = "user.profile.get";
    public const string ClientUserProfileGet = "client.user.profile.get";
    public const string LocaleGet = "locale.get";
    public const string ClientLocaleGet = "client.locale.get";
    public const string ClientNews = "client.news";
    public const string ClientUserEvents = "client.user.events";
    public const string ClientUserProfile = "client.user.profile";

    // Lobby events and chests: each takes the event's {id} (user.rateUs also {accepted}) and is answered by pushes.
    public const string UserChestOpen = "user.chest.open";
    public const string UserChestContent = "user.chest.content";
    public const string BattleFinish = "battle.finish";
    public const string UserArenaSeen = "user.arena.seen";
    public const string UserRateUs = "user.rateUs";

    // Lobby collection, decks and bank: each X.get is answered by client.X.get (user.decks.get by client.user.decks, also
    // pushed on a deck change); craft and disenchant by client.ok. user.deck.select {deckId} and user.deck.save {id (0 for a
    // new deck), factionId, units} are answered by the pushed decks and profile.
    public const string UserCollectionGet = "user.collection.get";
    public const string ClientUserCollectionGet = "client.user.collection.get";
    public const string UserUnitSeen = "user.unit.seen";
    public const string UserUnitCraft = "user.unit.craft";
    public const string UserUnitsDisenchant = "user.units.disenchant";
    public const string ClientOk = "client.ok";
    public const string UserDecksGet = "user.decks.get";
    public const string ClientUserDecks = "client.user.decks";
    public const string UserDeckCreateDefault = "user.deck.createDefault";
    public const string UserDeckSelect = "user.deck.select";
    public const string UserDeckSave = "user.deck.save";
    public const string UserPuzzlesGet = "user.puzzles.get";
    public const string ClientUserPuzzlesGet = "client.user.puzzles.get";
    // A solved puzzle's {id}, answered by client.user.puzzle.solve with the solved ids, as user.puzzles.get is.
    public const string UserPuzzleSolve = "user.puzzle.solve";
    public const string ClientUserPuzzleSolve = "client.user.puzzle.solve";
    public const string UserBankGet = "user.bank.get";
    public const string ClientUserBankGet = "client.user.bank.get";
    public const string UserBankBuy = "user.bank.buy";
    public const string UserBankBuyProduct = "user.bank.buyProduct";

    // Tutorials: a started tutorial's {id} (a notification); the chosen epic card [id], answered by client.ok.
    public const string UserTutorialStart = "user.tutorial.start";
    public const string UserUnitEpicChoice = "user.unit.epicChoice";

    // Battles (see Battle.cs): notifications, with paths [{x, y}], beginTurn's {previous, current, timeFromLastTimerAction,
    // timeInQueue} and userActivity's {action}; pushes from battleActiveInfo {arenaId} on. The client also reads
    // client.battle.turnPart {idUser, path}, a human opponent's live path, which no bot sends.
    public const string BattleRequest = "battle.request";
    public const string BattleRequestCancel = "battle.request.cancel";
    public const string BattleActionBeginTurn = "battle.action.beginTurn";
    public const string BattleActionMatch3Partial = "battle.action.match3Partial";
    public const string BattleActionMatch3Final = "battle.action.match3Final";
    public const string BattleActionUserActivity = "battle.action.userActivity";

    // The units stage (see Battle.cs): placeCard {card, x} puts the card of that row slot on the user's cell x, or casts
    // a spell on the opponent's unit there; heroAbility {x} kills the opponent's unit there. A new state follows each.
    public const string BattleActionPlaceCard = "battle.action.placeCard";
    public const string BattleActionHeroAbility = "battle.action.heroAbility";
    public const string ClientBattleRequestCancelled = "client.battle.requestCancelled";
    public const string ClientBattleBattleActiveInfo = "client.battle.battleActiveInfo";
    public const string ClientBattleBattleState = "client.battle.battleState";
    public const string ClientBattleDoAction = "client.battle.doAction";
    public const string ClientBattleTimers = "client.battle.timers";
    public const string ClientBattleTurnFinish = "client.battle.turnFinish";
    public const string ClientBattleFinish = "client.battle.finish";
}
