/*
 * Maps level indices 0, 1 and 2 to the matching GameState.
 */
namespace Holoville.GameLib.Enums
{
    public static class LevelId
    {
        public const int Intro = 0;
        public const int Home = Intro + 1;
        public const int Gameplay = Home + 1;

        public static GameState LevelIdToGameState(int levelId = -1)
        {
            // Passing -1, the default, reads the current level from the game core instead.
            if (levelId == -1) levelId = GameCore.Game.currentLevel;

            switch (levelId)
            {
                case Home: return GameState.Home;
                case Gameplay: return GameState.GameplayLevel;
                // Any unmatched index, including negative ones other than -1, maps to Intro.
                default: return GameState.Intro;
            }
        }
    }
}
