using System;
using UI.Windows.Match3.Wnd;

namespace UI.Common
{
    public static class ViewConstants
    {
        public static string GetArenaName(int arenaId)
        {
            throw new NotImplementedException("lobby");
        }

        public static EFaction GetFactionById(int factionId)
        {
            return Enum.IsDefined(typeof(EFaction), factionId) ? (EFaction)factionId : EFaction.Unknown;
        }
    }
}
