// Stand-in for the game server (see Server.cs): the tutorials the user started (user.tutorial.start {id}) and the one
// epic card a user may pick from configuration.startEpicUnits after the first tutorial (user.unit.epicChoice [id]).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer;

public partial class User
{
    public readonly List<long> startedTutorials = new();
    public bool epicChosen;
}

public partial class Server
{
    [Rpc(Methods.UserTutorialStart)]
    private object UserTutorialStart(Client client, User user, JsonNode p)
    {
        user.startedTutorials.Add((long)p["id"]);
        return null;
    }

    [Rpc(Methods.UserUnitEpicChoice)]
    private object UserUnitEpicChoice(Client client, User user, JsonNode p)
    {
        var id = (int)p[0];
        if (user.epicChosen || !data["configuration"]["startEpicUnits"].AsArray().Any(x => (int)x == id))
            throw new RpcException(-32602, "The unit cannot be chosen");
        user.epicChosen = true;
        user.units[id] = user.units.GetValueOrDefault(id) + 1;
        return Reply(user, Methods.ClientOk, new { });
    }
}
