// Stand-in for the AdMob Android ad plugin: no ad network here. It keeps the one interstitial it has
// loaded and prints what a player would see.
using System;

public enum AdMobAndroidAd { BANNER }
public enum AdMobAdPlacement { TOP_CENTER }

public static class AdMobAndroid
{
  public static string initialisedWith;
  public static bool interstitialLoaded;

  public static void init(string id)
  {
    initialisedWith = id;
    Console.WriteLine("AdMob: init " + id);
  }

  public static void createBanner(string id, AdMobAndroidAd type, AdMobAdPlacement placement) =>
    Console.WriteLine($"AdMob: {type} {id} shown at {placement}");

  public static void requestInterstital(string id)
  {
    interstitialLoaded = initialisedWith != null;
    Console.WriteLine(interstitialLoaded ? "AdMob: interstitial " + id + " loaded" : "AdMob: interstitial refused, init not called");
  }

  public static void displayInterstital()
  {
    Console.WriteLine(interstitialLoaded ? "AdMob: interstitial shown" : "AdMob: no interstitial loaded");
    interstitialLoaded = false;
  }
}
