/*
 * Runs the scene's conversations, object descriptions and song ending from text resources split on
 * '#' and named by the language suffix. TalkTo and Examine switch the panels and load the text.
 * Update then works in one of three modes, chosen by the flags: it steps through a dialog one
 * control token per frame, waits for a click to close an examine description, or types out the
 * ending one character per frame. All three modes share dialogIndex and waitingFlag, and the
 * guards in TalkTo and Examine keep dialog and examine from running together. After all five
 * animals have been talked to, the playTime button appears. Examining PLAYTIME fills in the three
 * song titles and sets ending, and PlaySong then starts the chosen song, the crossfades and the
 * ending text.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class UIManager : MonoBehaviour {

    /// <summary>
    /// Control tokens in dialog files are compared after trimming CR/LF. NAME and TEXT are each
    /// followed by a payload element, while EXIT, EXITGATO and END stand alone.
    /// </summary>
    private const string speakingName = "NAME";
    private const string dialog = "TEXT";
    private const string endDialog = "END";
    private const string exitScene = "EXIT";
    private const string exitGATO = "EXITGATO";

    public GameObject groupOfPeople;
    public GameObject UIDialog; 
    public GameObject otherCharacter;
    public GameObject enviromentObjects;

    public Sprite cabra;

    public Button gatoBtn;
    public Button zorroBtn;
    public Button chanchoBtn;
    public Button conejoBtn;
    public Button ciervoBtn;
    public Button cabraBtn;
    public Button playTime;

    public AudioClip gatoSound;
    public AudioClip zorroSound;
    public AudioClip chanchoSound;
    public AudioClip conejoSound;
    public AudioClip ciervoSound;

    public AudioClip songFire;
    public AudioClip songEarth;
    public AudioClip songWater;
    public AudioClip songYoddeling;

    public AudioClip mainClip;

    public Image fadeINChar;
    public Image fadeOUTchar;
    public Image fadingBackground;
    public Text song1;
    public Text song2;
    public Text song3;

    public Sprite oldBard;
    public Sprite youngBard;

    public Text endingText;
    private string endingString;

    /// <summary>
    /// Per-animal talk counts, capped at 3 for the cat and at 1 for the others. The value read
    /// before the increment picks which section of the dialog file plays.
    /// </summary>
    private int contadorGato;
    private int contadorZorro;
    private int contadorChancho;
    private int contadorConejo;
    private int contadorCiervo;

    

    // Use this for initialization
    void Start () {
        waitingFlag = false;
        dialoging = false;
        examining = false;
        // The first AudioSource carries the music and the second carries character sounds, so the
        // object needs at least two.
        mySource = GetComponents<AudioSource>()[0];
        soundSource = GetComponents<AudioSource>()[1];
        // Falls back to "-en" when no language was chosen in the menu, because the suffix is
        // appended to every resource name.
        if(GameController.languaje == null)
        {
            GameController.languaje = "-en";
        }

        contadorGato = contadorZorro = contadorChancho = contadorConejo = contadorCiervo = 0;
    }

    public void TalkTo(string personaje)
    {
        if (ending || examining) //si es el final o si examina no puede dialogar
            return;

        // For CABRA this check only adds dialoging. Other characters can still be clicked
        // mid-dialog, which reloads the text and resets the index.
        if (personaje == "CABRA")
        {
            if (dialoging || examining) //si esta dialogando no puede volver a dialogar
            {
                return;
            }
        }
        playTime.gameObject.SetActive(false);
        groupOfPeople.SetActive(false);
        UIDialog.SetActive(true);
        otherCharacter.SetActive(true);

        TextAsset txtAsset;

        // For example, the first GATO talk reads 0 and stores 1, and the fourth reads 3 and leaves
        // 3, so later talks repeat the fourth section.
        int ContadorPersonaje = 0;
        switch (personaje)//cambiar sprite del grupito
        {
            case "GATO":
                otherCharacter.GetComponent<Image>().sprite = gatoBtn.image.sprite;
                ContadorPersonaje = contadorGato;
                if (contadorGato < 3)
                    contadorGato++;
                soundSource.clip = gatoSound;
                soundSource.Play();
                break;
            case "ZORRO":
                otherCharacter.GetComponent<Image>().sprite = zorroBtn.image.sprite;
                ContadorPersonaje = contadorZorro;
                if (contadorZorro < 1)
                    contadorZorro++;
                soundSource.clip = zorroSound;
                soundSource.Play();
                break;
            case "CHANCHO":
                otherCharacter.GetComponent<Image>().sprite = chanchoBtn.image.sprite;
                ContadorPersonaje = contadorChancho;
                if (contadorChancho < 1)
                    contadorChancho++;
                soundSource.clip = chanchoSound;
                soundSource.Play();
                break;
            case "CIERVO":
                otherCharacter.GetComponent<Image>().sprite = ciervoBtn.image.sprite;
                ContadorPersonaje = contadorCiervo;
                if (contadorCiervo < 1)
                    contadorCiervo++;
                soundSource.clip = ciervoSound;
                soundSource.Play();
                break;
            case "CONEJO":
                otherCharacter.GetComponent<Image>().sprite = conejoBtn.image.sprite;
                ContadorPersonaje = contadorConejo;
                if (contadorConejo < 1)
                    contadorConejo++;
                soundSource.clip = conejoSound;
                soundSource.Play();
                break;
            // Yodelling replaces the background music on the music source, and the END token
            // restores it.
            case "CABRA":
                Yodelling();
                otherCharacter.GetComponent<Image>().sprite = cabra;
                break;
        }
        
        
        // Builds names such as "dialogGATO-en". If the resource is missing, the cast yields null
        // and reading .text throws.
        txtAsset = Resources.Load("dialog" + personaje + GameController.languaje, typeof(TextAsset)) as TextAsset;

        dialogArray = StringToLines(txtAsset.text);

        // Resizes the image to the pixel size of the newly assigned sprite.
        otherCharacter.GetComponent<Image>().SetNativeSize();

        // Index 1 skips element 0, the text before the first '#'. CABRA never sets
        // ContadorPersonaje, so it always starts from 1.
        switch (ContadorPersonaje)
        {
            case 0:
                dialogIndex = 1;
                break;
            case 1:
                dialogIndex = LocateSecond();
                break;
            case 2:
                dialogIndex = LocateThird();
                break;
            case 3:
                dialogIndex = LocateFourth();
                break;
        }

        dialoging = true;


    }
    public void Examine(string objeto)
    {
        if (ending || dialoging) //si es el final o si ta dialogando no puede examinar
        {
            return;
        }

        groupOfPeople.SetActive(false);
        UIDialog.SetActive(true);
        otherCharacter.SetActive(false);
        enviromentObjects.SetActive(false);

        // Examine reads its text from local lines, so dialogIndex is only cleared here.
        dialogIndex = 0;

        TextAsset txtAsset;


        // In ObjectLists, each object key element is followed by its description. PLAYTIME is
        // followed by a description and then three song titles.
        txtAsset = Resources.Load("ObjectLists"+GameController.languaje, typeof(TextAsset)) as TextAsset;

        string[] lines = StringToLines(txtAsset.text);

        examining = true;
        pjhablandoText.text = "Bardove";

        int i = 0;
        while (i < lines.Length)
        {
            if (lines[i].Trim('\r', '\n') == objeto)
            {
                dialogText.text = lines[i + 1];
                if(objeto == "PLAYTIME")
                {
                    song1.text = lines[i + 2];
                    song2.text = lines[i + 3];
                    song3.text = lines[i + 4];
                    // Setting ending makes Update return early and blocks TalkTo and Examine, so
                    // the description stays up until PlaySong is called.
                    ending = true;
                }
                return;
            }

            i++;
        }
    }

    /// <summary>
    /// Splitting on '#' leaves each element's surrounding line breaks, which is why callers trim
    /// '\r' and '\n' or compare against text ending in "\r\n".
    /// </summary>
    private string[] StringToLines(string file)
    {
        file.Trim();
        return Regex.Split(file, "#");
    }

    // Update is called once per frame
    void Update () {
        // Reuses dialogIndex as the character position, which LocateEnding resets to 0. A
        // 300-character ending at 60 frames per second takes 5 seconds.
        if (writingEnding)
        {
            if (endingString != null && dialogIndex < endingString.Length)
            {
                endingText.text += endingString[dialogIndex];
                dialogIndex++;
            }
            return;
        }
        if (ending)
        {
            return;
        }
        if (dialoging)
        {
            // For example, with [pre, NAME, Cat, TEXT, Hi, END] and an index of 1, NAME sets the
            // speaker and jumps to 3 in one frame. TEXT shows "Hi" and leaves the index on that
            // payload, which matches no case. A Fire1 release then moves the index to END.
            switch (dialogArray[dialogIndex].Trim('\r', '\n'))
            {
                case speakingName:
                    dialogIndex++;
                    pjhablandoText.text = dialogArray[dialogIndex];
                    dialogIndex++;
                    break;
                case dialog:
                    dialogIndex++;
                    dialogText.text = dialogArray[dialogIndex];
                    waitingFlag = true;
                    break;
                case exitScene:
                    dialogIndex++;
                    otherCharacter.SetActive(false);
                    break;
                case exitGATO:
                    dialogIndex++;
                    otherCharacter.SetActive(false);
                    gatoBtn.gameObject.SetActive(false);
                    break;
                case endDialog:
                    // The background music is only restored when the partner was the goat, whose
                    // talk replaced it.
                    if (otherCharacter.GetComponent<Image>().sprite == cabra)
                    {
                        mySource.Stop();
                        mySource.clip = mainClip;
                        mySource.Play();
                    }
                    dialogText.text = "";
                    pjhablandoText.text = "";
                    dialoging = false;
                    UIDialog.SetActive(false);
                    groupOfPeople.SetActive(true);
                    enviromentObjects.SetActive(true);
                    dialogIndex = 0;
                    // The playTime button hidden at the start of each talk only returns once every
                    // animal counter is nonzero.
                    if (contadorChancho != 0 && contadorCiervo != 0 && contadorConejo != 0 && contadorGato != 0 && contadorZorro != 0)
                    {
                        playTime.gameObject.SetActive(true);
                    }
                    break;
            }
            if (Input.GetButtonUp("Fire1") && waitingFlag)
            {
                dialogIndex++;
                waitingFlag = false;
            }
        }
        if (examining)
        {
            // The close is delayed by one frame, so a Fire1 release is only accepted on a later
            // Update than the one that first sees examining.
            if (!waitingFlag)
            {
                waitingFlag = true;
            }
            else
            {
                if (Input.GetButtonUp("Fire1") && waitingFlag)
                {
                    examining = false;
                    UIDialog.SetActive(false);
                    groupOfPeople.SetActive(true);
                    enviromentObjects.SetActive(true);
                    waitingFlag = false;
                }
            }
        }




    }

    /// <summary>
    /// Reloading the scene resets all instance state, but the static language suffix is kept.
    /// </summary>
    public void Restart()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    private int dialogIndex;
    private bool waitingFlag;
    private bool dialoging;
    private bool examining;
    private bool ending;
    private bool writingEnding;
    private string[] dialogArray;
    private AudioSource mySource;
    private AudioSource soundSource;
    public Text dialogText;
    public Text pjhablandoText;

    /// <summary>
    /// Only 1, 2 and 3 choose a clip. Water and fire fade in the old or young bard, while earth
    /// shows no new character.
    /// </summary>
    public void PlaySong(int songIndex)
    {
        mySource.Stop();
        switch (songIndex)
        {
            case 1:
                mySource.clip = songWater;
                fadeINChar.sprite = oldBard;
                fadeINChar.gameObject.SetActive(true);
                break;
            case 2:
                mySource.clip = songEarth;
                break;
            case 3:
                mySource.clip = songFire;
                fadeINChar.sprite = youngBard;
                fadeINChar.gameObject.SetActive(true);
                break;
        }
        mySource.Play();
        groupOfPeople.SetActive(false);
        fadeOUTchar.gameObject.SetActive(true);
        UIDialog.SetActive(false);
        if (songIndex != 2)
        {
            // Both fades run for 6 seconds and ignore the time scale. In the earth case
            // fadeOUTchar stays fully visible.
            fadeOUTchar.CrossFadeAlpha(0, 6, true);
            fadeINChar.CrossFadeAlpha(1, 6, true);
        }
        fadingBackground.CrossFadeAlpha(0, 6, true);
        // This must come before writingEnding is set so the typing starts from character 0 of the
        // new string.
        LocateEnding(songIndex);
        writingEnding = true;
        endingText.gameObject.SetActive(true);
    }

    public void Yodelling()
    {
        mySource.clip = songYoddeling;
        mySource.Play();
    }


    /// <summary>
    /// The element must equal "SECOND\r\n" exactly, which matches only files saved with CRLF line
    /// endings. The method returns the element after the marker, or 1 when no element matches.
    /// </summary>
    public int LocateSecond()
    {
        int i = 0;
        while(i < dialogArray.Length)
        {
            if(dialogArray[i] == "SECOND\r\n")
            {
                i++;
                return i;
            }
            i++;
        }
        return 1;
    }

    /// <summary>
    /// Works like LocateSecond but for THIRD. Only the cat's counter reaches 2, so only the cat
    /// uses it.
    /// </summary>
    public int LocateThird()
    {
        int i = 0;
        while (i < dialogArray.Length)
        {
            if (dialogArray[i] == "THIRD\r\n")
            {
                i++;
                return i;
            }
            i++;
        }
        return 1;
    }

    /// <summary>
    /// Works like LocateSecond but for FOURTH. Only the cat reaches this section.
    /// </summary>
    public int LocateFourth()
    {
        int i = 0;
        while (i < dialogArray.Length)
        {
            if (dialogArray[i] == "FOURTH\r\n")
            {
                i++;
                return i;
            }
            i++;
        }
        return 1;
    }

    /// <summary>
    /// Any index other than 1 to 3 leaves the key empty. When no key matches, endingString keeps
    /// its previous value, and while that is null Update types nothing.
    /// </summary>
    public void LocateEnding(int endingIndex)//choose an ending 
    {
        dialogIndex = 0;

        TextAsset txtAsset;


        txtAsset = Resources.Load("ObjectLists" + GameController.languaje, typeof(TextAsset)) as TextAsset;

        string[] lines = StringToLines(txtAsset.text);
        string endingKey = "";

        switch (endingIndex)
        {
            case 1:
                endingKey = "WATERENDING";
                break;
            case 2:
                endingKey = "EARTHENDING";
                break;
            case 3:
                endingKey = "FIRENDING";
                break;
        }

        int i = 0;
        while (i < lines.Length)
        {
            if (lines[i].Trim('\r', '\n') == endingKey)
            {
                endingString = lines[i + 1];
                return;
            }

            i++;
        }
    }
}
