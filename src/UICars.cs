/*
 * Shows each player's distance as text, a coloured circle and a slider, with a car sprite that
 * follows the slider handle. Start copies the per-player inspector fields into lists indexed by
 * player number, matching game.players and playersColors. RefreshInmediate sets every value at
 * once. For a new state, SaveLastDistanceValue records the starting distance and CacheCarAnimation
 * queues an animation. While animating is true, Update moves the current player's slider from that
 * start to the present distance over timeAnimationTotal seconds, then End hides the smoke and
 * calls the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICars : UIAnimateable {

    public Text textMilesPlayer01;
    public Text textMilesPlayer02;

    public Image milesPlayer01;
    public Image milesPlayer02;

    public Text textMilesInCarPlayer01, textMilesInCarPlayer02;
    public Slider sliderPlayer01, sliderPlayer02;
    public Image fillPlayer01, fillPlayer02;
    public RectTransform handlePlayer01, handlePlayer02;

    public RectTransform carPlayer01, carPlayer02;

    public RectTransform carSmokePlayer01, carSmokePlayer02;

    List<Text> texts;
    List<Image> milesCircles;

    List<Text> textsInCars;
    List<Slider> sliders;
    List<Image> sliderFills;
    List<RectTransform> handles;
    List<RectTransform> cars;
    List<RectTransform> carsSmokes;

    public AnimationCurve speedCurve;

    float timeAnimation;
    public float timeAnimationTotal = 2f;

    public float lastDistanceValue;
    bool mustShowAnimation = false;

    // Use this for initialization
    void Start() {
        // Each list holds exactly two entries, so any player index above 1 is out of range.
        texts = new List<Text>();
        texts.Add(textMilesPlayer01);
        texts.Add(textMilesPlayer02);

        milesCircles = new List<Image>();
        milesCircles.Add(milesPlayer01);
        milesCircles.Add(milesPlayer02);

        textsInCars = new List<Text>();
        textsInCars.Add(textMilesInCarPlayer01);
        textsInCars.Add(textMilesInCarPlayer02);

        sliders = new List<Slider>();
        sliders.Add(sliderPlayer01);
        sliders.Add(sliderPlayer02);

        sliderFills = new List<Image>();
        sliderFills.Add(fillPlayer01);
        sliderFills.Add(fillPlayer02);

        handles = new List<RectTransform>();
        handles.Add(handlePlayer01);
        handles.Add(handlePlayer02);

        cars = new List<RectTransform>();
        cars.Add(carPlayer01);
        cars.Add(carPlayer02);

        carsSmokes = new List<RectTransform>();
        carsSmokes.Add(carSmokePlayer01);
        carsSmokes.Add(carSmokePlayer02);
    }

    public void Initialize(CurrentGame g) {
        RefreshInmediate(g);
    }

    public void RefreshInmediate(CurrentGame g) {
        // Moving the current player's car to the last sibling draws it on top of the other car.
        cars[g.currentPlayerIndex].SetAsLastSibling();

        for(int i = 0; i < g.players.Count; i++) {
            Player p = g.players[i];

            Color c1 = Main.Get().playersColors[i].color01;
            Color c2 = Main.Get().playersColors[i].color02;

            // Concatenating with string.Empty turns the distance into text.
            texts[i].text = p.distance + string.Empty;

            milesCircles[i].color = c1;
            textsInCars[i].text = p.distance + string.Empty;
            sliders[i].value = p.distance;
            sliderFills[i].color = c2;
        }
    }

    //Called from Board only the first time, saves current distance, loads, and then inits animation from there to actual distance (as all other), ALWAYS BEFORE CacheCarAnimation (new State)
    public void SaveLastDistanceValue() {
        // This must run before CacheCarAnimation, or the animation starts from whatever distance
        // was stored last.
        lastDistanceValue = Main.Get().currentGame.currentPlayer.distance;
    }

    //Called like "StartAnimation" from Board when a new state is received
    public void CacheCarAnimation(System.Action onEnd) {
        // This only marks the animation as pending and resets the clock; nothing moves until
        // animating is true.
        onEndedAnims = onEnd;
        timeAnimation = 0;
        mustShowAnimation = true;
    }

    public override bool HasAnimationToShow() {
        return mustShowAnimation;
    }

    public override void ShowNow() {
        base.ShowNow();

        // Skipping the animation also hides every smoke effect.
        foreach(RectTransform rec in carsSmokes) {
            rec.gameObject.SetActive(false);
        }

        mustShowAnimation = false;
    }

    // Update is called once per frame
    void Update() {
        if(animating) {

            CurrentGame g = Main.Get().currentGame;

            timeAnimation += Time.deltaTime;
            //cur : tot = x : 1 ;;; x = t(c) / t(t)

            float percent = speedCurve.Evaluate(timeAnimation / timeAnimationTotal);

            // Example: start 100, current 175, total 2 s. At 1 s the curve is read at 0.5; if it
            // returns 0.5, the slider becomes 100 + 75 × 0.5 = 137.5, and the text shows 137
            // because the int cast truncates.
            float diff = g.currentPlayer.distance - lastDistanceValue;

            //move cars
            sliders[g.currentPlayerIndex].value = lastDistanceValue + (diff * percent);

            texts[g.currentPlayerIndex].text = (int)sliders[g.currentPlayerIndex].value + string.Empty;




            // Smoke is shown only for the current player and only while animating.
            if(!carsSmokes[g.currentPlayerIndex].gameObject.activeInHierarchy) {
                carsSmokes[g.currentPlayerIndex].gameObject.SetActive(true);
            }

            //end animation
            if(timeAnimation >= timeAnimationTotal) {
                // The slider is already set for this frame, so the last update uses a time ratio
                // of 1 or more.
                End();
            }
        }

        // This runs every frame, even without an animation, so the cars also follow the handles
        // after an instant refresh.
        for(int i = 0; i < cars.Count; i++) {
            cars[i].position = handles[i].position;
        }
    }

    //Called end of update, or forced by board when lasts click in next and there is no time for final position (before new state)
    public override void End() {
        base.End();

        foreach(RectTransform rec in carsSmokes) {
            rec.gameObject.SetActive(false);
        }

        // End clears the pending flag, hides all smoke, and calls onEndedAnims if one was set.
        mustShowAnimation = false;

        if(onEndedAnims != null) {
            onEndedAnims();
        }
    }
}
