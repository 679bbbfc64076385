/*
 * Counts down a per-level clock each frame and shows it as m:ss. Ten seconds after the clock runs
 * out, or when a skip input fires in a build level, it moves to the next level. When
 * endLevelOnVictory is set, clearing every "Enemy"-tagged object forces the clock to zero, which
 * starts that same ten-second wait. If no "Player"-tagged object remains, the loop stops and a
 * popup reports the level count and the summed inventory counts. Awake stores the latest instance
 * in a static field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
public class GameTimer : MonoBehaviour
{
    public float gameTime = 300;
    public TextMeshProUGUI text;
    bool gameOver = false;

    public GameObject gameEndPopup;
    public TextMeshProUGUI endText;

    public InputActionReference[] skipButtons;

    public bool endLevelOnVictory = true;

    public static GameTimer instance;

    private void Awake() 
    {
        instance = this;
        if(skipButtons != null) {
            foreach(InputActionReference button in skipButtons) {
                // These subscriptions are removed again in OnDestroy, so a destroyed timer no
                // longer receives callbacks from the shared actions.
                button.action.started += OnSkip;
            }
        }
    }

    private void OnDestroy()
    {
        if(skipButtons != null) {
            foreach(InputActionReference button in skipButtons) {
                button.action.started -= OnSkip;
            }
        }
    }

    private void OnSkip(InputAction.CallbackContext obj) {
        // The handler is removed from every skip action on the first press, so later presses on
        // any of them no longer reach OnSkip.
        foreach(InputActionReference button in skipButtons) {
            button.action.started -= OnSkip;
        }

        if(LevelInfo.isBuildLevel) {
            MenuManager.Instance.NextLevel();
        }
    }

    void Update()
    {
        if(!gameOver) {
            gameTime -= Time.deltaTime;
            // 125.4 s shows as 2:05.
            int minutes = Mathf.FloorToInt(gameTime/60);
            int seconds = Mathf.FloorToInt(gameTime%60);
            // Once the clock passes zero the text switches. When gameTime drops below -10, ten
            // seconds later, NextLevel is called on each frame while that holds.
            if(gameTime > 0)
            {
                if(seconds < 10){
                    text.text = minutes.ToString() + ":0" + seconds.ToString();
                } else{
                    text.text = minutes.ToString() + ":" + seconds.ToString();
                }
            } else {
                text.text = "Next Level...";
                if(gameTime < -10){
                    MenuManager.Instance.NextLevel();
                }
            }

            if(endLevelOnVictory && gameTime > 0) {
                GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
                if(enemies == null || enemies.Length < 1) {
                    gameTime = 0;
                }
            }

            if(GameObject.FindGameObjectWithTag("Player") == null) {
                // Setting gameOver halts the countdown and all checks in later frames, so the
                // popup text is written once.
                gameOver = true;
                gameEndPopup.SetActive(true);
                int partsCount = 0;
                foreach(int count in Inventory.inventory) {
                    partsCount += count;
                }
                endText.text = "You have won " + LevelInfo.currentLevel + " battles\nand collected " + partsCount + " parts" ;
            }
        }
    }
}
