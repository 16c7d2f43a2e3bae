/*
 * Match-start text. It shows a waiting message until NetworkGame reports a countdown. Then,
 * whenever _timer.IsFull(0.5f) is true, it switches to colorStarting and shows the remaining time.
 * It stops updating once the game is starting.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITime : UIMonoBehaviour {

    public static UITime active;

    public Color colorWaiting;
    public Color colorStarting;

    [HideInInspector] public Text text;
    
    private Timer _timer;

    private void Awake() {

        Initialize();

        active = this;
        text = GetComponent<Text>();

    }

    private void Start() {

        text.color = colorWaiting;
        text.text = "Waiting for Players";

    }

    private void Update() {

        if (NetworkGame.active.isGameStarting)
            return;

        if (!NetworkGame.active.isCountdown)
            return;

        if (_timer.IsFull(0.5f)) {

            text.color = colorStarting;
            text.text = "Match Starting" + '\n' + Utils.TimeToStr(NetworkGame.active.remainingTime);

        }

    }

}
