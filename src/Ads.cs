/*
 * Shows Google Mobile Ads interstitials and pays in-game money when the player comes back after
 * clicking through an ad. Start initializes the SDK and requests an interstitial. CheckAds opens
 * the ad prompt only when an ad is loaded. ShowAds hides the prompt and shows the ad. Either
 * method starts a new request when no ad is ready. The leaving-application handler sets
 * RewardClick, and OnApplicationFocus pays RewardVideoAmount on the next regain of focus.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class Ads : MonoBehaviour {
    public string AppID;
    public string InterstitialID;
    public bool debug;
    public bool InterstitialOnly = true;
    /// <summary>
    /// Added to Data.GameSave.Money once per click-through that returns focus to the app.
    /// </summary>
    public float RewardVideoAmount = 500;
    public GameObject AdsUI;
    public Core Core;
    public WarningMessagebox warningMessageBox;
    RewardBasedVideoAd RewardVideo;
    InterstitialAd interstitial;
    AdRequest adRequest;
    /// <summary>
    /// Set by HandleInterstitialLeftApplication and cleared after the reward is paid, so one click
    /// pays once.
    /// </summary>
    bool RewardClick;

    void OnApplicationFocus(bool HasFocus) {
        // Plain focus changes pay nothing, because RewardClick must also be set.
        if (HasFocus && RewardClick) {
            interstitial.Destroy();
            Data.GameSave.Money += RewardVideoAmount;
            warningMessageBox.WarningMessage("Here is $500 for clicking on Advertisement", 4f);
            RewardClick = false;
        }
    }
    // Use this for initialization
    void Start() {
        // In debug no SDK call or request is made, so interstitial stays null, and CheckAds and
        // ShowAds also return early.
        if (debug)
            return;
        MobileAds.Initialize(AppID);
        RequestInterstitial();
    }
    public void CancelAd() {
        AdsUI.SetActive(false);
    }

    private void RequestInterstitial() {
        // Destroys the previous ad before replacing it, so only the newest interstitial keeps its
        // handlers.
        if (interstitial != null)
            interstitial.Destroy();
        interstitial = new InterstitialAd(InterstitialID);
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.OnAdOpening += HandleInterstitialOpened;
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// The ad prompt only opens when an ad is ready; otherwise a new load starts. In debug, where
    /// no ad is requested, nothing happens.
    /// </summary>
    public void CheckAds() {
        if (debug)
            return;
        if (interstitial.IsLoaded())
            AdsUI.SetActive(true);
        else {
            warningMessageBox.WarningMessage("Ads not loaded yet..Please wait and try again");
            // Starts a fresh load, so a later tap may find an ad ready.
            RequestInterstitial();
        }
    }

    public void ShowAds() {
        if (debug)
            return;
        if (interstitial.IsLoaded()) {
            // The prompt is hidden before the ad covers the screen.
            AdsUI.SetActive(false);
            interstitial.Show();
        } else {
            RequestInterstitial();
        }

    }
    public void HandleInterstitialLoaded(object sender, EventArgs args) { print("HandleInterstitialLoaded event received"); }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args) { print("HandleInterstitialOpened event received"); }

    public void HandleInterstitialClosed(object sender, EventArgs args) {
        print("HandleInterstitialClosed event received");
        // Skipped when a click-through already set RewardClick, so a player who clicked is not
        // asked to click.
        if (!RewardClick)
            warningMessageBox.WarningMessage("Click on Ads for $500!", 4);
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args) {
        RewardClick = true;
        print("HandleInterstitialLeftApplication event received");
    }
}
