/*
 * Drives the settings screen: loads music and sound levels and the controls side from PlayerPrefs
 * into the sliders, and writes slider changes back. Volume changes are forwarded to a SoundManager
 * found in the scene. It also opens a language picker that lists Config.languages and marks the
 * saved choice. Picking a language saves it, switches LocalizationManager.Language and refreshes
 * the label.
 */
using Assets.SimpleLocalization;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour
{
    [HideInInspector]
    public float musicPrc, soundPrc, controlsSide;
    public Slider musicSl;
    public Slider soundSl;
    public Slider controlsSl;
    [SerializeField]
    public Text languageText;



    /// <summary>
    /// Missing prefs read as 0, so a first run shows every slider at zero. Sliders left unassigned
    /// are skipped, but languageText must be set.
    /// </summary>
    private void Start()
    {
        musicPrc = PlayerPrefs.GetFloat("music");
        soundPrc = PlayerPrefs.GetFloat("sound");
        controlsSide = PlayerPrefs.GetInt("controls");
        languageText.text = LocalizationManager.Localize("Lang." + LocalizationManager.Language);
        if (musicSl != null)
        {
            musicSl.value = musicPrc;
        }
        if (soundSl != null)
        {
            soundSl.value = soundPrc;
        }
        if (controlsSl != null)
        {
            controlsSl.value = controlsSide;
        }
    }

    /// <summary>
    /// One handler serves all three sliders, told apart by reference. A slider that matches none
    /// still triggers the save.
    /// </summary>
    public void onValueChange(Slider slider)
    {
        if (slider == musicSl)
        {
            musicPrc = slider.value;
            PlayerPrefs.SetFloat("music", musicPrc);
            FindObjectOfType<SoundManager>().changeVolume(SoundConfig.SoundType.music);
        }
        else if (slider == soundSl)
        {
            soundPrc = slider.value;
            PlayerPrefs.SetFloat("sound", soundPrc);
            FindObjectOfType<SoundManager>().changeVolume(SoundConfig.SoundType.sound);
        }
        else if (slider == controlsSl)
        {
            Debug.Log("slider");
            Debug.Log("sliderV" + slider.value);
            controlsSide = slider.value;
            // Stored as an int, so a fractional slider value is truncated: 0.7 saves as 0.
            PlayerPrefs.SetInt("controls", (int)controlsSide);
            Debug.Log("controls to " + controlsSide);
        }
        PlayerPrefs.Save();

    }
    /// <summary>
    /// Needs a MainMenu in the scene for its canvas. Only the popup's direct children are matched
    /// by name, so btn_back must sit at the top level. Its "(Clone)" name also lets Main.windowBack
    /// close the popup.
    /// </summary>
    public void openLanguagePopup()
    {
        MainMenu main = FindObjectOfType<MainMenu>();
        Canvas canv = main.canv;
        var prefab = Resources.Load<GameObject>("Prefabs/SellectLanguage");
        var line = Resources.Load<GameObject>("Prefabs/SellectLanguageLine");
        var openedWin = Instantiate(prefab, canv.transform, false);
        foreach (Transform tr in openedWin.transform)
        {
            switch (tr.gameObject.name)
            {
                case "btn_back":
                    {
                        tr.gameObject.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            Destroy(openedWin.gameObject);
                            main.GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
                        }
                        );
                    }
                    break;
            }
        }

        Transform content = openedWin.transform.Find("Container/Scroll View/Viewport/Content");
        for (int i = 0; i < Config.languages.Length; i++)
        {
            // A copy of i is taken on each pass. A lambda that captured the for variable would see
            // its final value, Config.languages.Length, when clicked.
            int index = i;
            GameObject curent = Instantiate(line, content, false);
            curent.GetComponent<Button>().onClick.AddListener(() =>
            {
                Debug.Log("new lang is is " + Config.languages[index]);
                PlayerPrefs.SetString("language", Config.languages[index]);
                PlayerPrefs.Save();
                Destroy(openedWin);
                LocalizationManager.Language = Config.languages[index];
                languageText.text = LocalizationManager.Localize("Lang." + Config.languages[index]);
            });
            curent.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.Localize("Lang." + Config.languages[index]);
            // Compares against the saved language, falling back to the active one when none is
            // saved.
            if (PlayerPrefs.GetString("language", LocalizationManager.Language).Equals(Config.languages[index]))
            {
                Debug.Log("the lang is is " + Config.languages[index]);
                curent.GetComponent<Image>().color = Color.yellow;
            }
        }
    }

}
