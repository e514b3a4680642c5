/*
 * Exercises the match-3 battle pieces without the lobby: the battle component and its Match3Driver
 * built from a scene prefab, the Field rules, the M3AiService solver and the animation composites.
 * Battle tests use a fake IBattleContext and read the calls it recorded to see what the driver
 * sent. They read the board back from the positions and names of the driver's child gems.
 * Animations queued on an AnimationPlayer only take effect once Play lets the player finish, so
 * every board check after a server or opponent turn waits on it first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using jsonrpc.v2;
using Battle.Match3;
using M3;
using M3.AI.API;
using M3.AI.API.Service;
using M3.Animations;
using M3.Components;
using Model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Match3Tests
    {
        /// <summary>
        /// Turns flat x,y pairs into a path, so Path(0, 0, 1, 0) is (0,0) followed by (1,0); an odd
        /// trailing value is dropped by the integer division.
        /// </summary>
        private static PointsPath Path(params int[] xy)
        {
            return new PointsPath(Enumerable.Range(0, xy.Length / 2).Select(i => new Point(xy[2 * i], xy[2 * i + 1])));
        }

        /// <summary>
        /// Finds the child whose local position equals the cell, skipping the object named "trail",
        /// or returns null for an empty cell; it needs gem positions to equal cell coordinates
        /// exactly.
        /// </summary>
        private static GameObject GemAt(Match3Driver driver, int x, int y)
        {
            return driver.transform.Cast<Transform>().Select(t => t.gameObject)
                .FirstOrDefault(g => g.name != "trail" && g.transform.localPosition.x == x && g.transform.localPosition.y == y);
        }

        /// <summary>
        /// Renders a 4x3 board row by row from y=0, using the first letter of each gem's name and
        /// '.' for an empty cell; index i maps to (i % 4, i / 4), so i=5 is (1, 1).
        /// </summary>
        private static string Shown(Match3Driver driver)
        {
            return string.Concat(Enumerable.Range(0, 12).Select(i => GemAt(driver, i % 4, i / 4)).Select(g => g ? g.name[0] : '.'));
        }

        private static IGameModel User1()
        {
            // A fake model whose user id is 1, so turns sent with userId 2 come from the other
            // player.
            return Fake.Of<IGameModel>(new { userInfo = Fake.Of<IUserInfo>(new { userId = 1L }) });
        }

        private static (BattleMatch3Component, Match3Driver, AnimationPlayer) Scene(IBattleContext context)
        {
            // The holder stays inactive while the component is built and is activated afterwards,
            // so the built objects start up only once they are in place.
            var go = new GameObject("battle");
            go.SetActive(false);
            var battle = Host.Scenes.Build<BattleMatch3Component>(go.transform);
            go.SetActive(true);
            var driver = battle.Match3Driver;
            var player = new GameObject("player").AddComponent<AnimationPlayer>();
            // The battle request comes before the initial state, which installs the 4-wide field.
            battle.OnBattleRequest(User1(), context);
            battle.OnInitialState(Fake.Of<IBattleState>(new { match3State = new Match3State(Field.Parse(4, "RRBGGRBYYPRB")) }), player);
            return (battle, driver, player);
        }

        private static void Play(AnimationPlayer player)
        {
            // Waits until the player has no animation running, then runs one more frame so the
            // final changes are applied.
            Assert.True(Engine.RunUntil(() => !player.isRunning, 10));
            Engine.RunFrame();
        }

        [Fact]
        public void G9_Match3()
        {
            TestEngine.Fresh();
            var context = Fake.Of<IBattleContext>();
            var (battle, driver, player) = Scene(context);
            var purple = GemAt(driver, 1, 2);

            // Input waits for the battle flow; the finger path then goes out in live pieces and a final tail.
            driver.FingerDown(new Point(0, 0));
            driver.ResumeUserInteractions();
            foreach (var p in Path(0, 0, 1, 0, 1, 1, 2, 2))
            {
                // The first point starts the gesture and the others extend it.
                if (p.x == 0) driver.FingerDown(p); else driver.FingerMove(p);
            }
            driver.FingerUp();
            var calls = Fake.Calls(context).calls;
            Assert.Equal(new[] { "StartMatch3Timer", "Match3PartialMove", "Match3PartialMove", "Match3FinalMove" }, calls.Select(x => x.name));
            // The first three points and then the fourth go out as two partial moves; the final
            // move carries no points because nothing was left unsent.
            Assert.Equal(Path(0, 0, 1, 0, 1, 1), calls[1].args[0]);
            Assert.Equal(Path(2, 2), calls[2].args[0]);
            Assert.Empty((PointsPath)calls[3].args[0]);
            Engine.RunFrame();
            // Right after the final move, the client has already removed the path's gems and let
            // those above fall, leaving holes at the high-y end of the columns until the server
            // state arrives.
            Assert.Equal("GPBG" + "Y.BY" + "...B", Shown(driver));

            // The server's resulting state fills the holes; then the opponent's turn is replayed onto it.
            driver.AppendCompareWithLogicState(new Match3State(Field.Parse(4, "GPBGYRBYGBPB")), player);
            // User 2's partial and final turns are queued on the player and replayed on the
            // driver.
            battle.OnUserMatch3PartialTurn(Fake.Of<IUserMatch3PatrialTurn>(new { userId = 2L, path = Path(2, 0, 2, 1) }), player);
            var result = new Match3State(Field.Parse(4, "GPPG" + "YRRY" + "GBGY"));
            battle.OnUserMatch3FinalTurn(Fake.Of<IUserMatch3FinalTurn>(new { userId = 2L, path = Path(3, 2), resultingState = result }), player);
            Play(player);
            Assert.Equal(result.field.ToString(), Shown(driver));
            // The purple gem object that started at (1,2) is now at (1,0), so gems are moved
            // rather than recreated.
            Assert.Same(purple, GemAt(driver, 1, 0));
            // The opponent's turn sends nothing through the context; only the local final move is
            // recorded.
            Assert.Single(calls, x => x.name == "Match3FinalMove");

            // On the local user's match-3 action the help solves the field and shows the path after the idle time.
            using var server = new TestServer();
            // The help runs against the initialised game and its test server.
            Main.Game.InitializeIfNeeded(Model.Impl.GameSettings.GetGameSettings());
            var hilite = Host.Scenes.Build<Match3FieldPathHilite>();
            var help = Host.Scenes.Build<BattleMatch3Help>(null, driver, hilite);
            var arena = Fake.Of<IActiveBattleInfo>(new { arena = Fake.Of<IArena>(new { id = 1 }) });
            help.OnBattleRequest(User1(), Fake.Of<IBattleContext>(new { activeBattleInfo = arena }));
            // The local player's only board cell holds a unit that demands three blue gems, which
            // gives the help a goal to solve for.
            var demands = new[] { new UnitColorDemand { color = Colors.Blue, count = 3 } };
            var unit = Fake.Of<IUnit>(new { attack = 2, prototypeUnit = Fake.Of<IUnitInfo>(new { colorDemands = demands }) });
            help.OnInitialState(Fake.Of<IBattleState>(new
            {
                match3State = new Match3State(Field.Parse(4, "RRBGGRBYYPRB")), currentPlayer = 1L, gameType = (GameTypes)1,
                playersBoards = new[]
                {
                    Fake.Of<IPlayerBoard>(new { playerId = 1L, cells = new[] { Fake.Of<IBoardCell>(new { unit }) } }),
                    Fake.Of<IPlayerBoard>(new { playerId = 2L, cells = new IBoardCell[0] })
                }
            }), player);
            help.OnDoAction(Fake.Of<IDoAction>(new { action = BattleAction.Match3Move }), player);
            var start = Time.time;
            Assert.True(Engine.RunUntil(() => hilite.transform.childCount > 0, 10));
            // The hint appears after about five seconds of idle time, with a tenth of a second of
            // slack.
            Assert.InRange(Time.time - start, 5, 5.1);
            Assert.Equal(new[] { "hilite (2, 0)", "hilite (2, 1)", "hilite (3, 2)" },
                hilite.transform.Cast<Transform>().Select(x => x.name).OrderBy(x => x));
        }

        [Fact]
        public void Driver_PauseResetTimerBotAndResync()
        {
            TestEngine.Fresh();
            var context = Fake.Of<IBattleContext>();
            var (battle, driver, player) = Scene(context);
            driver.ResumeUserInteractions();

            // A path of another colour, a gap or a repeat does not grow; a short one is dropped at the lift.
            driver.FingerDown(new Point(0, 0));
            driver.FingerMove(new Point(0, 1));
            driver.FingerMove(new Point(2, 2));
            driver.FingerMove(new Point(1, 0));
            driver.FingerMove(new Point(0, 0));
            driver.FingerUp();
            // Each of those gestures was rejected or dropped, so nothing but the timer start
            // reached the context.
            Assert.DoesNotContain(Fake.Calls(context).calls, x => x.name != "StartMatch3Timer");

            // The timer ends a gesture in progress; after that, and after Reset, input raises nothing.
            driver.FingerDown(new Point(2, 0));
            driver.FingerMove(new Point(2, 1));
            driver.FingerMove(new Point(3, 2));
            // The elapsed timer flushes the three-point gesture as a partial move plus a final
            // move, and the finger-down that follows raises nothing.
            driver.M3TurnTimerElapsed();
            driver.FingerDown(new Point(0, 0));
            var calls = Fake.Calls(context).calls;
            Assert.Equal(new[] { "StartMatch3Timer", "StartMatch3Timer", "Match3PartialMove", "Match3FinalMove" }, calls.Select(x => x.name));
            Assert.Equal(Path(2, 0, 2, 1, 3, 2), calls[2].args[0]);
            Engine.RunFrame();
            // The removed cells are (2,0), (2,1) and (3,2); column 2's red drops from y=2 to y=0,
            // leaving two holes above it.
            Assert.Equal("RRRG" + "GR.Y" + "YP..", Shown(driver));

            // A server state that differs from the field is taken over; then a bot's whole move.
            driver.AppendCompareWithLogicState(new Match3State(Field.Parse(4, "RRBGGRBYYPRB")), player);
            Play(player);
            Assert.Equal("RRBGGRBYYPRB", Shown(driver));
            // A bot's final turn carries its whole path with no partial moves and is played out to
            // its resulting state.
            battle.OnUserMatch3FinalTurn(Fake.Of<IUserMatch3FinalTurn>(new
            {
                isBot = true, userId = 2L, path = Path(0, 0, 1, 0, 1, 1),
                resultingState = new Match3State(Field.Parse(4, "GPBGYYBYBBRB"))
            }), player);
            Play(player);
            Assert.Equal("GPBGYYBYBBRB", Shown(driver));

            // After Reset the driver is no longer initialised, and input adds no calls to the four
            // recorded earlier.
            battle.Reset();
            driver.ResumeUserInteractions();
            driver.FingerDown(new Point(0, 0));
            Assert.False(driver.isInitialized);
            Assert.Equal(4, calls.Count);
        }

        [Fact]
        public void Field_RulesAndCollapse()
        {
            // A 3x3 field. The checks below show that a move needs at least three cells of one
            // colour, each step to a neighbour including diagonals, no repeats, and only cells
            // inside the field.
            var field = Field.Parse(3, "RRB" + "GRB" + "RBB");
            Assert.True(field.IsMove(Path(0, 0, 1, 0, 1, 1, 0, 2)));
            Assert.False(field.IsMove(Path(0, 0, 1, 0)));
            Assert.False(field.IsMove(Path(0, 0, 1, 1, 1, 0, 0, 0)));
            Assert.False(field.IsMove(Path(0, 0, 1, 0, 0, 2)));
            Assert.False(field.IsMove(Path(2, 0, 2, 1, 1, 1)));
            Assert.False(field.IsMove(Path(2, 0, 2, 1, 2, 2, 2, 3)));

            // Once removed, (2,2) is empty, so a path that crosses it is not a move.
            field.Remove(Path(0, 0, 1, 1, 2, 2));
            Assert.False(field.IsMove(Path(2, 0, 2, 1, 2, 2)));
            // Gems fall toward y=0: G from (0,1) to (0,0), R from (0,2) to (0,1), and B from (1,2)
            // to (1,1), which makes the three falls.
            var falls = field.Collapse();
            Assert.Equal("GRB" + "RBB" + "...", field.ToString());
            Assert.Equal(3, falls.Count);
            // FillHoles takes each empty cell's gem from the same cell of the given field and
            // returns the filled cells, so row 2 becomes Y, P, G.
            Assert.Equal(Path(0, 2, 1, 2, 2, 2), field.FillHoles(Field.Parse(3, "RRRRRRYPG")));
            Assert.Equal("GRBRBBYPG", field.ToString());
            // Three blue gems remain: (2,0), (1,1) and (2,1).
            Assert.Equal(3, field.GetColorsCount(Colors.Blue));
        }

        /// <summary>
        /// A fake solver task over a fixed 3x3 field; each argument is one alternative set of
        /// goals.
        /// </summary>
        private static ITask Task(params Goal[][] goals)
        {
            return Fake.Of<ITask>(new
            {
                field = Field.Parse(3, "RRB" + "GRB" + "RBY"), settings = new AISettings(10, 10, 5, 5),
                goals = goals.Select(x => (IList<Goal>)x).ToList()
            });
        }

        [Fact]
        public void Solver_PicksStrongestGoalSetItCanMeet()
        {
            TestEngine.Fresh();
            var service = new M3AiService(Fake.Of<ICommunicator>());
            var consumer = Fake.Of<IResultConsumer>();
            var calls = Fake.Calls(consumer).calls;
            var blue3 = new Goal { color = Colors.Blue, count = 3 };
            var red2 = new Goal { color = Colors.Red, count = 2 };
            // The field has a single yellow and one move is one colour, so neither yellow 3 nor
            // blue 3 with red 2 can be met; blue 3 alone is the expected answer.
            service.PendTask(Task(new[] { new Goal { color = Colors.Yellow, count = 3 } }, new[] { blue3, red2 },
                new[] { blue3 }, new[] { red2 }), consumer);
            // The field has only four reds, so six cannot be met and the answer is NoResult.
            service.PendTask(Task(new[] { new Goal { color = Colors.Red, count = 6 } }), consumer);
            // Pending only queues the tasks; results come over the next frames, in the order the
            // tasks were pended.
            Assert.Empty(calls);
            Engine.RunFrames(3);
            Assert.Equal(new[] { "Result", "NoResult" }, calls.Select(x => x.name));
            Assert.Equal(new[] { blue3 }, calls[0].args[2]);
            // The returned path is a legal move on the same field.
            Assert.True(Field.Parse(3, "RRBGRBRBY").IsMove((PointsPath)calls[0].args[1]));

            // A task the server pushes is answered to the server.
            var communicator = Fake.Of<ICommunicator>();
            service = new M3AiService(communicator);
            // The pushed task carries an id, a board and goal sets; the answer goes back as a
            // "service.match3Solver.result" message with the same id.
            service.OnNotification("client.service.match3Solver.task", new ObjectOrArray(JsonSerializer.Deserialize<JsonElement>(
                "{\"id\":9,\"board\":{\"width\":3,\"height\":3,\"colors\":[\"Red\",\"Blue\"],\"cells\":\"RRBRRBBBB\"}," +
                "\"goals\":[[{\"color\":\"Red\",\"count\":5}],[{\"color\":\"Blue\",\"count\":5}]]}")), null);
            Engine.RunFrames(2);
            var sent = Fake.Calls(communicator).calls.Last().args;
            Assert.Equal("service.match3Solver.result", sent[0]);
            var json = JsonSerializer.Serialize(sent[1]);
            Assert.StartsWith("{\"id\":9,\"state\":\"solved\",\"path\":[{", json);
            // The board has four reds and five blues, so only Blue 5 can be met. Splitting on the
            // "x" keys gives six pieces, which means a path of five points.
            Assert.Equal(6, json.Split("\"x\"").Length);
            service.Dispose();
            // Disposing the service unsubscribes from the communicator as its last call.
            Assert.Equal("Unsubscribe", Fake.Calls(communicator).calls.Last().name);
        }

        [Fact]
        public void Animations_OneByOneVersusParallel()
        {
            TestEngine.Fresh();
            var player = new GameObject("player").AddComponent<AnimationPlayer>();
            var log = new List<string>();
            var oneByOne = new AnimationsPlayedOneByOne();
            var parallel = new AnimationsPlayedParallel();
            foreach (var composite in new ICompositeOfAnimations[] { oneByOne, parallel })
            {
                for (var i = 0; i < 2; i++)
                {
                    var step = new AnimationsPlayedOneByOne();
                    step.AppendWaitForSeconds(0.5f);
                    // Character 16 of the composite's type name is 'O' or 'P', which tells the two
                    // classes apart; the time is rounded to hundredths.
                    step.AppendAction(() => log.Add(composite.GetType().Name[16] + " " + System.Math.Round(Time.time, 2)));
                    composite.AddAnimation(step);
                }
            }
            player.AddAnimation(oneByOne);
            player.AddAnimation(parallel);
            Play(player);
            // The one-by-one composite runs its half-second steps in turn, ending at 0.5 and 1.
            // The player then starts the parallel composite, whose two steps both end half a
            // second later, at 1.5.
            Assert.Equal(new[] { "O 0.5", "O 1", "P 1.5", "P 1.5" }, log);
        }
    }
}
