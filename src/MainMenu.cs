/*
 * Handles the main menu. NewGame clears the continue flag and resets the saved "Levelset" value to
 * 0 before loading the game scene. ContinueGame sets the flag and leaves the saved value as it is.
 * Start copies the audio volumes into the sliders and gives the button images a random sprite, and
 * Update writes the slider values back each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public Slider musicSlider;
    public Slider soundSlider;

    public Image[] buttonUIs;
    public Sprite[] buttonSprites;
    public void NewGame(){
        GameSettings.Continue = false;
        PlayerPrefs.SetInt("Levelset", 0);
        PlayerPrefs.Save();
        SceneManager.LoadScene("GameScene");
    }

    public void ContinueGame(){
        GameSettings.Continue = true;
        SceneManager.LoadScene("GameScene");
    }

    public void Editor(){
        SceneManager.LoadScene("EditorScene");
    }

    public void Quit(){
        Application.Quit();
    }

    public void Options(){

    }

    public void Start() {
        if(soundSlider) {
            soundSlider.value = AudioManager.soundVolume;
        }
        if(musicSlider) {
            musicSlider.value = AudioManager.musicVolume;
        }
        // One index is drawn for all buttons, so they share a sprite. The integer Random.Range
        // excludes its upper bound, so 3 sprites yield 0 to 2.
        int spriteSelect = Random.Range(0, buttonSprites.Length);
        for(int i = 0; i < buttonUIs.Length; i++) {
            buttonUIs[i].sprite = buttonSprites[spriteSelect];
        }
    }

    public void Update() {
        if(soundSlider) 
        AudioManager.soundVolume = soundSlider.value;
        if(musicSlider) 
        AudioManager.Instance.SetMusicVolume(musicSlider.value);
    }
}
