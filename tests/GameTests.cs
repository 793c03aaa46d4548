/*
 * Plays the game scene through typed host commands and checks what it prints, where objects end
 * up, the scripts' fields and the saved prefs. Every test reaches play through StartGame, going
 * title, instructions, game; after that each step is a command, so timings are counted in frames
 * of 1/30 s, with each tap, key or hit using one frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : HostTest
{
  PlayerScript Player => Get("Player").GetComponent<PlayerScript>();
  MainGameLoopScript Loop => Get("GameLoop").GetComponent<MainGameLoopScript>();

  // From the title into the game, and by default through its start animation, after which play
  // begins.
  string StartGame(int frames = 30)
  {
    // Loading the title here lets a test start a second game; the start button leads to the
    // instructions, where any tap starts the game.
    Host.Load("TitleScreen");
    return Type("tap StartButtonPlane", "tap", "frames " + frames);
  }

  [Fact]
  public void GameStartPlaysMusicCountsThePlayAndPlacesTheFirstMazeArea()
  {
    // Saved before the game starts, so its start reads them: 4 plays become 5.
    PlayerPrefs.SetInt("hiScore", 30);
    PlayerPrefs.SetInt("totalPlays", 4);
    var printed = StartGame(1);
    Assert.Contains("GameLoop plays music1", printed);
    Assert.Contains("HiScore : 30", printed);
    Assert.Contains("interstitial ADMOB_INTERSTITIAL_UNIT_ID loaded", printed);
    Assert.Equal(5, MainGameLoopScript.totalPlays);
    var maze = Get("MazeAreaPrefab1").transform.position;
    Assert.InRange(maze.x, -10, 22);
    Assert.InRange(maze.y, -11, 15);
    Assert.Equal(maze + new Vector3(3, 3, 0), Get("End").transform.position);
    Assert.True(Get("PlayerEmpty").animation.IsPlaying("GameStart"));
    Assert.Equal("gamestartanimation", Player.mode);
    // One frame from StartGame plus 29 makes 30, the one second the start animation counts as
    // playing.
    Type("frames 29");
    Assert.Equal("inplay", Player.mode);
  }

  [Fact]
  public void VisualizerColoursWallsAndLightCubeFromTheMusicAndTurnsTheCube()
  {
    StartGame();
    Type("spectrum 0.001", "frames 2");
    Assert.Contains("colour (1.069, 1.425, 1.069)", Type("show wall1"));
    Assert.Contains("colour (2.137, 1.425, 1.069)", Type("show wall2"));
    Assert.Contains("rotation (0, 0, 8), renderer on colour (1.425, 1.71, 1.069)", Type("show LightCube"));
    // Below 600 on band 6, wall1 and wall4 take the other colour.
    Type("spectrum 0.0005", "frames 1");
    Assert.Contains("colour (1.425, 0.475, 0.534)", Type("show wall4"));
  }

  [Fact]
  public void SteeringTurnsThePlayerWhichMovesDiagonallyWithTheCameraFollowing()
  {
    StartGame();
    Type("tap RightButtonPlane");
    Assert.Equal(2, Player.direction);
    var start = Get("Player").transform.position;
    // 30 frames move the player (12, -12, 0), 0.4 a frame on each axis, so direction 2 heads
    // toward +x and -y.
    Type("frames 30");
    var end = Get("Player").transform.position;
    Assert.Equal("(12, -12, 0)", (end - start).ToString());
    Type("frames 1");
    // After one more frame the camera stands at the earlier end position, 14 back in z, a frame
    // behind the player.
    Assert.Equal(end + new Vector3(0, 0, -14), Get("MainCamera").transform.position);
    // Past x 39 the camera stops following sideways.
    Get("Player").transform.position = new Vector3(45, 0, 0);
    Type("frames 1");
    Assert.Equal(end.x, Get("MainCamera").transform.position.x);
  }

  [Fact]
  public void TurnsWrapBothWays()
  {
    StartGame();
    Type("tap LeftButtonPlane");
    Assert.Equal(4, Player.direction);
    Type("tap RightButtonPlane");
    Assert.Equal(1, Player.direction);
    // Each key is a frame; from 1, three Z turns reach 2 through 4 and 3, and from 2, three X
    // turns reach 1 through 3 and 4, so Z turns like the left plane and X like the right.
    Type("key Z", "key Z", "key Z");
    Assert.Equal(2, Player.direction);
    Type("key X", "key X", "key X");
    Assert.Equal(1, Player.direction);
  }

  [Fact]
  public void NewLevelsAreAlwaysPlacedWithinTheArea()
  {
    StartGame();
    // Flying far up-right before reaching the End still leaves a place for the next maze area.
    Type("frames 50", "hit End", "frames 30");
    Assert.Equal("inplay", Player.mode);
    for (int n = 0; n < 200; n++)
    {
      // Called directly 200 times, so each random placement is checked against the bounds.
      Player.newLvl();
      Assert.InRange(Player.tempX, -10, 22);
      Assert.InRange(Player.tempY, -11, 15);
    }
  }

  [Fact]
  public void ReachingTheEndScoresAndClearsTheLevel()
  {
    StartGame();
    // One hit of the End scores 10, turns the collider off and sends the cleared area back to z
    // 150.
    var printed = Type("hit End");
    Assert.Contains("Player plays rocketFlyBy", printed);
    Assert.Contains("text \"10\"", Type("show ScoreTxt"));
    Assert.False(Get("Player").collider.enabled);
    Assert.Equal(150, Get("MazeAreaPrefab1").transform.position.z);
    Assert.True(Get("PlayerEmpty").animation.IsPlaying("LvlClear6"));
    Assert.Null(Get("End"));
    // After the 30-frame clear the collider is back, two areas carry the tag, and the new End sits
    // at z 0.
    Type("frames 30");
    Assert.True(Get("Player").collider.enabled);
    Assert.Equal(2, GameObject.FindGameObjectsWithTag("MazeAreaPrefab1").Length);
    Assert.Equal(0, Get("End").transform.position.z);
    Assert.Equal("inplay", Player.mode);
    Type("hit End");
    Assert.Equal(20, MainGameLoopScript.score);
  }

  [Fact]
  public void AWallHitWhileTheColliderIsOffIsNoContact()
  {
    StartGame();
    Type("hit End");
    // During the clear the collider is off, so the wall is never touched and the mode stays
    // lvlclr.
    Assert.Contains("no contact", Type("hit wall1"));
    Assert.Equal("lvlclr", Player.mode);
  }

  [Fact]
  public void CrashStopsTheMusicShowsTheSparkAndShakesTheCamera()
  {
    StartGame();
    var camera = Get("MainCamera").transform.position;
    var printed = Type("hit wall1");
    Assert.Contains("Player plays smashSound", printed);
    Assert.Contains("renderer off", Type("show Player"));
    Assert.Contains("emissionRate 2000", Type("show Player"));
    // Within the hit's own frame plus 3 the music stops; 24 frames in, the spark still emits, and
    // frame 25 turns it off.
    Assert.Contains("GameLoop stops music1", Type("frames 3"));
    Assert.Equal("dead", Loop.gameMode);
    Assert.NotEqual(camera, Get("MainCamera").transform.position);
    Assert.Contains("emissionRate 2000", Type("frames 20", "show Player"));
    Assert.Contains("emissionRate 0", Type("frames 1", "show Player"));
    // The 13th shake, 2 frames apart, is followed by the return.
    Assert.NotEqual(camera, Get("MainCamera").transform.position);
    // Two frames later, at frame 27, the camera is back where it started.
    Type("frames 2");
    Assert.Equal(camera, Get("MainCamera").transform.position);
  }

  [Fact]
  public void DeathSequenceSavesUnlocksShowsAnAdSubmitsAndOffersRetry()
  {
    PlayGameServices.signedIn = true;
    StartGame();
    // Score 10, then crash; counting the hit's frame, at frame 25 the hiScore isn't saved yet and
    // frame 26 shows it; the later steps land at frames 31, 41, 51, 61 and 126.
    Type("hit End", "frames 30", "hit wall1", "frames 24");
    Assert.Equal(0, PlayerPrefs.GetInt("hiScore"));
    Type("frames 1");
    Assert.Contains("text \"10 TOP:10\"", Type("show ScoreTxt"));
    Assert.Equal("(-2, 8.32, -13.5)", Get("ScoreTxt").transform.position.ToString());
    Assert.Contains("unlocked ACHIEVEMENT_ID_PLAYS_1", Type("frames 5"));
    Assert.Contains("interstitial shown", Type("frames 10"));
    Assert.Contains("animation RetryExitSlideIn playing", Type("frames 10", "show HUD"));
    Assert.Contains("score 10 submitted to LEADERBOARD_ID", Type("frames 10"));
    Type("frames 65");
    Assert.Equal(0, Get("MainCamera").transform.position.x);
    Assert.Contains("Loaded GameScene", Type("tap LeftButtonPlane"));
    Assert.Equal(10, MainGameLoopScript.hiScore);
    Assert.Equal(2, MainGameLoopScript.totalPlays);
  }

  [Fact]
  public void DeathButtonsAreIgnoredUntilFrame66ThenExitGoesToTheTitle()
  {
    StartGame();
    // Counting the hit's frame, the left tap falls on frame 66 and loads nothing; the right tap,
    // on frame 67, returns to the title.
    Type("hit wall1", "frames 64");
    Assert.DoesNotContain("Loaded", Type("tap LeftButtonPlane"));
    Assert.Contains("Loaded TitleScreen", Type("tap RightButtonPlane"));
  }

  [Fact]
  public void AchievementsUnlockByThresholdOnlyWhenSignedIn()
  {
    // The signed-out run unlocks nothing; once signed in, the plays and score achievements
    // asserted below unlock in that order.
    PlayerPrefs.SetInt("totalPlays", 8);
    PlayerPrefs.SetInt("hiScore", 100);
    StartGame();
    Type("hit wall1", "frames 30");
    Assert.Empty(PlayGameServices.achievements);
    PlayGameServices.signedIn = true;
    StartGame();
    Type("hit wall1", "frames 30");
    Assert.Equal(new[] { "ACHIEVEMENT_ID_PLAYS_1", "ACHIEVEMENT_ID_PLAYS_9", "ACHIEVEMENT_ID_SCORE_50", "ACHIEVEMENT_ID_SCORE_100" },
      PlayGameServices.achievements);
  }

  [Theory]
  [InlineData(0, true)]
  [InlineData(1, false)]
  public void InterstitialShowsOnOddPlayCountsOnly(int playsBefore, bool shown)
  {
    // The start adds one play, so 0 becomes 1, odd, and shows the ad, while 1 becomes 2 and
    // doesn't; 40 frames lead up to the checked 41st.
    PlayerPrefs.SetInt("totalPlays", playsBefore);
    StartGame();
    Type("hit wall1", "frames 39");
    Assert.Equal(shown, Type("frames 1").Contains("interstitial shown"));
  }

  [Fact]
  public void MatchingTheHiScoreIsNotANewHiScore()
  {
    // A score of 10 only equals the saved 10; the 35 frames after frame 26 pass frame 61, where
    // the death sequence test sees a new best submitted.
    PlayerPrefs.SetInt("hiScore", 10);
    StartGame();
    Type("hit End", "frames 30", "hit wall1", "frames 25");
    Assert.False(MainGameLoopScript.newHiScore);
    Assert.DoesNotContain("submitted", Type("frames 35"));
  }

  [Fact]
  public void BackgroundCubesFillTheGridAtDepth500()
  {
    StartGame();
    var cubes = Enumerable.Range(1, 4).SelectMany(n => GameObject.FindGameObjectsWithTag("BKGCube" + n)).ToList();
    // Templates are out of the scene, so only copies are counted; scene order makes the first
    // tag's copies match the loop's array.
    Assert.Equal(234, cubes.Count);
    Assert.All(cubes, c => Assert.Equal(500, c.transform.position.z));
    Assert.Equal(-16, cubes.Min(c => c.transform.position.x));
    Assert.Equal(20, cubes.Max(c => c.transform.position.x));
    Assert.Equal(35, cubes.Max(c => c.transform.position.y));
    Assert.Equal(GameObject.FindGameObjectsWithTag("BKGCube1"), Loop.bkgCube1Array);
  }
}
