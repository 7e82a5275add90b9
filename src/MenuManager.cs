/*
 * Switches between a language-selection canvas and the main-menu canvas, stores the chosen
 * language suffix in GameController.languaje, swaps the play button image to match, and loads
 * scene index 1 on Play.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {

    public GameObject languajeCanvas;
    public GameObject mainCanvas;
    public Button playBtn;
    public Sprite playES;
    private Sprite playEN;

	// Use this for initialization
	void Start () {
        // The sprite set in the scene is kept as the English image so SelectLang can restore it,
        // so SelectLang relies on Start having run first.
        playEN = playBtn.image.sprite;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void GoMain()
    {
        languajeCanvas.SetActive(false);
        mainCanvas.SetActive(true);
        
    }

    public void SelectLang(string languaje)
    {
        GameController.languaje = languaje;
        playBtn.image.sprite = languaje == "-es" ? playES : playEN;

        GoMain();
    }

    public void GoLangScreen()
    {
        languajeCanvas.SetActive(true);
        mainCanvas.SetActive(false);
    }

    public void Play()
    {
        Application.LoadLevel(1);
    }
}
