/*
 * Before the match starts, shows the joined player count against Game.maxPlayers. It refreshes
 * when _timer.IsFull(1) is true and pulses the graphic's scale whenever the count changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIJoined : UIMonoBehaviour {

    public static UIJoined active;

    [HideInInspector] public Text text;

    private Timer _timer;

    private void Awake() {

        Initialize();

        active = this;
        text = transform.Find("text").GetComponent<Text>();

    }

    private void Update() {

        if (NetworkGame.active.isGameStarting)
            return;

        if (_timer.IsFull(1)) {

            var count = Character.characters.Count;

            text.text = "JOINED : " + count + " / " + Game.maxPlayers;

            if (count != playerCount) {

                UIManager.Scale(graphic, 6, 0.2f, 1.5f, () => {
                    UIManager.Scale(graphic, 6, 1, null);
                });

            }

            // playerCount starts at 0, so the first refresh with at least one player also pulses.
            playerCount = count;

        }

    }

    public int playerCount { get; set; }

}
