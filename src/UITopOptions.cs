/*
 * Shows each player's total score in its own text and animates the current player's change after a
 * play. SaveLastScoreValue records the total before the model changes, CacheScoreAnimation arms
 * the animation with an end callback, and while animating, Update counts the text from that saved
 * total up to the new one. End then writes every exact total and calls the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Score of each player at the top of the screen; the current player's score counts up from the
/// value saved before a play, like the cars' distance.
/// </summary>
public class UITopOptions : UIAnimateable {

    public Text textScorePlayer01;
    public Text textScorePlayer02;

    float timeAnimation;
    public float timeAnimationTotal = 1f;

    public int lastScoreValue;
    bool mustShowAnimation = false;

    List<Text> Texts() {
        return new List<Text> { textScorePlayer01, textScorePlayer02 };
    }

    public void Initialize(CurrentGame g) {
        RefreshInmediate(g);
    }

    public void RefreshInmediate(CurrentGame g) {
        List<Text> texts = Texts();
        // Text i shows player i, so the texts follow the order of players.
        for(int i = 0; i < g.players.Count; i++) {
            texts[i].text = g.players[i].scoresData.GetScoreAll() + string.Empty;
        }
    }

    // Called before the play changes the model, as UICars.SaveLastDistanceValue
    public void SaveLastScoreValue() {
        lastScoreValue = Main.Get().currentGame.currentPlayer.scoresData.GetScoreAll();
    }

    public void CacheScoreAnimation(System.Action onEnd) {
        onEndedAnims = onEnd;
        timeAnimation = 0;
        // This only arms the animation: HasAnimationToShow reports it until ShowNow or End clears
        // the flag.
        mustShowAnimation = true;
    }

    public override bool HasAnimationToShow() {
        return mustShowAnimation;
    }

    public override void ShowNow() {
        base.ShowNow();
        mustShowAnimation = false;
    }

    void Update() {
        if(animating) {
            CurrentGame g = Main.Get().currentGame;
            timeAnimation += Time.deltaTime;
            // Clamped to 0..1 so the shown value never passes the new total; e.g. saved 300, now
            // 700, after 0.5 of 1 second it shows 300 + 400 * 0.5 = 500.
            float percent = Mathf.Clamp01(timeAnimation / timeAnimationTotal);
            int diff = g.currentPlayer.scoresData.GetScoreAll() - lastScoreValue;
            Texts()[g.currentPlayerIndex].text = (int)(lastScoreValue + diff * percent) + string.Empty;

            if(timeAnimation >= timeAnimationTotal) {
                End();
            }
        }
    }

    public override void End() {
        base.End();
        mustShowAnimation = false;
        // Writes the exact totals of all players, whatever point the count reached.
        RefreshInmediate(Main.Get().currentGame);

        if(onEndedAnims != null) {
            onEndedAnims();
        }
    }
}
