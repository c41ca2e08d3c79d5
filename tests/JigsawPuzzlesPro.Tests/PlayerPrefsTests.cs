/*
 * Checks that values set through PlayerPrefs come back after a new PlayerPrefs reads the file
 * again, and that music is 1 on a fresh data folder.
 */
using Xunit;

namespace JigsawPuzzlesPro.Tests
{
    public class PlayerPrefsTests : AppTest
    {
        [Fact]
        public void ValuesSetComeBackWhenTheFileIsReadAgain()
        {
            Launch();
            PlayerPrefs.SetInt("playcount", 3);
            PlayerPrefs.SetInt("background", 2);
            WaitFor(() =>
            {
                new PlayerPrefs();
                return PlayerPrefs.GetInt("playcount", 0) == 3 && PlayerPrefs.GetInt("background", 0) == 2;
            });
            Assert.Equal(1, PlayerPrefs.GetInt("music", 0));
        }
    }
}
