/*
 * Forwards UI button events to the shared MenuManager instance and holds no state of its own.
 */
using UnityEngine;

public class MenuButtons : MonoBehaviour
{
    public void StartGame() {
        MenuManager.Instance.PlayGame();
    }
    public void NextLevel() {
        MenuManager.Instance.NextLevel();
    }
    public void MainMenu() {
        MenuManager.Instance.ReturnToMenu();
    }
    public void ExitGame() {
        MenuManager.Instance.ExitGame();
    }
}
