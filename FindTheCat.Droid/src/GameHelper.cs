/*
 * Supplies per-level data for five difficulty levels indexed 0 to 4: display names, file-name
 * stems, image counts and lengths. Every switch maps an unknown index to level 0's value, so all
 * four switches must be changed together when a level is added.
 */
using FindTheCat.Core.Services;
using FindTheCat.Core;


namespace FindTheCat.Droid
{
    public class GameHelper : IGameHelper
    {
        /// <summary>
        /// Image counts per level. GetTotalImageCount sums them: 21 + 16 + 19 + 17 + 10 = 83.
        /// </summary>
        const int veryeasy = 21;
        const int easy = 16;
        const int medium = 19;
        const int hard = 17;
        const int insane = 10;

        #region IGAMEHELPER


        public int GetTotalImageCount
        {
            get { return veryeasy + easy + medium + hard + insane; }
        }

        /// <summary>
        /// Returns fixed English names, while LevelName supplies localized ones from resources.
        /// </summary>
        public string GetLevelName(int level)
        {
            switch (level)
            {
                case 0: return "Very Easy";
                case 1: return "Easy";
                case 2: return "Medium";
                case 3: return "Hard";
                case 4: return "Insane";
                default: return "Very Easy";
            }
        }

        public string GetLevelFilename(int level)
        {
            switch (level)
            {
                case 0: return "veryeasy";
                case 1: return "easy";
                case 2: return "medium";
                case 3: return "hard";
                case 4: return "insane";
                default: return "veryeasy";
            }
        }
        #endregion IGAMEHELPER

        public int GetLevelImageCount(int level)
        {
            switch (level)
            {
                case 0: return veryeasy;
                case 1: return easy;
                case 2: return medium;
                case 3: return hard;
                case 4: return insane;
                default: return veryeasy;
            }
        }

        /// <summary>
        /// Grows by 60 per level, that is 60 × (level + 1) for levels 0 to 4. Level 3 gives 240,
        /// and -1 or 5 fall back to 60.
        /// </summary>
        public int GetLevelLength(int level)
        {
            switch (level)
            {
                
                case 0: return 60;
                case 1: return 120;
                case 2: return 180;
                case 3: return 240;
                case 4: return 300;
                default: return 60;
            }
        }
    }
}
