/*
 * Runs the main-menu scene. Start resets global time and physics settings, writes default save
 * values into PlayerPrefs, starts the menu music and builds the first panel. Each screen (main
 * menu, level map, profile shop, settings) is a prefab instantiated under canv. Its button
 * listeners destroy the current panel and build the next one, so one screen exists at a time while
 * dialogs stack on top of it. PlayerPrefs is the shared state: money, owned items as ';'-joined
 * lists, the selected weapon and parachute, bonus levels and level progress. Purchase listeners
 * write it and then rebuild the profile so it shows the new values, and Update handles the back
 * key with a double-press-to-quit window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization;
using UnityEngine.SceneManagement;
using System.Globalization;
using UnityEngine.Events;

public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Time of the last back press that showed the quit toast. Starting at -10 keeps the first
	/// press outside the 3-second quit window, because Time.time is never negative: at Time.time 0
	/// the check gives -10 - (0 - 3) = -7.
	/// </summary>
	private float lastBackClick = -10.0F;

	/// <summary>
	/// Parent for every instantiated panel and dialog; showLevels also changes its CanvasScaler.
	/// </summary>
	public Canvas canv;

    /// <summary>
    /// Sets up global state before any panel is built. The localization language and Config's scale
    /// and cost tables come first because panels read Config.scaleY and the cost tables, and
    /// loadSounds runs before the first playSound call.
    /// </summary>
    void Start()
    {
        LocalizationManager.getLanguage();

        // timeScale is global and survives scene loads, so resetting it here keeps the menu at
        // normal speed even if a previous scene changed it.
        Time.timeScale = 1;
        // Objects on layer 16 will not collide with one another for the rest of the session.
        Physics.IgnoreLayerCollision(16, 16, true);

        Misc.setScreenResolution();

        Application.targetFrameRate = 60;

        Config.setScale();
        Config.setCost();

        mainMenu();

        // Defaults are written only for missing keys, so an existing save is never overwritten.
        // The owned-weapon list starts as "1" and the selected weapon as "bullet_1", matching the
        // scheme the profile uses: prefix "bullet_" plus a list entry.
        if (!PlayerPrefs.HasKey("weps"))
            PlayerPrefs.SetString("weps", "1");

        if (!PlayerPrefs.HasKey("wep"))
            PlayerPrefs.SetString("wep", "bullet_1");

        if (!PlayerPrefs.HasKey("money"))
            PlayerPrefs.SetInt("money", 0);

        // Parachute ownership starts with the entry "0", so parachute 0 counts as owned in
        // showProfile.
        if (!PlayerPrefs.HasKey("parachutes"))
            PlayerPrefs.SetString("parachutes", "0");

        if (!PlayerPrefs.HasKey("music"))
            PlayerPrefs.SetFloat("music", 1);

        if (!PlayerPrefs.HasKey("sound"))
            PlayerPrefs.SetFloat("sound", 1);

        if (!PlayerPrefs.HasKey("controls"))
            PlayerPrefs.SetInt("controls", 1);


        // Every bonus level starts at 0; upgradeBonus reads and increments these "b_" keys.
        string[] bonuses = { "b_health", "b_speed", "b_money", "b_jump", "b_bullet", "b_parachute", "b_detector" };

        foreach (string s in bonuses)
        {
            if (!PlayerPrefs.HasKey(s))
                PlayerPrefs.SetInt(s, 0);
        }

        // SoundManager must sit on this same GameObject; every button handler below fetches it
        // again with GetComponent.
        SoundManager sm = GetComponent<SoundManager>();
        sm.loadSounds();
        sm.playSound(SoundConfig.mainMenuMusic, true);

        // Writes the defaults to disk now rather than waiting for application exit.
        PlayerPrefs.Save();

        FindObjectOfType<UIUser>().play();
    }

    /// <summary>
    /// Builds the Start panel scaled by Config.scaleY; its play button opens the main menu and
    /// removes the Start panel.
    /// </summary>
    private void startMenu()
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Start");
        GameObject go = Instantiate(prefab, canv.transform, false);
        go.transform.localScale = new Vector3(Config.scaleY, Config.scaleY, 1);

        foreach (Transform tr in go.transform)
        {
            if (tr.name.Equals("btn_play"))
            {
                tr.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    mainMenu();
                    Destroy(go.gameObject);
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
                });
            }
        }
    }

    /// <summary>
    /// Builds the main-menu panel without scaling. Each of the three recognised buttons, matched by
    /// child name, opens its screen and destroys this panel, so a later return always creates a
    /// fresh instance; children with other names get no listener.
    /// </summary>
    private void mainMenu()
    {
        Image background = canv.transform.Find("Background").GetComponent<Image>();

        GameObject prefab = Resources.Load<GameObject>("Prefabs/MainMenu");
        GameObject go = Instantiate(prefab, canv.transform, false);

        // Hides the canvas's Background image; nothing here enables it again.
        background.enabled = false;

        // Instantiate appends "(Clone)" to the name, so this lookup finds an earlier copy and
        // keeps a single preBG across repeated visits to the menu. The copy is created without a
        // parent, outside the canvas.
        if (!GameObject.Find("preBG(Clone)"))
        {
            GameObject prefabBg = Resources.Load<GameObject>("Prefabs/preBG");
            Instantiate(prefabBg);
        }

        foreach (Transform tr in go.transform) {
            if (tr.name.Equals("btn_levels"))
            {
                tr.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    showLevels();
                    Destroy(go.gameObject);
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
                });
            }else if (tr.name.Equals("btn_profile"))
            {
                tr.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    showProfile();
                    Destroy(go.gameObject);
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
                });
            }else if (tr.name.Equals("btn_settings"))
            {
                tr.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    showSettings();
                    Destroy(go.gameObject);
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
                });
            }
        }
    }

    /// <summary>
    /// The settings panel wires only its back button, which destroys the panel and rebuilds the
    /// main menu.
    /// </summary>
    private void showSettings()
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Settings");
        GameObject go = Instantiate(prefab, canv.transform, false);
        go.transform.localScale = new Vector3(Config.scaleY, Config.scaleY, 1);
        
        go.transform.Find("btn_back").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Destroy(go.gameObject);
            mainMenu();
            GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
        });
    }

    /// <summary>
    /// Rebuilds the profile shop. page chooses the carousel page shown first: rows on page1 are
    /// bonuses and weapons, page2 holds parachutes, and callers pass 1 after parachute actions.
    /// Callers run it after every purchase or selection, so labels, prices and highlights are
    /// re-read from PlayerPrefs rather than patched in place.
    /// </summary>
    private void showProfile(int page = 0)
    {
        // Removes any existing profile panel first. Destroy takes effect at the end of the frame,
        // but the lookups below go through the new instance go. This lookup and the
        // "Canvas/Profile(Clone)" lookups elsewhere only match if the canvas object is named
        // "Canvas".
        foreach(Transform tr in GameObject.Find("Canvas").transform)
        {
            if (tr.name.StartsWith("Profile"))
            {
                Destroy(tr.gameObject);
            }
        }
        // Owned items are stored as ';'-separated entries, e.g. "1;3" splits into "1" and "3"; a
        // one-entry string gives a one-element array.
        string[] weps = PlayerPrefs.GetString("weps").Split(';');
        string[] pchutes = PlayerPrefs.GetString("parachutes").Split(';');

        GameObject prefab = Resources.Load<GameObject>("Prefabs/Profile");
        // currentWindow is set on the loaded prefab before instantiation so the clone starts on
        // the requested page; every call sets it again, so a value from an earlier call does not
        // carry over.
        prefab.transform.Find("carousel").GetComponent<Carusel>().currentWindow = page;
        GameObject go = Instantiate(prefab, canv.transform, false);
        go.transform.localScale = new Vector3(Config.scaleY, Config.scaleY, 1);

        Transform valute = go.transform.Find("valute");

        go.transform.Find("ad/Text").GetComponent<Text>().text = "+" + AdRewards.addMoneyAmm;
        // Runs an ad with the money reward. When its callback fires, the money label is animated
        // from the number it currently shows to the balance read from PlayerPrefs at that moment,
        // so int.Parse needs the label to still hold a plain integer.
        go.transform.Find("ad/btn_ad").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            FindObjectOfType<AdManadger>().RunAd(AdRewards.addMoney, delegate () {
                Text moneyValue = valute.Find("Text").GetComponent<Text>();
                moneyValue.changeTextToInt(int.Parse(moneyValue.text), PlayerPrefs.GetInt("money"), 1.0f, 0.0f);
            });
            GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
        });

        Text valuteval = valute.Find("Text").GetComponent<Text>();
        valuteval.text =PlayerPrefs.GetInt("money").ToString();

        go.transform.Find("btn_back").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Destroy(go.gameObject);
            mainMenu();
            GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
        });

        // Bonus rows drop the first six characters of the child's name, and the rest becomes the
        // bonus type read from "b_"+type; a rest of "speed" reads b_speed. A name shorter than six
        // characters would throw. Each row passes its first child's sprite name to upgradeBonus,
        // which loads that sprite again from images/.
        foreach (Transform child in go.transform.Find("carousel/page1/b_Scroll View/Viewport/Content").transform)
        {
            string type = child.name.Substring(6, child.name.Length - 6);
            string bonusLvl = "0";
            if (PlayerPrefs.HasKey("b_" + type))
                bonusLvl = PlayerPrefs.GetInt("b_" + type).ToString();

            child.Find("lvl").GetComponent<Text>().text = bonusLvl;
            child.GetComponent<Button>().onClick.AddListener(delegate () {
                upgradeBonus(type, child.GetChild(0).GetComponent<Image>().sprite.name);
                GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
            });
        }

        //bullets
        foreach (Transform child in go.transform.Find("carousel/page1/w_Scroll View/Viewport/Content").transform)
        {
            // Owned rows lose their second child and open the info dialog; rows not found in the
            // owned list open the purchase dialog.
            bool result = false;
            string fullName = child.GetChild(0).GetComponent<Image>().sprite.name;
            // Strips the 7-character prefix from the sprite name, e.g. "bullet_1" gives "1", the
            // form stored in the "weps" list.
            string name = fullName.Substring(7, fullName.Length - 7);
            foreach (string w in weps)
                if (name.Equals(w))
                {
                    result = true;
                    break;
                }

            if (result)
            {
                Destroy(child.GetChild(1).gameObject);

                child.GetComponent<Button>().onClick.AddListener(delegate() {
                    showWeaponInfo(name, fullName);
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
                });
            }
            else
            {
                child.GetComponent<Button>().onClick.AddListener(delegate () {
                    buyWeapon(name, fullName);
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
                });
            }
        }

        //parachutes
        foreach (Transform child in go.transform.Find("carousel/page2/p_Scroll View/Viewport/Content").transform)
        {
            bool result = false;
            string fullName = child.GetChild(0).GetComponent<Image>().sprite.name;
            // Same ownership check for parachutes with a 10-character prefix, e.g. "parachute_2"
            // gives "2".
            string name = fullName.Substring(10, fullName.Length - 10);
            foreach (string w in pchutes)
                if (name.Equals(w))
                {
                    result = true;
                    break;
                }

            if (result)
            {
                Destroy(child.GetChild(1).gameObject);

                // b_parachute holds the selected parachute number, so the owned row whose number
                // equals it, including the default 0, is tinted through SetRGB(0.8f). int.Parse
                // throws if the sprite suffix is not a number.
                if (PlayerPrefs.GetInt("b_parachute") == int.Parse(name))
                {
                    Image im = child.GetComponent<Image>();
                    im.color = im.color.SetRGB(0.8f);
                }

                child.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    showParachuteInfo(name);
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
                });
            }
            else
            {
                child.GetComponent<Button>().onClick.AddListener(delegate () {
                    buyParachute(name);
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
                });
            }
        }
    }

    /// <summary>
    /// Opens the upgrade dialog for one bonus type at its current level. The code treats a
    /// getBonusAbility result of "Max" for the next level as no further upgrade, and a getBonusCost
    /// result of "0" as nothing left to buy. A purchase rebuilds both the profile and this dialog,
    /// so each level gets a fresh dialog.
    /// </summary>
    private void upgradeBonus(string type, string sprite)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UpgradeBonus");
        GameObject fullDialog = Instantiate(prefab, canv.transform, false);
        // Only the dialog child is scaled, not the full-screen root.
        fullDialog.transform.GetChild(0).localScale = new Vector3(Config.scaleY, Config.scaleY, 1);

        Transform dialog = fullDialog.transform.GetChild(0);

        Image bonus = dialog.transform.Find("bonus").GetComponent<Image>();
        bonus.sprite = Resources.Load<Sprite>("images/"+sprite);
        bonus.SetNativeSize();

        Transform btn_buy = dialog.transform.Find("btn_buy");

        Text desc = dialog.transform.Find("desc").GetComponent<Text>();

        // Starts as an empty action so the buy button always gets a listener; it is replaced only
        // when the purchase is allowed.
        UnityAction ua = delegate() {
        };

        int bonus_lvl = PlayerPrefs.GetInt("b_" + type);
        string val = Config.getBonusAbility(type, bonus_lvl);
        string next_val = Config.getBonusAbility(type, bonus_lvl + 1);

        float doval = 0.0f;

        if (next_val != "Max")
        {
            // Shows the gain of the next level, e.g. values "10" and "15" give doval 5 and the
            // label "+ 5". No culture is passed, so parsing uses the current culture's decimal
            // separator.
            doval = float.Parse(Config.getBonusAbility(type, bonus_lvl + 1), NumberStyles.Float) - float.Parse(Config.getBonusAbility(type, bonus_lvl), NumberStyles.Float);
            dialog.transform.Find("text_do").GetComponent<Text>().text = "+ " + doval.ToString();
        }
        else
        {
            // At max level the increase label is removed, and the button's first child, the price
            // text, is resized to 90 high and centred.
            Destroy(dialog.transform.Find("text_do").gameObject);
            btn_buy.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(btn_buy.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 90.0f);
            btn_buy.GetChild(0).transform.localPosition = Vector3.zero;
        }

        // Each numeric type has a separate text key for a zero value, tested on the formatted
        // string: a health value of 0.4 formats as "0" and picks onBuyHealth0.
        if (type.Equals("health"))
        {
            string strVal = float.Parse(val).ToString("0");
            if (strVal == "0")
                desc.text = LocalizationManager.Localize("Text.onBuyHealth0");
            else
                desc.text = LocalizationManager.Localize("Text.onBuyHealth", strVal);
        }
        else if (type.Equals("speed"))
        {
            string strVal = float.Parse(val).ToString("0.##");
            if (strVal == "0")
                desc.text = LocalizationManager.Localize("Text.onBuySpeed0");
            else
                desc.text = LocalizationManager.Localize("Text.onBuySpeed", strVal + "%");
        }
        else if (type.Equals("money"))
        {
            // 100 is subtracted before display, e.g. "125" shows "25%", while "100" gives "0" and
            // selects the zero text.
            string strVal = (float.Parse(val) - 100.0f).ToString("0.##");
            if (strVal == "0")
                desc.text = LocalizationManager.Localize("Text.onBuyMoneyMult0");
            else
                desc.text = LocalizationManager.Localize("Text.onBuyMoneyMult", strVal + "%");
        }
        else if (type.Equals("jump"))
        {
            int intVal = int.Parse(val);
            // The jump value is looked up in Config.jumpHeight and its index picks the text key; a
            // value not in the table leaves the prefab's text in place.
            for (int i = 0; i < Config.jumpHeight.Length; i++)
            {
                if (intVal == Config.jumpHeight[i])
                    desc.text = LocalizationManager.Localize("Text.onBuyJump" + i);
            }
        }
        else if (type.Equals("bullet"))
        {
            string strVal = float.Parse(val).ToString("0");
            if (strVal == "0")
                desc.text = LocalizationManager.Localize("Text.onBuyAmmo0");
            else
                desc.text = LocalizationManager.Localize("Text.onBuyAmmo", strVal);
        }
        else if (type.Equals("detector"))
        {
            int intVal = int.Parse(val);
            // Same index lookup against a fixed table: 20 gives onBuyTracker1, and any value not
            // listed leaves the text unchanged. int.Parse needs an integer string.
            int[] dArr = { 0, 20, 40, 60 };
            for (int i = 0; i < dArr.Length; i++)
            {
                if (intVal == dArr[i])
                    desc.text = LocalizationManager.Localize("Text.onBuyTracker" + i);
            }
        }

        // The cost is read for the current level. A cost of 0 disables the button just as a short
        // balance does.
        int cost = int.Parse(Config.getBonusCost(type, bonus_lvl));
        if (PlayerPrefs.GetInt("money") >= cost && cost!=0)
        {
            // Charges the cost and raises the level by one, or sets 1 if the key is missing. It
            // then destroys this dialog and the profile and builds both again, so level, cost and
            // balance are re-read.
            ua = delegate () {
                PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - cost);
                if (PlayerPrefs.HasKey("b_" + type))
                    PlayerPrefs.SetInt("b_" + type, PlayerPrefs.GetInt("b_" + type) + 1);
                else
                    PlayerPrefs.SetInt("b_" + type, 1);

                Destroy(fullDialog);
                Destroy(GameObject.Find("Canvas/Profile(Clone)"));
                showProfile();
                upgradeBonus(type, sprite);
            };
        }
        else
            btn_buy.GetComponent<Button>().interactable=false;

        // The price label shows "Max level" when the cost is "0".
        btn_buy.GetChild(0).GetComponent<Text>().text = Config.getBonusCost(type, bonus_lvl) != "0"? Config.getBonusCost(type, bonus_lvl):"Max level";
        // Sets the increase label again with at most two decimals, e.g. 0.3333 becomes "+ 0.33";
        // in the max case doval is still 0.
        dialog.transform.Find("text_do").GetComponent<Text>().text = "+ " + doval.ToString("0.##");
        // Listeners run in the order they are added, so PlayerPrefs.Save runs after ua has written
        // the new money and level.
        btn_buy.GetComponent<Button>().onClick.AddListener(ua);
        btn_buy.GetComponent<Button>().onClick.AddListener(delegate () {
            PlayerPrefs.Save();
            GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
        });

        dialog.Find("btn_back").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Destroy(fullDialog.gameObject);
            GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
        });
    }

    /// <summary>
    /// Stores the selected weapon by full sprite name, e.g. "bullet_3".
    /// </summary>
    private void setWeapon(string name)
    {
        PlayerPrefs.SetString("wep", name);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Toggles the selected parachute: a different number is selected, while the one already
    /// selected resets b_parachute to 0. With b_parachute 2, setParachute(2) stores 0 and
    /// setParachute(3) stores 3. Both paths save and rebuild the profile on page 1.
    /// </summary>
    private void setParachute(int name)
    {
        if (PlayerPrefs.GetInt("b_parachute") != name)
        {
            PlayerPrefs.SetInt("b_parachute", name);
            PlayerPrefs.Save();
            Destroy(GameObject.Find("Canvas/Profile(Clone)"));
            showProfile(1);
        }
        else
        {
            PlayerPrefs.SetInt("b_parachute", 0);
            PlayerPrefs.Save();
            Destroy(GameObject.Find("Canvas/Profile(Clone)"));
            showProfile(1);
        }
    }

    /// <summary>
    /// Purchase dialog for a weapon not yet owned. name is the numeric suffix used for the image,
    /// text key and "weps" entry, and fullName is the sprite name stored as the selected weapon.
    /// </summary>
    private void buyWeapon(string name, string fullName)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/BuyWep");
        GameObject fullDialog = Instantiate(prefab, canv.transform, false);
        fullDialog.transform.GetChild(0).localScale = new Vector3(Config.scaleY, Config.scaleY, 1);

        Transform dialog = fullDialog.transform.GetChild(0);

        Image wep = dialog.transform.Find("wep").GetComponent<Image>();
        wep.sprite = Resources.Load<Sprite>("images/bullet_" + name);
        wep.SetNativeSize();

        dialog.transform.Find("desc").GetComponent<Text>().text = LocalizationManager.Localize("Text.onBuyBullet" + name);

        dialog.transform.Find("btn_back").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Destroy(fullDialog.gameObject);
            GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
        });


        Transform btn_buy = dialog.transform.Find("btn_buy");

        // The cost string is both the price label and, through int.Parse, the amount compared and
        // charged; a non-numeric value would throw here.
        string txt = Config.getWeaponCost("bullet_" + name);
        btn_buy.GetChild(0).GetComponent<Text>().text = txt;

        Button btncomp = btn_buy.GetComponent<Button>();
        if (PlayerPrefs.GetInt("money") < int.Parse(txt))
        {
            btncomp.interactable = false;
        }
        else
        {
            btncomp.onClick.AddListener(delegate () {
                // Disabling the button first stops a second click in the same dialog from charging
                // again. After charging and appending to the owned list, the profile is rebuilt
                // and the new weapon becomes the selected one.
                btncomp.interactable = false;
                PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - int.Parse(txt));
                PlayerPrefs.SetString("weps", PlayerPrefs.GetString("weps") + ";" + name);
                PlayerPrefs.Save();

                Destroy(GameObject.Find("Canvas/Profile(Clone)"));
                showProfile();
                Destroy(fullDialog.gameObject);
                GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
                setWeapon(fullName);
            });
        }
    }

    /// <summary>
    /// Info dialog for an owned weapon, built from the same BuyWep prefab: the price child is
    /// destroyed and the second child is relabelled "OK". Pressing OK selects the weapon.
    /// </summary>
    private void showWeaponInfo(string name, string fullName)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/BuyWep");
        GameObject fullDialog = Instantiate(prefab, canv.transform, false);
        fullDialog.transform.GetChild(0).localScale = new Vector3(Config.scaleY, Config.scaleY, 1);

        Transform dialog = fullDialog.transform.GetChild(0);

        Image wep = dialog.transform.Find("wep").GetComponent<Image>();
        wep.sprite = Resources.Load<Sprite>("images/bullet_" + name);
        wep.SetNativeSize();

        dialog.transform.Find("desc").GetComponent<Text>().text = LocalizationManager.Localize("Text.onBuyBullet" + name);

        dialog.transform.Find("btn_back").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Destroy(fullDialog.gameObject);
            GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
        });


        Transform btn_buy = dialog.transform.Find("btn_buy");

        btn_buy.GetChild(1).GetComponent<Text>().text = "OK";
        Destroy(btn_buy.GetChild(0).gameObject);

        Button btncomp = btn_buy.GetComponent<Button>();
        btncomp.onClick.AddListener(delegate () {
            btncomp.interactable = false;
            
            // Adds the weapon only if it is missing; IndexOf compares whole entries, so "1" does
            // not match "12".
            if (System.Array.IndexOf(PlayerPrefs.GetString("weps").Split(';'), name) < 0)
                PlayerPrefs.SetString("weps", PlayerPrefs.GetString("weps") + ";" + name);
            PlayerPrefs.Save();

            Destroy(GameObject.Find("Canvas/Profile(Clone)"));
            showProfile();
            Destroy(fullDialog.gameObject);
            GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
            setWeapon(fullName);
        });
    }

    /// <summary>
    /// Parachute version of buyWeapon. The image is shrunk to 0.15 scale after SetNativeSize, and
    /// after buying the profile opens on page 1 and the new parachute is selected through
    /// setParachute.
    /// </summary>
    private void buyParachute(string name)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/BuyWep");
        GameObject fullDialog = Instantiate(prefab, canv.transform, false);
        fullDialog.transform.GetChild(0).localScale = new Vector3(Config.scaleY, Config.scaleY, 1);

        Transform dialog = fullDialog.transform.GetChild(0);

        Image wep = dialog.transform.Find("wep").GetComponent<Image>();
        wep.sprite = Resources.Load<Sprite>("images/parachute_" + name);
        wep.SetNativeSize();
        wep.transform.localScale = new Vector3(0.15f, 0.15f, 1);

        dialog.transform.Find("desc").GetComponent<Text>().text = LocalizationManager.Localize("Text.onBuyParachute" + name);

        dialog.transform.Find("btn_back").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Destroy(fullDialog.gameObject);
            GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
        });


        Transform btn_buy = dialog.transform.Find("btn_buy");

        string txt = Config.getParachuteCost("parachute_"+name);
        btn_buy.GetChild(0).GetComponent<Text>().text = txt;

        Button btncomp = btn_buy.GetComponent<Button>();
        if (PlayerPrefs.GetInt("money") < int.Parse(txt))
        {
            btncomp.interactable = false;
        }
        else
        {
            btncomp.onClick.AddListener(delegate () {
                btncomp.interactable = false;
                PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - int.Parse(txt));
                PlayerPrefs.SetString("parachutes", PlayerPrefs.GetString("parachutes") + ";" + name);
                PlayerPrefs.Save();

                Destroy(GameObject.Find("Canvas/Profile(Clone)"));
                showProfile(1);
                Destroy(fullDialog.gameObject);
                GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
                // setParachute rebuilds the profile a second time, so the highlight shows the new
                // selection.
                setParachute(int.Parse(name));
            });
        }
    }

    /// <summary>
    /// Info dialog for an owned parachute. Because setParachute toggles, pressing OK on the
    /// parachute already selected clears the selection to 0.
    /// </summary>
    private void showParachuteInfo(string name)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/BuyWep");
        GameObject fullDialog = Instantiate(prefab, canv.transform, false);
        fullDialog.transform.GetChild(0).localScale = new Vector3(Config.scaleY, Config.scaleY, 1);

        Transform dialog = fullDialog.transform.GetChild(0);

        Image wep = dialog.transform.Find("wep").GetComponent<Image>();
        wep.sprite = Resources.Load<Sprite>("images/parachute_" + name);
        wep.SetNativeSize();
        wep.transform.localScale = new Vector3(0.15f, 0.15f, 1);

        dialog.transform.Find("desc").GetComponent<Text>().text = LocalizationManager.Localize("Text.onBuyParachute" + name);

        dialog.transform.Find("btn_back").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Destroy(fullDialog.gameObject);
            GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
        });


        Transform btn_buy = dialog.transform.Find("btn_buy");

        btn_buy.GetChild(1).GetComponent<Text>().text = "OK";
        Destroy(btn_buy.GetChild(0).gameObject);

        Button btncomp = btn_buy.GetComponent<Button>();
        btncomp.onClick.AddListener(delegate () {
            btncomp.interactable = false;

            if (System.Array.IndexOf(PlayerPrefs.GetString("parachutes").Split(';'), name) < 0)
                PlayerPrefs.SetString("parachutes", PlayerPrefs.GetString("parachutes") + ";" + name);
            PlayerPrefs.Save();

            Destroy(GameObject.Find("Canvas/Profile(Clone)"));
            showProfile(1);
            Destroy(fullDialog.gameObject);
            GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
            setParachute(int.Parse(name));
        });
    }

    /// <summary>
    /// Shows the level map. Levels up to the stored "lvl" value, or 1 when the key is absent, are
    /// playable; the one equal to it gets an arrow, and the map scrolls to it.
    /// </summary>
    private void showLevels()
    {
        // 1.0 makes the canvas scale by screen height while the level map is open; back restores
        // the menu's value.
        float menuMatch = canv.GetComponent<CanvasScaler>().matchWidthOrHeight;
        canv.GetComponent<CanvasScaler>().matchWidthOrHeight = 1.0f;

        int lastLvl = 1;
        if (PlayerPrefs.HasKey("lvl"))
            lastLvl = PlayerPrefs.GetInt("lvl");

        GameObject prefab = Resources.Load<GameObject>("Prefabs/Levels");
        GameObject go = Instantiate(prefab, canv.transform, false);

        go.transform.Find("btn_back").GetComponent<Button>().onClick.AddListener(delegate () {
            Destroy(go.gameObject);
            mainMenu();
            GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
            canv.GetComponent<CanvasScaler>().matchWidthOrHeight = menuMatch;
        });

		GameObject currentLevel=null;
		
        Transform levs = go.transform.Find("Scroll View/Viewport/Content/levels");
        // Every button starts disabled. Only children whose Text parses as an integer in invariant
        // culture and is at most lastLvl are enabled, so a child with other text stays disabled
        // and unstyled.
        for (int i = 0; i < levs.childCount; i++)
        {
            Transform lev = levs.GetChild(i);

            Button but = lev.GetComponent<Button>();
			
            string lev_text = lev.Find("Text").GetComponent<Text>().text;

            int num = 0;
			but.interactable = false;
            if (int.TryParse(lev_text, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out num))
            {
                if (num <= lastLvl)
                {
                    // The stored rating is 0 when absent, so no star is lit.
                    // GetComponentInChildren<Transform> returns the stars object's own Transform,
                    // and iterating it visits its direct children. Each child's last name
                    // character is its star number, so a rating of 2 lights the stars ending in 1
                    // and 2; a non-digit last character throws.
                    int calif = PlayerPrefs.GetInt("lvl_" + num);
                    foreach (Transform tr1 in lev.Find("stars").GetComponentInChildren<Transform>())
                    {
                        char c = tr1.name[tr1.name.Length - 1];
                        if (int.Parse(c.ToString()) <= calif)
                        {
                            tr1.GetComponent<Image>().color = Color.white;
                        }
                    }

                    but.interactable = true;

                    but.onClick.AddListener(delegate ()
                    {
                        setLevel(lev_text);
                        GetComponent<SoundManager>().playSound(SoundConfig.btnClick);
                    });

                    // Only the level equal to lastLvl gets the arrow and is remembered for
                    // scrolling.
                    if (num == lastLvl)
                    {
                        createArrow(lev.gameObject);
						currentLevel = lev.gameObject;
                    }
                }else
                {
                    // Locked level: GetComponentInChildren<Transform> again yields lev itself, so
                    // its direct children whose names start with "step" are greyed to 0.6.
                    foreach (Transform tr1 in lev.GetComponentInChildren<Transform>())
                    {
                        if (tr1.name.StartsWith("step"))
                        {
                            tr1.GetComponent<Image>().color = new Color(0.6F, 0.6F, 0.6F, 1);
                        }
                    }
                }
            }
        }
		
		if (currentLevel!=null){
			Transform scr = go.transform.Find("Scroll View/Viewport/Content");
			
			StartCoroutine(scrollToMapObject(scr,currentLevel.transform));
		}
    }
	
	/// <summary>
	/// Yields once so the Scroller on the content is asked to scroll to the level a frame after the
	/// map was instantiated.
	/// </summary>
	IEnumerator scrollToMapObject(Transform scr,Transform cLevel){
		yield return null;
		scr.GetComponent<Scroller>().scrollToCurrent(cLevel.transform,true);
	}

    /// <summary>
    /// Adds an animated arrow image as a child of the level button. AddComponent&lt;Image&gt;
    /// brings a RectTransform with it, which is why GetComponent&lt;RectTransform&gt; finds one.
    /// </summary>
    private void createArrow(GameObject parent)
    {
        GameObject go = new GameObject("arrow");

        Image imComp = go.AddComponent<Image>();
        imComp.sprite = Resources.Load<Sprite>("images/green_arrow");
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(54.7f, 117.2f);

        Animator animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animations/UI/arrow");
        animator.Play(0, 0);

        go.transform.SetParent(parent.transform);
    }

    /// <summary>
    /// Loads the scene named "level" plus the button text, e.g. "3" loads level3.
    /// </summary>
    private void setLevel(string lvl)
    {
        SceneManager.LoadScene("level" + lvl);
    }

    /// <summary>
    /// When Main.windowBack() returns false outside the editor, a back press within 3 seconds of
    /// the last toast quits; any other press shows a toast. With a toast at 10.0, a press at 12.5
    /// gives 10 - (12.5 - 3) = 0.5, which is 0 or more, so the app quits. A press at 13.5 gives
    /// -0.5 and shows a new toast.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
		{
            if (!Main.windowBack() && !Application.isEditor)
            {
                if ((this.lastBackClick - (Time.time - 3.0F)) >= 0)
                {
                    Application.Quit();
                }
                else
                {
                    // Display a toast
                    AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                    if (unityActivity != null)
                    {
                        var toastClass = new AndroidJavaClass("android.widget.Toast");
                        // The toast is built and shown inside runOnUiThread, so it runs on the
                        // activity's UI thread; the duration argument 0 is Toast.LENGTH_SHORT.
                        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                        {
                            toastClass.CallStatic<AndroidJavaObject>("makeText", new object[3] {
                                unityActivity, "Press back again to close the app.", 0
                            }).Call("show");
                        }));

                        // The timestamp is updated only when the activity was found, so without an
                        // activity the quit window never opens.
                        this.lastBackClick = Time.time;
                    }
                }
            }
		}
	}
}
