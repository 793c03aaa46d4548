// Stand-in for the Play Games Services plugin: no Google account here. Sign-in is taken as accepted;
// achievements and best scores are kept in memory and printed when shown.
using System;
using System.Collections.Generic;

public static class PlayGameServices
{
  // Only a test's own call signs the player out.
  public static bool signedIn;
  public static List<string> achievements = new List<string>();
  public static Dictionary<string, int> bestScores = new Dictionary<string, int>();

  public static bool isSignedIn() => signedIn;

  public static void authenticate()
  {
    signedIn = true;
    Console.WriteLine("Play Games: signed in");
  }

  public static void unlockAchievement(string id, bool showsCompletionNotification)
  {
    if (!achievements.Contains(id)) achievements.Add(id);
    Console.WriteLine("Play Games: unlocked " + id);
  }

  public static void showAchievements() => Console.WriteLine("Play Games: achievements: " + string.Join(", ", achievements));

  public static void submitScore(string id, int score)
  {
    bestScores[id] = Math.Max(score, bestScores.GetValueOrDefault(id));
    Console.WriteLine($"Play Games: score {score} submitted to {id}");
  }

  public static void showLeaderboards()
  {
    Console.WriteLine("Play Games: leaderboards:");
    foreach (var best in bestScores) Console.WriteLine($"  {best.Key}: {best.Value}");
  }
}
