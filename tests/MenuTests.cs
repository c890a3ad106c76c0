/*
 * Drives the menu scene through the GameTest helpers. A test may first seed PlayerPrefs, then
 * calls Start, feeds Run text commands (click, wait, slide, drag, key, focus) and checks the
 * hierarchy, the saved keys and the Engine state that result. Objects are reached by
 * slash-separated paths under Canvas, built from the prefix constants below, so renaming a cloned
 * prefab or a child breaks every path built from it. Coverage runs from first-start defaults
 * through the level map, the profile shop and its carousel, settings, language, rewarded ads and
 * the back key. Tests that change static state (the localization language, the SDK ad flag) put it
 * back in a finally block.
 */
using Assets.SimpleLocalization;
using com.apptutti.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Prefixes end in a slash so that a child name can be appended directly, as in M +
    /// "btn_levels".
    /// </summary>
    const string M = "Canvas/MainMenu(Clone)/", P = "Canvas/Profile(Clone)/";
    /// <summary>
    /// Map has no trailing slash because the content object itself is looked up to read its scroll
    /// position; Lv appends the levels container for per-level paths.
    /// </summary>
    const string Map = "Canvas/Levels(Clone)/Scroll View/Viewport/Content", Lv = Map + "/levels/";
    const string Bonus = P + "carousel/page1/b_Scroll View/Viewport/Content/";
    const string Weps = P + "carousel/page1/w_Scroll View/Viewport/Content/";
    const string Chutes = P + "carousel/page2/p_Scroll View/Viewport/Content/";
    const string Up = "Canvas/UpgradeBonus(Clone)/c/", Buy = "Canvas/BuyWep(Clone)/c/";
    const string Langs = "Canvas/SellectLanguage(Clone)/Container/Scroll View/Viewport/Content";

    /// <summary>
    /// Each lookup goes through the base-class Get, so a wrong path fails inside the helper instead
    /// of returning a default.
    /// </summary>
    static string TextOf(string path) { return Get<Text>(path).text; }
    static bool On(string path) { return Get<Button>(path).interactable; }
    static Color Tint(string path) { return Get<Image>(path).color; }
    /// <summary>
    /// An item counts as locked when it has exactly two children; unlocked weapons and parachutes
    /// in the profile tests have a different child count.
    /// </summary>
    static bool Locked(string item) { return Find(item).transform.childCount == 2; }
    /// <summary>
    /// Music and sound sources live under a "menu" object outside Canvas, so these are checked by
    /// name there.
    /// </summary>
    static AudioSource Playing(string name) { return Find("menu/" + name).GetComponent<AudioSource>(); }
    static Transform Line(int i) { return Find(Langs).transform.GetChild(i); }
    /// <summary>
    /// Counts direct children of Canvas with the given name, so a dialog that was reopened can be
    /// checked for duplicates.
    /// </summary>
    static int Count(string name)
    {
        int n = 0;
        foreach (Transform t in Find("Canvas").transform) if (t.name == name) n++;
        return n;
    }

    [Fact]
    public void FirstStartSavesDefaultsAndShowsTheMenuWithMusic()
    {
        // Only the coins are seeded, so the defaults check below can tell written defaults apart
        // from kept values.
        PlayerPrefs.SetInt("money", 120);
        Start();

        // missing keys get their defaults, the saved coins are kept
        Assert.Equal("1 bullet_1 120 0 1 1 1", string.Join(" ", PlayerPrefs.GetString("weps"), PlayerPrefs.GetString("wep"),
            PlayerPrefs.GetInt("money"), PlayerPrefs.GetString("parachutes"), PlayerPrefs.GetFloat("music"),
            PlayerPrefs.GetFloat("sound"), PlayerPrefs.GetInt("controls")));
        // The -1 fallback shows that each b_ key was actually written as 0 and is not merely
        // missing.
        foreach (string b in new[] { "health", "speed", "money", "jump", "bullet", "parachute", "detector" })
            Assert.Equal(0, PlayerPrefs.GetInt("b_" + b, -1));

        Assert.False(Get<Image>("Canvas/Background").enabled);
        foreach (string b in new[] { "btn_levels", "btn_profile", "btn_settings" }) Assert.True(On(M + b));
        // The animator's played list records the state names it was asked to play, so exactly one
        // "Play" is expected.
        Assert.Equal(new[] { "Play" }, Get<Animator>("preBG(Clone)").played);
        Assert.Equal("mainMenuMusic", Playing("music").clip.name);
        Assert.True(Playing("music").isPlaying && Playing("music").loop);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void LevelMapOpensLevelsUpToProgressAndLoadsTheTappedOne()
    {
        // Progress of 8 unlocks levels 1 through 8; lvl_1 and lvl_2 hold the star counts of those
        // levels, and level 3 is left without stars.
        PlayerPrefs.SetInt("lvl", 8);
        PlayerPrefs.SetInt("lvl_1", 3);
        PlayerPrefs.SetInt("lvl_2", 1);
        Start();
        Run("click " + M + "btn_levels", "wait 0.2");

        // Levels above the progress value, 9 to 15 here, are shown but not interactable.
        for (int i = 1; i <= 15; i++) Assert.Equal(i <= 8, On(Lv + "level" + i));
        Assert.Equal(Color.white, Tint(Lv + "level1/stars/star_3"));
        Assert.Equal(Color.white, Tint(Lv + "level2/stars/star_1"));
        Assert.NotEqual(Color.white, Tint(Lv + "level2/stars/star_2"));
        Assert.NotEqual(Color.white, Tint(Lv + "level3/stars/star_1"));
        // The first locked level's step is greyed to 0.6, and only the current level, 8, carries a
        // playing arrow.
        Assert.Equal(new Color(0.6f, 0.6f, 0.6f, 1), Tint(Lv + "level9/step"));
        Assert.Equal(new[] { "Play" }, Get<Animator>(Lv + "level8/arrow").played);
        Assert.Null(Find(Lv + "level7/arrow"));
        // level8 sits 1500 in: scrolled to it, less half its width and a margin
        Assert.Equal(-1440f, Find(Map).transform.localPosition.x);

        // Tapping locked level 9 loads no scene, and the canvas scaler keeps matching height while
        // the map is open.
        Run("click " + Lv + "level9");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Get<CanvasScaler>("Canvas").matchWidthOrHeight);
        Run("click Canvas/Levels(Clone)/btn_back");
        Assert.Null(Find("Canvas/Levels(Clone)"));
        Assert.Equal(0f, Get<CanvasScaler>("Canvas").matchWidthOrHeight);

        // Reopening the map and tapping an unlocked level loads the scene named after it.
        Run("click " + M + "btn_levels", "click " + Lv + "level2");
        Assert.Equal("level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ProfileShowsCoinsBonusesWeaponsAndParachutes()
    {
        PlayerPrefs.SetInt("money", 420);
        PlayerPrefs.SetInt("b_health", 2);
        PlayerPrefs.SetInt("b_jump", 1);
        // Weapon and parachute lists are semicolon-separated ids; "1;3" owns bullet_1 and
        // bullet_3, and parachutes "0;2" owns only parachute_2 among the shown ones.
        PlayerPrefs.SetString("weps", "1;3");
        PlayerPrefs.SetString("parachutes", "0;2");
        // b_parachute holds the equipped parachute id, and the equipped one is tinted 0.8 grey
        // while the others stay white.
        PlayerPrefs.SetInt("b_parachute", 2);
        Start();
        Run("click " + M + "btn_profile");

        Assert.Equal("420", TextOf(P + "valute/Text"));
        // The ad button advertises the same 50-coin reward that the ad tests credit.
        Assert.Equal("+50", TextOf(P + "ad/Text"));
        Assert.Equal("2", TextOf(Bonus + "bonus_health/lvl"));
        Assert.Equal("1", TextOf(Bonus + "bonus_jump/lvl"));
        Assert.False(Locked(Weps + "bullet_1"));
        Assert.True(Locked(Weps + "bullet_2"));
        Assert.False(Locked(Weps + "bullet_3"));
        Assert.True(Locked(Chutes + "parachute_1"));
        Assert.False(Locked(Chutes + "parachute_2"));
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f, 1), Tint(Chutes + "parachute_2"));
        Assert.Equal(Color.white, Tint(Chutes + "parachute_3"));

        Run("click " + P + "btn_back");
        Assert.Null(Find("Canvas/Profile(Clone)"));
        Assert.NotNull(Find(M + "btn_profile"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void UpgradingABonusTakesThePriceAndReopensAtTheNextLevel()
    {
        // Worked case: 200 coins minus the level-0 price of 100 leaves 100, and the level-1 price
        // of 166 is then out of reach.
        PlayerPrefs.SetInt("money", 200);
        Start();
        Run("click " + M + "btn_profile", "click " + Bonus + "bonus_health");

        Assert.Equal("bonus_health", Get<Image>(Up + "bonus").sprite.name);
        Assert.Equal("No extra health yet. Buy one!", TextOf(Up + "desc"));
        Assert.Equal("+ 1", TextOf(Up + "text_do"));
        Assert.Equal("100", TextOf(Up + "btn_buy/Text"));

        Run("click " + Up + "btn_buy");
        Assert.Equal(100, PlayerPrefs.GetInt("money"));
        Assert.Equal(1, PlayerPrefs.GetInt("b_health"));
        // Both the bonus's level label and the coin label on the profile update without reopening
        // the profile.
        Assert.Equal("1", TextOf(Bonus + "bonus_health/lvl"));
        Assert.Equal("100", TextOf(P + "valute/Text"));
        // the dialog is back at level 1, whose price is more than is left
        Assert.Equal(1, Count("UpgradeBonus(Clone)"));
        Assert.Equal(1, Count("Profile(Clone)"));
        Assert.Equal("Extra health: 1", TextOf(Up + "desc"));
        Assert.Equal("166", TextOf(Up + "btn_buy/Text"));
        Assert.False(On(Up + "btn_buy"));

        Run("click " + Up + "btn_back");
        Assert.Null(Find("Canvas/UpgradeBonus(Clone)"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void BuyingAWeaponTakesThePriceAndEquipsIt()
    {
        // 100 coins minus the 50 for bullet_2 leaves 50; the weapon is appended to "weps" and
        // equipped at once.
        PlayerPrefs.SetInt("money", 100);
        Start();
        Run("click " + M + "btn_profile", "click " + Weps + "bullet_2");

        Assert.Equal("bullet_2", Get<Image>(Buy + "wep").sprite.name);
        Assert.Equal("A bullet that deals 2 damage.", TextOf(Buy + "desc"));
        Assert.Equal("50", TextOf(Buy + "btn_buy/price"));
        Run("click " + Buy + "btn_buy");
        Assert.Equal(50, PlayerPrefs.GetInt("money"));
        Assert.Equal("1;2", PlayerPrefs.GetString("weps"));
        Assert.Equal("bullet_2", PlayerPrefs.GetString("wep"));
        Assert.Null(Find("Canvas/BuyWep(Clone)"));
        Assert.False(Locked(Weps + "bullet_2"));
        Assert.Equal("50", TextOf(P + "valute/Text"));

        // 300 is more than is left
        Run("click " + Weps + "bullet_3");
        Assert.Equal("300", TextOf(Buy + "btn_buy/price"));
        Assert.False(On(Buy + "btn_buy"));
        Run("click " + Buy + "btn_back");

        // an owned weapon offers OK, which equips it for free
        Run("click " + Weps + "bullet_1");
        // An owned weapon's buy button has no price child and shows a caption instead.
        Assert.Null(Find(Buy + "btn_buy/price"));
        Assert.Equal("OK", TextOf(Buy + "btn_buy/caption"));
        Run("click " + Buy + "btn_buy");
        Assert.Equal("bullet_1", PlayerPrefs.GetString("wep"));
        Assert.Equal(50, PlayerPrefs.GetInt("money"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void BuyingAParachuteTakesThePriceEquipsItAndReopensOnItsPage()
    {
        // 60 coins cannot cover parachute_2 at 300, but parachute_1 at 50 can, leaving 10.
        PlayerPrefs.SetInt("money", 60);
        Start();
        Run("click " + M + "btn_profile", "click " + Chutes + "parachute_2");
        Assert.Equal("300", TextOf(Buy + "btn_buy/price"));
        Assert.False(On(Buy + "btn_buy"));
        Run("click " + Buy + "btn_back", "click " + Chutes + "parachute_1");

        Assert.Equal("parachute_1", Get<Image>(Buy + "wep").sprite.name);
        Assert.Equal("Simple parachute: slow fall.", TextOf(Buy + "desc"));
        Assert.Equal("50", TextOf(Buy + "btn_buy/price"));
        Run("click " + Buy + "btn_buy");
        Assert.Equal(10, PlayerPrefs.GetInt("money"));
        // The new id is appended to the list, which keeps its leading 0.
        Assert.Equal("0;1", PlayerPrefs.GetString("parachutes"));
        Assert.Equal(1, PlayerPrefs.GetInt("b_parachute"));
        Assert.Null(Find("Canvas/BuyWep(Clone)"));
        Assert.False(Locked(Chutes + "parachute_1"));
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f, 1), Tint(Chutes + "parachute_1"));
        // After the purchase the profile is rebuilt on the parachute page, so the next button
        // there is disabled.
        Assert.Equal(Vector2.zero, Get<RectTransform>(P + "carousel/page2").offsetMax); // page 2 shows
        Assert.False(On(P + "btn_next"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ProfilePagesTurnWithTheirButtons()
    {
        Start();
        Run("click " + M + "btn_profile");
        // On the first page there is no previous page, so that button starts disabled.
        Assert.False(On(P + "btn_prev"));
        // The 1.5-second wait lets the page slide finish before the offsets are read.
        Run("click " + P + "btn_next", "wait 1.5");
        Assert.Equal(1, Get<Carusel>(P + "carousel").currentWindow);
        Assert.Equal(Vector2.zero, Get<RectTransform>(P + "carousel/page2").offsetMin);
        // Turning by button moves page1's top edge below -700, out of view, while page2 sits at
        // zero offset.
        Assert.True(Get<RectTransform>(P + "carousel/page1").offsetMax.y < -700);
        Assert.True(On(P + "btn_prev"));
        Assert.False(On(P + "btn_next"));

        Run("click " + P + "btn_prev", "wait 1.5");
        Assert.Equal(0, Get<Carusel>(P + "carousel").currentWindow);
        Assert.Equal(Vector2.zero, Get<RectTransform>(P + "carousel/page1").offsetMin);
        Assert.False(On(P + "btn_prev"));
        Assert.True(On(P + "btn_next"));
    }

    [Fact]
    public void SettingsSlidersSaveAndApplyVolumesAndTheControlsSide()
    {
        Start();
        Run("click " + M + "btn_settings");
        // The controls slider starts at 1, matching the default of the controls key.
        const string S = "Canvas/Settings(Clone)/";
        Assert.Equal(1f, Get<Slider>(S + "music").value);
        Assert.Equal(1f, Get<Slider>(S + "controls").value);

        // The controls slider's 0 is stored as the integer 0.
        Run("slide " + S + "music 0.3", "slide " + S + "sound 0.5", "slide " + S + "controls 0");
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("music"));
        Assert.Equal(0.3f, Playing("music").volume);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("sound"));
        Assert.Equal(0.5f, Playing("sound").volume); // the button's click still plays
        Assert.Equal(0, PlayerPrefs.GetInt("controls"));

        Run("click " + S + "btn_back");
        Assert.Null(Find("Canvas/Settings(Clone)"));
        Assert.NotNull(Find(M + "btn_settings"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ChosenLanguageIsSavedShownAndRestoredAtTheNextStart()
    {
        // LocalizationManager.Language is static and would leak into other tests, hence the
        // finally block.
        try
        {
            Start();
            Run("click " + M + "btn_settings");
            Assert.Equal("English", TextOf("Canvas/Settings(Clone)/language/Text"));
            Run("click Canvas/Settings(Clone)/language");
            // Eight language lines are listed, and the current language's line, English at index
            // 0, is highlighted yellow.
            Assert.Equal(8, Find(Langs).transform.childCount);
            Assert.Equal("Русский", Line(1).Find("Text").GetComponent<Text>().text);
            Assert.Equal("Español", Line(7).Find("Text").GetComponent<Text>().text);
            Assert.Equal(Color.yellow, Line(0).GetComponent<Image>().color);
            Assert.Equal(Color.white, Line(1).GetComponent<Image>().color);

            // The #2 suffix picks the second line of that name, index 1, which is Русский, saved
            // as "RU".
            Run("click " + Langs + "/SellectLanguageLine(Clone)#2");
            Assert.Null(Find("Canvas/SellectLanguage(Clone)"));
            Assert.Equal("RU", PlayerPrefs.GetString("language"));
            Assert.Equal("RU", LocalizationManager.Language);
            Assert.Equal("Русский", TextOf("Canvas/Settings(Clone)/language/Text"));

            // the next start
            Engine.Reset();
            LocalizationManager.Language = "EN";
            Start();
            Assert.Equal("RU", LocalizationManager.Language);
            Run("click " + M + "btn_settings", "click Canvas/Settings(Clone)/language");
            // The restored language's line is the one highlighted on reopening.
            Assert.Equal(Color.yellow, Line(1).GetComponent<Image>().color);
            Assert.Empty(Engine.errors);
        }
        finally { LocalizationManager.Language = "EN"; }
    }

    [Fact]
    public void WatchingAnAdCountsFiftyCoinsUpOnScreen()
    {
        PlayerPrefs.SetInt("money", 10);
        Start();
        // focus true: AdManadger keeps its paused state across tests
        Run("focus true", "click " + M + "btn_profile", "click " + P + "ad/btn_ad");
        // The reward is not credited at the tap; it arrives later.
        Assert.Equal(10, PlayerPrefs.GetInt("money"));
        // a second tap while the reward waits runs no ad
        Run("click " + P + "ad/btn_ad");
        Assert.Equal("You need to wait!", TextOf("HintManager/hints/Hint(Clone)/Text"));
        Run("click HintManager/hints/Hint(Clone)/btn_close");
        Assert.Null(Find("HintManager/hints/Hint(Clone)"));
        // After 1.5 s the full 50 is saved as 60 while the label is still counting from 10, and
        // one more second lets it reach 60.
        Run("wait 1.5");
        Assert.Equal(60, PlayerPrefs.GetInt("money"));
        string shown = TextOf(P + "valute/Text");
        Assert.True(int.Parse(shown) > 10 && int.Parse(shown) < 60, shown); // counting up
        Run("wait 1");
        Assert.Equal("60", TextOf(P + "valute/Text"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void BackKeyClosesTheTopWindowThenToastsThenQuits()
    {
        Start();
        Run("click " + M + "btn_profile", "click " + Bonus + "bonus_speed");
        // Each escape closes only the topmost window: the upgrade dialog first, then the profile.
        Run("key escape");
        Assert.Null(Find("Canvas/UpgradeBonus(Clone)"));
        Assert.NotNull(Find("Canvas/Profile(Clone)"));
        Run("key escape");
        Assert.Null(Find("Canvas/Profile(Clone)"));
        Assert.NotNull(Find("Canvas/MainMenu(Clone)"));
        Assert.DoesNotContain("[toast]", Printed());

        // At the main menu the first escape only toasts; a second one 2.5 s later quits.
        Run("key escape");
        Assert.Contains("[toast] Press back again to close the app.", Printed());
        Assert.False(Engine.quit);
        Run("wait 2.5", "key escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void AtTheTopLevelAnUpgradeShowsMaxLevelAndCannotBeBought()
    {
        PlayerPrefs.SetInt("money", 5000);
        // Level 3 is the top jump level, so even 5000 coins buy nothing and the counter row is
        // removed.
        PlayerPrefs.SetInt("b_jump", 3);
        Start();
        Run("click " + M + "btn_profile", "click " + Bonus + "bonus_jump");
        Assert.Equal("Highest jump.", TextOf(Up + "desc"));
        Assert.Equal("Max level", TextOf(Up + "btn_buy/Text"));
        Assert.Null(Find(Up + "text_do"));
        Assert.False(On(Up + "btn_buy"));
        // Clicking the disabled button must change neither the coins nor the level.
        Run("click " + Up + "btn_buy");
        Assert.Equal(5000, PlayerPrefs.GetInt("money"));
        Assert.Equal(3, PlayerPrefs.GetInt("b_jump"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AParachutesOkEquipsItOrUnequipsTheEquippedOne()
    {
        // Parachute 1 is equipped; OK on owned parachute 3 switches to it and moves the 0.8 tint.
        PlayerPrefs.SetString("parachutes", "0;1;3");
        PlayerPrefs.SetInt("b_parachute", 1);
        Start();
        Run("click " + M + "btn_profile", "click " + Chutes + "parachute_3");
        Assert.Equal("OK", TextOf(Buy + "btn_buy/caption"));
        Run("click " + Buy + "btn_buy");
        Assert.Equal(3, PlayerPrefs.GetInt("b_parachute"));
        Assert.Equal(Color.white, Tint(Chutes + "parachute_1"));
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f, 1), Tint(Chutes + "parachute_3"));

        // OK on the parachute already equipped unequips it, setting b_parachute to 0, and costs
        // nothing, so money stays at its unset 0.
        Run("click " + Chutes + "parachute_3", "click " + Buy + "btn_buy");
        Assert.Equal(0, PlayerPrefs.GetInt("b_parachute"));
        Assert.Equal(Color.white, Tint(Chutes + "parachute_3"));
        Assert.Equal(0, PlayerPrefs.GetInt("money"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ADragTurnsThePageOnlyPastHalfAPage()
    {
        Start();
        Run("click " + M + "btn_profile");
        var page1 = Get<RectTransform>(P + "carousel/page1");
        // A 500 drag moves page1 with the finger, to between -500 and -400, then snaps back
        // because it is less than half a page.
        Run("drag " + P + "carousel -500");
        Assert.InRange(page1.offsetMin.x, -500f, -400f); // it followed the finger
        Run("wait 1");
        Assert.Equal(0, Get<Carusel>(P + "carousel").currentWindow);
        Assert.Equal(0f, page1.offsetMin.x);

        // A 700 drag is past half a page, so the carousel turns to page 2 and disables next.
        Run("drag " + P + "carousel -700", "wait 1");
        Assert.Equal(1, Get<Carusel>(P + "carousel").currentWindow);
        Assert.Equal(0f, Get<RectTransform>(P + "carousel/page2").offsetMin.x);
        Assert.False(On(P + "btn_next"));

        // no page before the first: a long drag right from page 2 goes back, none further
        Run("drag " + P + "carousel 700", "wait 1", "drag " + P + "carousel 700", "wait 1");
        Assert.Equal(0, Get<Carusel>(P + "carousel").currentWindow);
        Assert.Equal(0f, page1.offsetMin.x);
    }

    [Fact]
    public void BackKeyAfterThreeSecondsToastsAgainInsteadOfQuitting()
    {
        Start();
        // 3.1 s lets the first toast expire, so the second escape toasts again instead of
        // quitting.
        Run("key escape", "wait 3.1", "key escape");
        Assert.False(Engine.quit);
        // Splitting the printed log on the toast text gives one more part than it has matches, so
        // this checks exactly two toasts.
        Assert.Equal(2, Printed().Split("[toast] Press back again").Length - 1);
        Run("key escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void AnAdRewardWaitsWhileTheAppIsUnfocused()
    {
        PlayerPrefs.SetInt("money", 10);
        Start();
        // While unfocused the pending reward is held: after 3 s neither the saved coins nor the
        // label have changed.
        Run("click " + M + "btn_profile", "click " + P + "ad/btn_ad", "focus false", "wait 3");
        Assert.Equal(10, PlayerPrefs.GetInt("money"));
        Assert.Equal("10", TextOf(P + "valute/Text"));
        // Half a second after refocusing the reward is still pending; two more seconds bring the
        // saved coins and label to 60.
        Run("focus true", "wait 0.5");
        Assert.Equal(10, PlayerPrefs.GetInt("money"));
        Run("wait 2");
        Assert.Equal(60, PlayerPrefs.GetInt("money"));
        Assert.Equal("60", TextOf(P + "valute/Text"));
    }

    [Fact]
    public void WithAdsOffAHintSaysSoAndClosesWithItsButton()
    {
        // The SDK instance is shared across tests, so the flag is restored in finally.
        ApptuttiSDK.GetInstance().adsEnabled = false;
        try
        {
            PlayerPrefs.SetInt("money", 10);
            Start();
            // With ads off no coins are credited; a hint appears instead and is closed with its
            // own button.
            Run("click " + M + "btn_profile", "click " + P + "ad/btn_ad", "wait 2");
            Assert.Equal("No ads, try later!", TextOf("HintManager/hints/Hint(Clone)/Text"));
            Assert.Equal(10, PlayerPrefs.GetInt("money"));
            Run("click HintManager/hints/Hint(Clone)/btn_close");
            Assert.Null(Find("HintManager/hints/Hint(Clone)"));
            Assert.Empty(Engine.errors);
        }
        finally { ApptuttiSDK.GetInstance().adsEnabled = true; }
    }
}
