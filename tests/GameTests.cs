/*
 * Drives a freshly built level per test by advancing time, moving the avatar and pressing keys,
 * then checks scores, wrap counts and screen text. Each test gets its own GameTests instance, so
 * each starts from a new Level. Time only moves through level.Wait, so every expectation depends
 * on how much total time the test has already waited. Tests run one at a time because the game's
 * singletons are shared.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The game's singletons are static: one level at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the start's level (small vase, medium bust, large statue; tremors at 9, 21, 33 and 45 s of
/// 60; 10 of 20 wrap, wrapping at 2 units a second) through its frames, keys and trigger contacts.
/// </summary>
public class GameTests
{
    private readonly Level level = Level.Build();
    private ArtefactBase Vase => level.Artefacts[0];
    private ArtefactBase Statue => level.Artefacts[2];
    /// <summary>
    /// The artefact the first tremor, at 9 s, starts shaking.
    /// </summary>
    private ArtefactBase FirstShaken => level.Loop.tremors[0].Artefacts[0];
    private bool OverlayOpen => level.Overlay.gameObject.activeSelf;
    /// <summary>
    /// Both bounds are strict, so a bar resting exactly on MinHitValue or MaxHitValue counts as
    /// outside the zone.
    /// </summary>
    private bool BarInZone => level.Qte.Slider.value > level.Qte.MinHitValue && level.Qte.Slider.value < level.Qte.MaxHitValue;

    private static void Press(string key) => InputAction.Press("<Keyboard>/" + key);

    /// <summary>
    /// Steps one frame at a time until the condition holds, and fails the test after 200 frames.
    /// </summary>
    private void WaitUntil(Func<bool> condition)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < 200, "condition not reached");
            level.Wait(Level.FrameLength);
        }
    }

    [Fact]
    public void StartingShowsTheSettingsValuesAndCountsDown()
    {
        // The three settings' scores add up to 1000, which is the starting figure on screen.
        Assert.Equal(ArtefactSettingsSmall.instance.Score + ArtefactSettingsMedium.instance.Score + ArtefactSettingsLarge.instance.Score, level.Loop.TotalScore);
        Assert.Contains("score: $1000", level.Screen());
        level.Wait(10);
        Assert.Contains("timer: 49", level.Screen());
    }

    [Fact]
    public void ATremorShakesAndTheNextCrashesWhatIsNotWrapped()
    {
        var first = FirstShaken;
        var second = level.Loop.tremors[1].Artefacts[0];
        level.Wait(9.1f);
        Assert.True(first.IsShaking);
        Assert.False(second.IsShaking);

        level.Go(second.name);
        Press("e");
        level.Wait(5);
        Assert.True(second.IsWrapped);

        // Total time is now 23.1 s, past the 21 s tremor, so the first artefact crashes and its
        // score is lost.
        level.Wait(9);
        Assert.Equal(1000 - first.Score, level.Loop.TotalScore);
        Assert.Contains($"{first.name}: fallen, in pieces", level.Screen());
        // At 35.1 s the 33 s tremor has crashed the second artefact, but it was wrapped, so the
        // total stays the same.
        level.Wait(12);
        Assert.Equal(1000 - first.Score, level.Loop.TotalScore);
        Assert.Contains($"{second.name}: wrapped, fallen", level.Screen());
    }

    [Fact]
    public void WrappingSpendsAUnitASecondUntilDone()
    {
        level.Go("statue");
        level.Wait(0.1f);
        Assert.Contains("counter: -9", level.Screen());
        Press("e");
        Assert.True(OverlayOpen);
        level.Wait(1.5f);
        Assert.Equal(9, level.Player.CurrenBubbleWrap);
        Assert.Contains("wrap: 9", level.Screen());

        // At 5 s the statue is finished: 4 units are gone (10 to 6), and the overlay and counter
        // have closed.
        level.Wait(3.5f);
        Assert.True(Statue.WrappedModel.activeSelf);
        Assert.Equal(6, level.Player.CurrenBubbleWrap);
        Assert.False(OverlayOpen);
        Assert.DoesNotContain("counter", level.Screen());
    }

    [Fact]
    public void AQuickTimeHitWrapsAChunkAndAMissHidesAndLocksTheBarForASecond()
    {
        level.Go("statue");
        Press("e");
        WaitUntil(() => BarInZone);
        int wrapLeft = level.Player.CurrenBubbleWrap, wrapped = Statue.WrappedAmountShow;
        Press("e");
        // A hit in the zone spends 3 units and adds the same 3 to the statue's wrapped amount in
        // one press.
        Assert.Equal(wrapLeft - 3, level.Player.CurrenBubbleWrap);
        Assert.Equal(wrapped + 3, Statue.WrappedAmountShow);

        WaitUntil(() => !BarInZone);
        Press("e");
        Assert.False(level.Qte.Handle.activeSelf);
        wrapLeft = level.Player.CurrenBubbleWrap;
        float zone = level.Qte.MinHitValue;
        // While the bar is locked, a press spends nothing and leaves the zone where it was.
        Press("e");
        Assert.Equal(wrapLeft, level.Player.CurrenBubbleWrap);
        Assert.Equal(zone, level.Qte.MinHitValue);
        // The lock lasts about a second: the handle is still hidden at 0.9 s and back by 1.1 s.
        level.Wait(0.9f);
        Assert.False(level.Qte.Handle.activeSelf);
        level.Wait(0.2f);
        Assert.True(level.Qte.Handle.activeSelf);
    }

    [Fact]
    public void ExitWrapCancelsAndFreesThePlayer()
    {
        level.Go("vase");
        Press("e");
        level.Go("station");
        // The station does not refill while a wrap is open.
        Press("e");
        Assert.Equal(10, level.Player.CurrenBubbleWrap);

        Press("q");
        Assert.False(OverlayOpen);
        level.Wait(2);
        Assert.False(Vase.IsWrapped);
        Press("e");
        // After the wrap is cancelled, the station refills by 5 again (10 to 15).
        Assert.Equal(15, level.Player.CurrenBubbleWrap);
    }

    [Fact]
    public void TheStationRefillsUpToTheMaximumAndHidesItsHighlightWhenFull()
    {
        var outline = level.Places["station"].GetComponent<Outline>();
        level.Go("station");
        level.Wait(0.1f);
        Assert.Equal(Color.yellow, outline.OutlineColor);

        Press("e");
        Assert.Equal(15, level.Player.CurrenBubbleWrap);
        // A refill stops at the 20 maximum: 15 would become 20 and then stay 20.
        Press("e");
        Press("e");
        Assert.Equal(20, level.Player.CurrenBubbleWrap);
        level.Wait(0.1f);
        Assert.Contains("wrap: 20", level.Screen());
        Assert.False(outline.enabled);
    }

    [Fact]
    public void EscapingCrashesEverythingAndShowsTheResults()
    {
        level.Go("vase");
        Press("e");
        level.Wait(2);
        level.Go("exit");
        // Reaching the exit releases every artefact's rigidbody so it can fall.
        Assert.All(level.Artefacts, a => Assert.False(a.GetComponentInChildren<Rigidbody>().isKinematic));
        // The results appear between 2.9 s and 3 s after escaping. The wrapped vase is the only
        // artefact that stays intact.
        level.Wait(2.9f);
        Assert.DoesNotContain("intact", level.Screen());
        level.Wait(0.1f);
        Assert.Contains("intact: 1 | partly destroyed: 0 | destroyed: 2 | final score: $100", level.Screen());
        Assert.DoesNotContain("timer", level.Screen());
    }

    [Fact]
    public void EscapingAfterTheLastTremorShowsTheResults()
    {
        // 46 s is past the last tremor at 45 s, so nothing is left intact.
        level.Wait(46);
        level.Go("exit");
        level.Wait(3);
        Assert.Contains("intact: 0 | partly destroyed: 0 | destroyed: 3 | final score: $0", level.Screen());
    }

    [Fact]
    public void OnlyTheAvatarEndsTheLevelAtTheExit()
    {
        // A trigger contact from a collider other than the avatar's does not start the end of the
        // level.
        level.Places["exit"].gameObject.SendMessage("OnTriggerEnter", level.Places["vase"]);
        level.Wait(4);
        Assert.DoesNotContain("intact", level.Screen());
    }

    [Fact]
    public void RunningOutOfTimeScoresNothing()
    {
        level.Go("vase");
        Press("e");
        // Running out of time keeps the wrapped vase intact, but the final score is still $0.
        level.Wait(60);
        Assert.Contains("intact: 1 | partly destroyed: 0 | destroyed: 2 | final score: $0", level.Screen());
    }

    [Fact]
    public void ASavedArtefactCostsAThirdOnceAndCountsAsPartlyDestroyed()
    {
        var saved = FirstShaken;
        int value = saved.Score;
        // A second save costs nothing more. The third is found by integer division of the score.
        saved.WasSaved(Vector3.zero);
        saved.WasSaved(Vector3.zero);
        level.Wait(23);
        Assert.Equal(1000 - value / 3, level.Loop.TotalScore);
        Assert.True(saved.BaseModel.activeSelf);

        level.Go("exit");
        level.Wait(3);
        Assert.Contains("partly destroyed: 1", level.Screen());
    }

    [Fact]
    public void AssignArtifactsPutsEachArtefactInOneTremorAndLeavesTheLastEmpty()
    {
        // Comparing the sorted lists shows that each artefact appears in exactly one tremor.
        var assigned = level.Loop.tremors.SelectMany(t => t.Artefacts).OrderBy(a => a.name);
        Assert.Equal(level.Artefacts.OrderBy(a => a.name), assigned);
        Assert.Empty(level.Loop.tremors.Last().Artefacts);
    }

    [Fact]
    public void NoWrapLeftMeansNoWrapping()
    {
        // With only 1 unit left, a 3-unit hit brings the wrap down to 0, not below it.
        level.Player.CurrenBubbleWrap = 1;
        level.Go("statue");
        Press("e");
        WaitUntil(() => BarInZone);
        Press("e");
        Assert.Equal(0, level.Player.CurrenBubbleWrap);

        Press("q");
        // Once the wrap is empty, pressing e again does not reopen the overlay.
        Press("e");
        Assert.False(OverlayOpen);
    }

    [Fact]
    public void ACrashMidWrapCancelsTheWrap()
    {
        var first = FirstShaken;
        // At 20.5 s, the 21 s tremor crashes the first artefact half a second into the wrap, and
        // this closes the overlay.
        level.Wait(20.5f);
        level.Go(first.name);
        Press("e");
        level.Wait(1);
        Assert.False(OverlayOpen);
        Assert.False(first.IsWrapped);

        level.Go("station");
        Press("e");
        // The refill lands on 15, which shows the cancelled wrap spent none of the player's 10
        // units.
        Assert.Equal(15, level.Player.CurrenBubbleWrap);
    }
}
