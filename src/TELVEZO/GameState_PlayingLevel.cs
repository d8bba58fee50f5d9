/*
 * Starts a level by marking the game as playing, raising OnLevelWillStart, starting each player
 * stat for the level and generating the level. In single-player, StartLevel runs when generation
 * finishes, showing the avatar, game screen and stat views and raising OnLevelDidStart.
 */
namespace TELVEZO
{
    public class GameState_PlayingLevel : BaseGameState
    {
        public override void InitState()
        {
            base.InitState();
            _isPlayingGame = true;

            EventManager.ExecuteEvent(GameEventType.OnLevelWillStart.ToString());

            SingletonInstance<PlayerStatusManager>.Instance.allStats.ForEach(s => { s.StartLevel(); });

            SingletonInstance<LevelManager>.Instance.GenerateLevel(() =>
            {
                // In multiplayer StartLevel is not called here; a GAME_LOADED room event with an
                // empty payload is sent instead.
                if (SingletonInstance<GameManager>.Instance.isGameMultiplayer)
                {
                    SingletonInstance<NetworkManager>.Instance.connection.SendRoomEvent(MultiplayerGameEvent.GAME_LOADED, string.Empty);
                }
                else
                {
                    StartLevel();
                }
            });
        }

        public void StartLevel()
        {
            _isPlayingLevel = true;

            SingletonInstance<AvatarManager>.Instance.ShowAvatar();
            SingletonInstance<AvatarManager>.Instance.ClearLoadedStartingLocation();
            SingletonInstance<UIManager>.Instance.ShowGameScreen();
            SingletonInstance<PlayerStatusManager>.Instance.ShowStatViews();

            EventManager.ExecuteEvent(GameEventType.OnLevelDidStart.ToString());
        }

        public override void FinishState()
        {
            base.FinishState();
            // Cleared so that no level is marked as playing once this state is left.
            _isPlayingLevel = false;
        }
    }
}
