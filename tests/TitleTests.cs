/*
 * A base class gives each test a fresh program and a captured console, and the title tests then
 * check the ads, the wall colours and the title's buttons. Tests run one at a time because the
 * scene, clock, console, sign-in and saved prefs are all shared statics.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program afresh in TitleScreen, at time 0, with no saved stats and signed out,
// and types its commands into the host.
public abstract class HostTest
{
  readonly StringWriter output = new StringWriter();

  protected HostTest()
  {
    PlayerPrefs.DeleteAll();
    PlayGameServices.signedIn = false;
    PlayGameServices.achievements.Clear();
    Time.time = 0;
    // The console is captured before the title loads, so the ad set-up printed during loading
    // shows in Printed.
    Console.SetOut(output);
    Host.Load("TitleScreen");
  }

  protected string Printed => output.ToString();

  // Runs the commands and returns what they printed.
  protected string Type(params string[] lines)
  {
    // Only this call's output is returned, and afterwards Printed holds just that output too.
    output.GetStringBuilder().Clear();
    foreach (var line in lines) Host.Run(line);
    return output.ToString();
  }

  protected static GameObject Get(string tag) => GameObject.FindGameObjectWithTag(tag);
}

public class TitleTests : HostTest
{
  [Fact]
  public void StartingTheTitleSetsUpAdsWithATopBanner()
  {
    Assert.Contains("AdMob: init", Printed);
    Assert.Contains("BANNER ADMOB_BANNER_UNIT_ID shown at TOP_CENTER", Printed);
  }

  [Fact]
  public void WallColoursFollowTheMusicLevel()
  {
    Type("spectrum 0.001", "frames 2");
    Assert.Contains("colour (0.225, 0.712, 2)", Type("show wall3"));
    Assert.Contains("colour (0.712, 0.219, 2)", Type("show wall4"));
    Type("spectrum 0.002", "frames 1");
    Assert.Contains("colour (0.45, 1.425, 2)", Type("show wall3"));
  }

  [Fact]
  public void StartButtonLoadsTheInstructionsAndEmptySpaceDoesNothing()
  {
    // A bare tap hits empty space and leaves the title loaded.
    Type("tap");
    Assert.Equal("TitleScreen", Application.loadedLevelName);
    Assert.Contains("Loaded HowToPlay", Type("tap StartButtonPlane"));
  }

  [Theory]
  [InlineData("AchievementButton", "Play Games: achievements")]
  [InlineData("LeaderBoardButton", "Play Games: leaderboards")]
  public void ServiceButtonsSignInFirstThenShowTheList(string button, string list)
  {
    // The first tap only signs in; the list appears on the second tap.
    var first = Type("tap " + button);
    Assert.Contains("signed in", first);
    Assert.DoesNotContain(list, first);
    Assert.Contains(list, Type("tap " + button));
  }

  [Fact]
  public void AnyTapInTheInstructionsStartsAGame()
  {
    Type("tap StartButtonPlane");
    Assert.Contains("Loaded GameScene", Type("tap"));
    Assert.Equal("GameScene", Application.loadedLevelName);
  }
}
