/*
 * Tests the ad rules and the analytics log. Each initial-ad condition, frequency cap and reward
 * cap is built from a JSON rule, and its answers to repeated IsAvailable calls are checked against
 * the played time kept in PlayerPrefs. The constructor resets the engine host and clears
 * PlayerPrefs, so whatever one test leaves there does not reach the next. The last two tests check
 * that Ads.ShowVideo refuses an unknown placement and shows a known one, and that an analytics
 * event writes its log line.
 */
using System.Reflection;
using UnityEngine;
using Widow.Ads;
using Widow.Analytics;
using Xunit;

public class AdsTests
{
    public AdsTests()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
    }

    static JSONObject Json(string text)
    {
        // Lets rules be written with single quotes inside C# strings. Every ' becomes " before
        // parsing, so a rule written this way cannot hold a literal apostrophe.
        return new JSONObject(text.Replace('\'', '"'));
    }

    static void PlayedTime(float seconds)
    {
        // The time-based answers below change only after this key is set, so it stands for the
        // played time those rules measure.
        PlayerPrefs.SetFloat(Ads.TOTAL_PLAYED_TIME, seconds);
    }

    [Fact]
    public void InitialAdFollowsItsMode()
    {
        // Mode 1 counts requests: with requests 2, the first call is refused and the second
        // passes.
        VideoInitialAd byRequests = new VideoInitialAd("r", Json("{'mode':1,'seconds':0,'requests':2,'sessions':0}"));
        Assert.False(byRequests.IsAvailable());
        Assert.True(byRequests.IsAvailable());
        Assert.False(byRequests.IsFirstAd());

        string bySessions = "{'mode':2,'seconds':0,'requests':0,'sessions':2}";
        // Mode 2 counts sessions across new instances sharing the id "s". The first is refused, a
        // second is made unchecked, and the third passes, so the count outlives each instance.
        Assert.False(new VideoInitialAd("s", Json(bySessions)).IsAvailable());
        new VideoInitialAd("s", Json(bySessions));
        Assert.True(new VideoInitialAd("s", Json(bySessions)).IsAvailable());

        VideoInitialAd byTime = new VideoInitialAd("t", Json("{'mode':0,'seconds':60,'requests':0,'sessions':0}"));
        // Mode 0 with seconds 60 is refused at 59 and passes at 60, so reaching the limit exactly
        // is enough.
        PlayedTime(59);
        Assert.False(byTime.IsAvailable());
        PlayedTime(60);
        Assert.True(byTime.IsAvailable());
    }

    [Fact]
    public void FrequencyCapFollowsItsMode()
    {
        VideoFrequencyCap everySecondRequest = new VideoFrequencyCap("r", Json("{'sessionReset':false,'mode':1,'seconds':0,'requests':2}"));
        // Requests 2 passes every second call, and the count restarts after each pass.
        Assert.Equal(new[] { false, true, false, true },
            new[] { everySecondRequest.IsAvailable(), everySecondRequest.IsAvailable(), everySecondRequest.IsAvailable(), everySecondRequest.IsAvailable() });

        // Mode 2 needs both 60 seconds and a request. At 0 seconds it is refused; at 60 it passes;
        // asked again at the same 60 it is refused, since no time has gone by since that pass.
        VideoFrequencyCap timeAndRequest = new VideoFrequencyCap("a", Json("{'sessionReset':true,'mode':2,'seconds':60,'requests':1}"));
        Assert.False(timeAndRequest.IsAvailable());
        PlayedTime(60);
        Assert.True(timeAndRequest.IsAvailable());
        Assert.False(timeAndRequest.IsAvailable());

        // Mode 3 takes either. At 0 seconds with 1 of 3 requests it is refused, and at 160 seconds
        // the time alone passes it.
        VideoFrequencyCap timeOrRequests = new VideoFrequencyCap("o", Json("{'sessionReset':false,'mode':3,'seconds':100,'requests':3}"));
        Assert.False(timeOrRequests.IsAvailable());
        PlayedTime(160);
        Assert.True(timeOrRequests.IsAvailable());
        // After the pass at 160 the time stays put, so only requests count: the third call after
        // it passes.
        Assert.Equal(new[] { false, false, true },
            new[] { timeOrRequests.IsAvailable(), timeOrRequests.IsAvailable(), timeOrRequests.IsAvailable() });

        // Time alone, kept or reset each session: the gap counts from the cap's start, then from the last pass.
        VideoFrequencyCap[] byTime = { new VideoFrequencyCap("t", Json("{'sessionReset':false,'mode':0,'seconds':60,'requests':0}")),
            new VideoFrequencyCap("s", Json("{'sessionReset':true,'mode':0,'seconds':60,'requests':0}")) };
        // Both caps start at 160, the value the last PlayedTime left. At 200 they are 40 seconds
        // on and refused; at 220 they are 60 on and pass; at 220 again they are 0 after that pass
        // and refused.
        PlayedTime(200);
        Assert.All(byTime, cap => Assert.False(cap.IsAvailable()));
        PlayedTime(220);
        Assert.All(byTime, cap => Assert.True(cap.IsAvailable()));
        Assert.All(byTime, cap => Assert.False(cap.IsAvailable()));
    }

    [Fact]
    public void RewardCapKeepsItsGapAndDailyLimit()
    {
        VideoRewardFrequencyCap cap = new VideoRewardFrequencyCap("v", Json("{'dailyLimit':2,'timeBetweenAds':10}"));
        bool[] answers = new bool[5];
        // The answers fit a gap that must exceed 10 seconds since the last pass: 21 is only 10
        // after 11 and is refused, while 22 passes. At 40 the gap is met, but two passes have used
        // the daily limit of 2.
        float[] times = { 10, 11, 21, 22, 40 };
        for (int i = 0; i < times.Length; i++)
        {
            PlayedTime(times[i]);
            answers[i] = cap.IsAvailable();
        }
        Assert.Equal(new[] { false, true, false, true, false }, answers);
    }

    [Fact]
    public void ShowVideoShowsOnTheNetworkAndRefusesUnknownPlacements()
    {
        // A frame runs on the new component before any placement is asked for.
        Ads ads = new GameObject().AddComponent<Ads>();
        EngineHost.Frame();
        Assert.False(ads.ShowVideo("NoSuchPlacement", null, null));

        AdNetworks? started = null;
        bool? finished = null;
        // The start callback records the network; the end callback records true only for a video
        // that ended well on UnityAds. Both stay null until the run below lets the queued work go.
        Assert.True(ads.ShowVideo("InterstitialVideo", n => started = n, (ok, n) => finished = ok && n == AdNetworks.UnityAds));
        EngineHost.RunUntilIdle(10);
        Assert.Equal(AdNetworks.UnityAds, started);
        Assert.True(finished);
    }

    [Fact]
    public void AnalyticsEventReachesTheLogProvider()
    {
        // A subscriber to the creation event may send an event itself.
        typeof(Analytics).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // Clearing the private static instance makes the next Analytics call create it again. The
        // creation event then fires inside LevelStarted and the subscriber logs AppLaunch; the
        // handler is removed afterwards so it does not outlive this test.
        Analytics.OnAnalyticsInstanceCreatedAction launch = () => Analytics.AppLaunch();
        Analytics.onAnalyticsInstanceCreated += launch;
        Analytics.LevelStarted(new AnalyticsBuilder().Add(DataType.Level, 3).Add(DataType.GameMode, "fast"));
        Analytics.onAnalyticsInstanceCreated -= launch;
        // The log names each field as Name=value, joined by ", " in the order the builder added
        // them.
        Assert.Contains(EngineHost.Log, line => line.Contains("Analytics - LevelStarted: Level=3, GameMode=fast"));
        Assert.Contains(EngineHost.Log, line => line.Contains("Analytics - AppLaunch"));
    }
}
