/*
 * Lists the settings in which an avatar can be displayed.
 */
namespace BeatSaber.AvatarCore
{
    public enum AvatarDisplayContext
    {
        Unknown,
        UI,
        MultiplayerLobby,
        MultiplayerGameplay,
        MultiplayerResults,
        MultiplayerBigAvatar
    }
}
