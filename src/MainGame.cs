/*
 * Runs one level scene: Start builds the HUD, sets physics layer rules and counts the money
 * pickups and enemies, then the finish, game-over and pause windows are built from prefabs under
 * the canvas with button listeners. Pausing is done only through Time.timeScale, and Update reads
 * a value other than 1 as a sign that a window is open. At the finish, saveData stores money and
 * level progress, then the counts taken in Start are compared with what is left to get the
 * percentages, the score and the stars. Level numbers come from the characters after the first
 * five of the active scene's name.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainGame : MonoBehaviour {
    public Canvas canvas;
    /// <summary>
    /// Set once in Start from the children of "enemies" and later compared with the count still
    /// there at the finish.
    /// </summary>
    int enemiesAmmount;
    /// <summary>
    /// Number of "money" pickups under pickups/Grid when the level starts, not the money the player
    /// holds.
    /// </summary>
    int moneyAmmount;

    // Start is called before the first frame update
    void Start() {
        // Time.timeScale is global and stays set across scene loads, so a scene reached from a
        // paused window would start frozen without this.
        unPause();

        Transform btnContainer = GameObject.Find("Canvas/").transform;
        // GetInt returns 0 for a missing key, so only the value 1 picks the right-hand button
        // layout; every other value, including unset, gets the left one.
        if(PlayerPrefs.GetInt("controls") == 1) {
            var btnContainerPrefab = Resources.Load<GameObject>("Prefabs/move buttons R");
            GameObject btnContainerObj = Instantiate(btnContainerPrefab);
            btnContainerObj.transform.SetParent(btnContainer.transform, false);
        } else {
            var btnContainerPrefab = Resources.Load<GameObject>("Prefabs/move buttons L");
            GameObject btnContainerObj = Instantiate(btnContainerPrefab);
            btnContainerObj.transform.SetParent(btnContainer.transform, false);
        }

        GameObject timer = Instantiate(Resources.Load<GameObject>("Prefabs/timer"));
        timer.transform.position = new Vector3(0, -54, 0);
        // With worldPositionStays false, the position set above becomes the local offset under the
        // top bar.
        timer.transform.SetParent(GameObject.Find("Canvas/top bar/").transform, false);
        timer.name = "timer";
        timer.transform.GetChild(0).gameObject.SetActive(false);

        gameObject.AddComponent<SoundManager>().loadSounds();

        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();

        // Must run before any window is opened, because all of them read Config.scaleY for their
        // scale.
        Config.setScale();

        Application.targetFrameRate = 60;

        Physics2D.IgnoreLayerCollision(0, 9, true);
        Physics2D.IgnoreLayerCollision(9, 9, false);
        Physics2D.IgnoreLayerCollision(15, 9, false);
        Physics2D.IgnoreLayerCollision(8, 12, true); //enemy bullet
        Physics2D.IgnoreLayerCollision(9, 12, true); //player bullet
        Physics2D.IgnoreLayerCollision(12, 12, true); //border bullet
        Physics2D.IgnoreLayerCollision(10, 13, true); //bonus pickup
        Physics2D.IgnoreLayerCollision(8, 13, true);  //enemy pickup
        Physics2D.IgnoreLayerCollision(9, 13, true); //player pickup
        Physics2D.IgnoreLayerCollision(12, 13, true); //border pickup
        Physics2D.IgnoreLayerCollision(15, 15, true); //material collision
        Physics2D.IgnoreLayerCollision(12, 15, true);//Border material collision
        // Layer 14 ignores layers 0 to 12, which includes 9.
        for(int l = 0; l < 13; l++) {
            Physics2D.IgnoreLayerCollision(14, l, true);//enemy material collision
        }
        // Must follow the loop, because the loop has just turned off the 14–9 collision that this
        // line turns back on.
        Physics2D.IgnoreLayerCollision(14, 9, false);//player-enemy collision

        setBulletTexture();

        GetComponent<SoundManager>().playSound(SoundConfig.gameMusic, true);

        // Baseline count: at the finish, the money pickups still present are counted again and the
        // difference is what was picked up.
        foreach(Transform pickup in GameObject.Find("pickups/Grid").transform) {
            if(pickup.name.StartsWith("money")) {
                moneyAmmount++;
            }
        }
        enemiesAmmount = GameObject.Find("enemies").transform.childCount;
    }

    void setBulletTexture() {

        //set weapon
        var sprite = Resources.Load<Sprite>("images/" + PlayerPrefs.GetString("wep"));
        foreach(Transform pickup in GameObject.Find("pickups/Grid").transform) {
            if(pickup.name.StartsWith("bul")) {
                pickup.GetComponent<SpriteRenderer>().sprite = sprite;
            }
        }
        var image_bullets = GameObject.Find("Canvas/top bar/bullets/Image").GetComponent<Image>();
        image_bullets.sprite = sprite;
        image_bullets.SetNativeSize();
    }

    public void removeSpeedBoosts() {
        foreach(Transform pickup in GameObject.Find("pickups/Grid").transform) {
            if(pickup.name.StartsWith("boots")) {
                Destroy(pickup.gameObject);
            }
        }
    }

    public void finish() {
        // Clears the HUD and any open window, so the finish window is the only thing left on the
        // canvas.
        foreach(Transform child in canvas.transform) {
            Destroy(child.gameObject);
        }
        openFinishWindow();
    }

    void openFinishWindow() {

        GetComponent<SoundManager>().playSound(SoundConfig.winMusic, true);

        // Adds User.money to the stored total before the window is built, so the ad reward below
        // adds to money that is already saved.
        saveData();

        var prefab = Resources.Load<GameObject>("Prefabs/Finish");
        var go = Instantiate(prefab, canvas.transform, false);
        go.transform.localScale = new Vector3(Config.scaleY, Config.scaleY, 1);

        Text moneyText = go.transform.Find("money/text").GetComponent<Text>();
        int moneyCollected = (int) Mathf.Round(FindObjectOfType<User>().money);
        int mct = moneyCollected;
        moneyText.changeTextToInt(0, mct);

        go.transform.Find("btn_ad/text").GetComponent<Text>().text = "+" + mct.ToString();
        go.transform.Find("btn_ad").GetComponent<Button>().onClick.AddListener(() => {
            FindObjectOfType<AdManadger>().RunAd(AdRewards.money2x, () => {
                Debug.Log("bp" + Time.timeScale);
                unPause();
                Debug.Log("bpn" + Time.timeScale);
                // The first argument is read before the compound assignment, so each reward
                // animates from the old total to the new one. For example, with 10 collected the
                // text goes from 10 to 20, and a second reward goes from 20 to 30.
                moneyText.changeTextToInt(mct, mct += moneyCollected);
                PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + moneyCollected);
            });
        });

        int score = -1;
        foreach(Transform child in go.transform) {
            if(child.name.Equals("btn_next")) {
                // For a scene named "level15", Substring(5) gives "15", so the last level's next
                // button reads "Ok". nextLevel then falls back to the menu.
                if(int.Parse(SceneManager.GetActiveScene().name.Substring(5, SceneManager.GetActiveScene().name.Length - 5)) == 15) {
                    child.Find("text").GetComponent<Text>().text = "Ok";
                }
                child.GetComponent<Button>().onClick.AddListener(() => {
                    nextLevel();
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick, false);
                });
            } else if(child.name.Equals("btn_menu")) {
                child.GetComponent<Button>().onClick.AddListener(() => {
                    menu();
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick, false);
                });
            } else if(child.name.Equals("collectables")) {
                float i = 0;
                foreach(Transform child2 in child) {
                    // Children other than moneyPrc and killedPrc keep 0 and still pull the score
                    // down.
                    int perc = 0;
                    if(child2.name.Equals("moneyPrc")) {
                        int collected = 0;
                        foreach(Transform pickup in GameObject.Find("pickups/Grid").transform) {
                            if(pickup.name.StartsWith("money")) {
                                collected++;
                            }
                        }
                        // The loop counts the money pickups still in the grid. For example, 10 at
                        // start and 3 left gives (10-3)/10 = 0.7, which is 70%. Min caps the value
                        // at 100.
                        perc = (int) (Mathf.Min(((float) moneyAmmount - collected) / moneyAmmount, 1) * 100);
                    } else if(child2.name.Equals("killedPrc")) {
                        perc = (int) (Mathf.Min(((float) enemiesAmmount - GameObject.Find("enemies").transform.childCount) / enemiesAmmount, 1) * 100);
                    }
                    // This is a running average, not a mean, so later entries weigh more. For
                    // example, 100 then 40 gives 70. With only one entry, the score equals that
                    // entry.
                    score = (int) (score == -1 ? perc : ((float) score + perc) / 2);
                    var percText = child2.Find("value").GetComponent<Text>();

                    if(perc == 100) {
                        percText.color = new Color(0.001513351f, 0.5686275f, 0f);
                    } else if(perc >= 50) {
                        percText.color = new Color(0.9202495f, 1f, 0.0235849f);
                    } else {
                        percText.color = new Color(0.7264151f, 0f, 0.03569394f);
                    }

                    percText.text = string.Format("- {0}%", perc);
                    // Children are staggered by 0.5 each through i, with "@" in the format taking
                    // the number.
                    percText.changeTextToInt(0, perc, 1, i, "- @%");
                    i += 0.5f;
                }
            }
        }
        // star_1 always pops. star_2 pops after 0.8 s if the score is at least 50, and star_3 pops
        // after 1.6 s only at a full 100, which matches the star count saved below.
        foreach(Transform star in go.transform.Find("stars").transform) {
            if(star.name.Equals("star_1")) {
                star.GetComponent<Animator>().SetTrigger("pop");
            } else if(star.name.Equals("star_2")) {
                if(score >= 50) {
                    StartCoroutine(Timeout.set(() => {
                        star.GetComponent<Animator>().SetTrigger("pop");
                    }, 0.8f));
                }
            } else if(star.name.Equals("star_3")) {
                if(score == 100) {
                    StartCoroutine(Timeout.set(() => {
                        star.GetComponent<Animator>().SetTrigger("pop");
                    }, 1.6f));
                }
            }
        }

        int stars = 0;
        if(score == 100) {
            stars = 3;
        } else if(score >= 50) {
            stars = 2;
        } else {
            stars = 1;
        }
        string key = "lvl_" + int.Parse(SceneManager.GetActiveScene().name.Substring(5, SceneManager.GetActiveScene().name.Length - 5)).ToString();
        // The saved star count for a level only goes up; a weaker replay leaves the best result in
        // place.
        if(!PlayerPrefs.HasKey(key)) {
            PlayerPrefs.SetInt(key, stars);
        } else {
            if(PlayerPrefs.GetInt(key) < stars) {
                PlayerPrefs.SetInt(key, stars);
            }
        }
    }

    public void openPauseWindow() {
        GetComponent<SoundManager>().playSound(SoundConfig.mainMenuMusic, true);

        var prefab = Resources.Load<GameObject>("Prefabs/Pause");
        var go = Instantiate(prefab, GameObject.Find("Canvas").transform, false);
        // Only the first child is scaled, which leaves the root, and whatever it stretches over
        // the canvas, at its prefab size.
        go.transform.GetChild(0).localScale = new Vector3(Config.scaleY, Config.scaleY, 1);

        foreach(Transform child in go.transform.GetChild(0).transform) {
            if(child.name.Equals("btn_exit")) {
                child.GetComponent<Button>().onClick.AddListener(() => {
                    // Time is restored before loading the menu, because timeScale would otherwise
                    // carry over into it.
                    unPause();
                    menu();
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick, false);

                });
            } else if(child.name.Equals("btn_back")) {
                child.GetComponent<Button>().onClick.AddListener(() => {
                    // Removing the window and setting timeScale back to 1 also makes Update treat
                    // the next Escape as a new pause.
                    Destroy(go);
                    unPause();
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick, false);
                    GetComponent<SoundManager>().playSound(SoundConfig.gameMusic, true);
                });
            }
        }
    }

    private void nextLevel() {
        // Loads "level" plus the next number if a scene of that name can be loaded. For example,
        // level4 goes to level5, and otherwise the menu is loaded.
        if(Application.CanStreamedLevelBeLoaded("level" + (int.Parse(SceneManager.GetActiveScene().name.Substring(5, SceneManager.GetActiveScene().name.Length - 5)) + 1).ToString())) {
            SceneManager.LoadScene("level" + (int.Parse(SceneManager.GetActiveScene().name.Substring(5, SceneManager.GetActiveScene().name.Length - 5)) + 1).ToString());
        } else {
            menu();
        }

    }
    private void again() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    private void menu() {
        SceneManager.LoadScene("MainMenu");
    }

    public void openGameOverWindow() {
        // Freezes the level under the window. Each button then sets timeScale back to 1, either
        // before leaving or on revive.
        pause();
        GetComponent<SoundManager>().playSound(SoundConfig.loseMusic, true);

        var prefab = Resources.Load<GameObject>("Prefabs/GameOver");
        var go = Instantiate(prefab, canvas.transform, false);
        go.transform.localScale = new Vector3(Config.scaleY, Config.scaleY, 1);
        foreach(Transform child in go.transform) {
            if(child.name.Equals("btn_again")) {
                child.GetComponent<Button>().onClick.AddListener(() => {
                    again();
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick, false);
                    unPause();
                });
            } else if(child.name.Equals("btn_menu")) {
                child.GetComponent<Button>().onClick.AddListener(() => {
                    menu();
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick, false);
                    unPause();
                });
            } else if(child.name.Equals("btn_revive")) {
                child.GetComponent<Button>().onClick.AddListener(() => {
                    GetComponent<SoundManager>().playSound(SoundConfig.btnClick, false);
                    // The window is removed and play resumes only in the callback given to RunAd.
                    FindObjectOfType<AdManadger>().RunAd(AdRewards.revive, () => {
                        Destroy(go.gameObject);
                        GetComponent<SoundManager>().playSound(SoundConfig.gameMusic, true);
                        unPause();
                    });
                });
            }
        }
    }

    public void saveData() {
        User u = FindObjectOfType<User>();
        // When no money is stored yet, only u.money is used. Otherwise it is added to the stored
        // value, and the sum is rounded to an int.
        PlayerPrefs.SetInt("money", (int) Mathf.Round(PlayerPrefs.HasKey("money") ? PlayerPrefs.GetInt("money") + u.money : u.money));
        int currentLvl = int.Parse(SceneManager.GetActiveScene().name.Substring(5, SceneManager.GetActiveScene().name.Length - 5));
        int lastLvl = PlayerPrefs.GetInt("lvl");
        // Progress only moves forward. Finishing level 3 with a stored 3 saves 4, while replaying
        // level 2 with a stored 4 keeps 4.
        PlayerPrefs.SetInt("lvl", currentLvl >= lastLvl ? currentLvl + 1 : lastLvl);
        PlayerPrefs.Save();
    }

    public void pause() {
        Time.timeScale = 0;
    }

    public void unPause() {
        Time.timeScale = 1;
    }

    // Update is called once per frame
    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            // Any timeScale other than 1, which in this class means a paused or game-over window,
            // hands Escape to Main.windowBack. Otherwise Escape opens the pause window.
            if(Time.timeScale != 1) {
                Main.windowBack();
            } else {
                pause();
                openPauseWindow();
            }
        }
    }
}
