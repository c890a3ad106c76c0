/*
 * Holds the game's static tuning data and derives values from it: screen-to-canvas scale factors,
 * prices for bullet and parachute items keyed by sprite name, and per-level upgrade costs and
 * effects. setCost must run before getWeaponCost or getParachuteCost, because those read the
 * dictionary it fills. getBonusAbility calls getBonusCost to detect a maxed level. getBonusStats
 * turns the saved PlayerPrefs levels ("b_health", "b_speed" and the rest) into a Bonuses object by
 * parsing those ability strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Config
{
    /// <summary>
    /// Read from Camera.main once, when Config's static fields are initialised, so later camera
    /// changes are not seen. Both values are half-extents in world units: orthographicSize is half
    /// the view height, and aspect times it is half the width.
    /// </summary>
    public static float camHei = Camera.main.orthographicSize;
    public static float camWid = Camera.main.aspect * Camera.main.orthographicSize;

    public static float canvScaleX = 1, canvScaleY = 1;
    /// <summary>
    /// Reference canvas size; setScale divides the live canvas size by these.
    /// </summary>
    public static float width = 932, height = 625;
    public static float scaleX = 1, scaleY = 1;

    /// <summary>
    /// Prefers the MainMenu's canvas and falls back to the object named "Canvas". Example: a
    /// 1864×1250 canvas gives scaleX = scaleY = 2. Both canvScale values are then divided by
    /// scaleY.
    /// </summary>
    public static void setScale()
    {
        RectTransform canv = null;
        if (GameObject.FindObjectOfType<MainMenu>())
        {
            canv = GameObject.FindObjectOfType<MainMenu>().canv.GetComponent<RectTransform>();
        }
        else
        {
            canv = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        float newWidth = canv.sizeDelta.x;
        float newHeight = canv.sizeDelta.y;
        scaleX = newWidth / width;
        scaleY = newHeight / height;

        canvScaleX = (camWid / width) / scaleY;
        canvScaleY = (camHei / height) / scaleY;
    }


    public static string[] languages = { "EN", "RU", "CN", "JP", "VN", "PA", "PT", "ES" };
    private static Dictionary<string, string> costs = new Dictionary<string, string>();
    /// <summary>
    /// Jump height per jump level. Its length also sets the jump level cap in getBonusCost (Length
    /// - 1 = 3).
    /// </summary>
    public static float[] jumpHeight = { 7, 8, 9, 10 };
    /// <summary>
    /// setCost reads entry cnt - 1 for sprite images/bullet_cnt, so bullet_2 costs 50.
    /// </summary>
    private static int[] bulletValue = { 0, 50, 300, 700, 1800, 3000 };
    private static int[] parachuteValue = { 50, 300, 700 };

    public static BulletSpecs[] bulletSpecs = new BulletSpecs[]{
        new BulletSpecs().setSpeed(0.1f).setDamage(1),
        new BulletSpecs().setSpeed(0.12f).setDamage(2),
        new BulletSpecs().setSpeed(0.12f).setDamage(3),
        new BulletSpecs().setSpeed(0.13f).setDamage(4),
        new BulletSpecs().setSpeed(0.14f).setDamage(5),
        new BulletSpecs().setSpeed(0.2f).setDamage(6), };

    public static ParachuteSpecs[] parachuteSpecs = new ParachuteSpecs[]{
        new ParachuteSpecs().setActivateSpeed(-9999f).setFloatSpeed(0f).setSlowdownSpeed(0f).setspeedBoost(0),
        new ParachuteSpecs().setActivateSpeed(-6f).setFloatSpeed(-3f).setSlowdownSpeed(0.2f).setspeedBoost(0.2f),
        new ParachuteSpecs().setActivateSpeed(-5f).setFloatSpeed(-2.5f).setSlowdownSpeed(0.2f).setspeedBoost(0.5f),
        new ParachuteSpecs().setActivateSpeed(-4f).setFloatSpeed(-2f).setSlowdownSpeed(0.25f).setspeedBoost(2f),
    };

    /// <summary>
    /// Fills costs from sprites found under Resources, counting up until a load returns null.
    /// Bullets start at bullet_2 and parachutes at parachute_1, and the key is the sprite's name,
    /// not its path. An exception from Add ends that loop and keeps the entries added so far. This
    /// happens on a key already present, as on a second run, or when the count runs past a value
    /// table.
    /// </summary>
    public static void setCost()
    {
        int cnt = 2;
        while (cnt != 0)
        {
            Sprite spr = Resources.Load<Sprite>("images/bullet_" + cnt);
            if (spr)
            {
                try
                {
                    costs.Add(spr.name, bulletValue[cnt - 1] + "");
                }
                catch (Exception)
                {
                    break;
                }
                cnt++;
            }
            else
            {
                cnt = 0;
            }
        }
        cnt = 1;
        while (cnt != 0)
        {
            Sprite spr = Resources.Load<Sprite>("images/parachute_" + cnt);
            if (spr)
            {
                try
                {
                    costs.Add(spr.name, parachuteValue[cnt - 1] + "");
                }
                catch (Exception)
                {
                    break;
                }
                cnt++;
            }
            else
            {
                cnt = 0;
            }
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a key that setCost did not add. Both getters read the same
    /// dictionary.
    /// </summary>
    public static string getWeaponCost(string key)
    {
        return costs[key];
    }
    public static string getParachuteCost(string key)
    {
        return costs[key];
    }

    /// <summary>
    /// Returns "0" as the marker for a maxed level. Default formula: lvl 5 gives 2 + 10^1.4 ≈
    /// 27.12, truncated to 27, and negative levels count as 0. Health and bullet scale the level by
    /// 10, so lvl 1 gives 100 + 20^1.4 ≈ 166. Unknown keys fall through with the default formula.
    /// </summary>
    public static string getBonusCost(string key, int lvl)
    {
        int cost = (int)(2 + Mathf.Pow(2 * Mathf.Max(lvl, 0), 1.4f));
        if (key.Equals("speed"))
        {
            if (lvl >= 150) { return "0"; }
        }
        else if (key.Equals("health"))
        {
            if (lvl >= 10) { return "0"; }
            cost = (int)(100 + Mathf.Pow(2 * Mathf.Max(lvl * 10, 0), 1.4f));
        }
        else if (key.Equals("money"))
        {
            if (lvl >= 10000) { return "0"; }
        }
        else if (key.Equals("jump"))
        {
            // The cap is jumpHeight.Length - 1 = 3, so levels 0, 1 and 2 cost 155, 260 and 520.
            if (lvl >= jumpHeight.Length - 1) { return "0"; }
            cost = lvl == 1 ? 260 : lvl == 0 ? 155 : 520;
        }
        else if (key.Equals("bullet"))
        {
            if (lvl >= 10) { return "0"; }
            cost = (int)(100 + Mathf.Pow(2 * Mathf.Max(lvl * 10, 0), 1.4f));
        }
        else if (key.Equals("detector"))
        {
            if (lvl >= 3) { return "0"; }
            cost = lvl == 1 ? 250 : lvl == 0 ? 150 : 500;
        }

        return cost + "";
    }
    /// <summary>
    /// A level shows "Max" when the level below it already costs "0", so the top stored level still
    /// shows its value. For example, jump level 3 gives jumpHeight[3] = 10 and level 4 gives "Max".
    /// Money level 3 gives 130, detector level 2 gives 40, and an unknown key gives an empty
    /// string.
    /// </summary>
    public static string getBonusAbility(string key, int lvl)
    {
        string ability = "";

        if (getBonusCost(key, lvl - 1) == "0")
        {
            return "Max";
        }

        if (key.Equals("speed"))
        {
            ability = (lvl * 0.01f).ToString();
        }
        else if (key.Equals("health"))
        {
            ability = lvl.ToString();
        }
        else if (key.Equals("money"))
        {
            ability = Mathf.Floor(100 + lvl * 10).ToString();
        }
        else if (key.Equals("jump"))
        {
            ability = jumpHeight[lvl].ToString();
        }
        else if (key.Equals("bullet"))
        {
            ability = lvl.ToString();
        }
        else if (key.Equals("detector"))
        {
            ability = lvl == 0 ? 0 + "" : (lvl * 20).ToString();
        }

        return ability + "";
    }

    /// <summary>
    /// Every parse needs a number, so each saved level must stay below the one where
    /// getBonusAbility returns "Max" or an empty string. Missing prefs read as level 0, and the
    /// parachute level is stored as it is.
    /// </summary>
    public static Bonuses getBonusStats()
    {
        return new Bonuses().setHealth(System.Int32.Parse(getBonusAbility("health", PlayerPrefs.GetInt("b_health"))))
                            .setSpeed(System.Single.Parse(getBonusAbility("speed", PlayerPrefs.GetInt("b_speed"))))
                            .setMoney(System.Int32.Parse(getBonusAbility("money", PlayerPrefs.GetInt("b_money"))))
                            .setJump(System.Single.Parse(getBonusAbility("jump", PlayerPrefs.GetInt("b_jump"))))
                            .setBullets(System.Int32.Parse(getBonusAbility("bullet", PlayerPrefs.GetInt("b_bullet"))))
                            .setDetector(System.Int32.Parse(getBonusAbility("detector", PlayerPrefs.GetInt("b_detector"))))
                            .setParachute(PlayerPrefs.GetInt("b_parachute"));
    }


}
