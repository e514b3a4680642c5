/*
 * Maps arena and faction ids to what the UI shows.
 */
using System;
using UI.Windows.Match3.Wnd;

namespace UI.Common
{
    public static class ViewConstants
    {
        public static string GetArenaName(int arenaId)
        {
            // The localized pattern receives the arena id as its first argument.
            return string.Format(Locale.GetText("ET_ARENA_ID"), arenaId);
        }

        public static EFaction GetFactionById(int factionId)
        {
            // An id with no matching EFaction member falls back to EFaction.Unknown.
            return Enum.IsDefined(typeof(EFaction), factionId) ? (EFaction)factionId : EFaction.Unknown;
        }
    }
}
