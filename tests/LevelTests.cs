/*
 * Plays level1 and level2 through the host's text commands (move, touch, part, key, press, click,
 * wait and others) and checks the player's movement, shooting, pickups, enemies, parachute, moving
 * scenery, pause, game over and finish window. Level saves bonus prefs before the scene starts so
 * the level reads them as it loads, and the helpers read back texts, velocities, positions,
 * animations played and the active scene. Each walker hit is a move to a set spot followed by a
 * touch and a part, so each one is a fresh contact. Expected numbers rest on the level's data,
 * such as the walker's three lives and a base walking speed of 5.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Paths below the level canvas to the top bar, the right-hand move buttons and the finish
    /// window, the clones carrying the "(Clone)" suffix that Instantiate adds.
    /// </summary>
    const string Bar = "Canvas/top bar/", Btn = "Canvas/move buttons R(Clone)/", Fin = "Canvas/Finish(Clone)/";
    /// <summary>
    /// The colours the finish window gives a percentage: the tests expect yellow for half the
    /// coins, green for all of them and red for no kills.
    /// </summary>
    static readonly Color Green = new Color(0.001513351f, 0.5686275f, 0f), Yellow = new Color(0.9202495f, 1f, 0.0235849f), Red = new Color(0.7264151f, 0f, 0.03569394f);

    // Saves "key=value" prefs (numbers as ints), then starts level1.
    void Level(params string[] prefs)
    {
        foreach (string p in prefs)
        {
            string[] kv = p.Split('=');
            // A value that parses as a number is saved as an int pref and any other as a string,
            // so "wep=bullet_3" saves a weapon name.
            if (int.TryParse(kv[1], out int n)) PlayerPrefs.SetInt(kv[0], n);
            else PlayerPrefs.SetString(kv[0], kv[1]);
        }
        Start("level1");
    }

    static string Txt(string path) { return Get<Text>(path).text; }
    static Vector2 Vel(string path = "user") { return Get<Rigidbody2D>(path).velocity; }
    static float X(string path) { return Find(path).transform.position.x; }
    static List<string> Played(string path) { return Get<Animator>(path).played; }
    static string Scene() { return SceneManager.GetActiveScene().name; }

    // The walker hit from above, or from its left side.
    void Stomp(int times)
    {
        // Each pass puts the user at (8, 3), above the walker, so the contact counts as a stomp;
        // the part ends it so that the next pass is a new contact.
        for (int i = 0; i < times; i++) Run("move user 8 3", "touch user enemies/enemy1", "part user enemies/enemy1");
    }

    /// <summary>
    /// From (5, 0) the user meets the walker level with it, so the contact is a side hit rather
    /// than a stomp.
    /// </summary>
    void SideHit() { Run("move user 5 0", "touch user enemies/enemy1", "part user enemies/enemy1"); }

    [Fact]
    public void LevelStartsWithTheSavedControlsWeaponBonusesAndParachute()
    {
        // With controls=1 only the right-hand buttons are built; with no such pref the left-hand
        // set is used, as in the bullet test below.
        Level("controls=1", "wep=bullet_3", "b_health=2", "b_bullet=4", "b_speed=20", "b_jump=1", "b_parachute=2");
        Assert.NotNull(Find(Btn + "jump"));
        Assert.Null(Find("Canvas/move buttons L(Clone)"));
        Assert.False(Find(Bar + "timer/timer").activeSelf);
        Assert.Equal("bullet_3", Get<SpriteRenderer>("pickups/Grid/bul1").sprite.name);
        Assert.Equal("bullet_3", Get<Image>(Bar + "bullets/Image").sprite.name);
        Assert.Equal(new[] { "gameMusic" }, Playing(Find("game")));
        // b_health=2 starts health at 3, where a level with no bonus starts at 1.
        Assert.Equal("3", Txt(Bar + "health/Text"));
        Assert.Equal("4", Txt(Bar + "bullets/Text"));
        Assert.False(Find("user/enemyDetector/arrow").activeSelf); // no detector bought
        Run("key right", "key space");
        // 5 × 1.002 = 5.01; the jump is 8 here, against 7 with no jump bonus.
        Assert.Equal(5.01f, Vel().x, 4); // speed level 20 is +0.2 %
        Assert.Equal(8f, Vel().y);
        // parachute 2 opens below -5
        Run("velocity user 0 -5.5");
        // -5.5 is below the -5 opening speed of parachute level 2, so the canopy shows that
        // level's sprite.
        Assert.Equal("parachute_2", Get<SpriteRenderer>("user/parachute").sprite.name);
    }

    [Fact]
    public void ButtonsAndKeysMoveAndJumpTheUser()
    {
        Level("controls=1");
        // held left keeps pushing each frame, released it stops
        Run("press " + Btn + "left", "velocity user 0 0");
        Assert.Equal(new Vector2(-5, 0), Vel());
        Assert.True(Get<SpriteRenderer>("user").flipX);
        Run("release " + Btn + "left", "velocity user 0 0");
        Assert.Equal(Vector2.zero, Vel());
        Run("key right");
        Assert.Equal(5f, Vel().x);
        Assert.False(Get<SpriteRenderer>("user").flipX);
        Run("key left");
        Assert.Equal(-5f, Vel().x);

        Run("press " + Btn + "jump", "release " + Btn + "jump");
        Assert.Equal(7f, Vel().y);
        Run("velocity user 0 0", "key space"); // no jump in the air
        Assert.Equal(0f, Vel().y);
        Run("touch user ground", "key space");
        Assert.Equal(7f, Vel().y);
    }

    [Fact]
    public void ShootingFiresTheEquippedBulletTheWayTheUserFacesAtTheOtherTeam()
    {
        Level("controls=1", "wep=bullet_2", "b_bullet=2");
        // Facing left after key left, the shot flips its sprite and spends one of the two bullets.
        Run("key left", "press " + Btn + "shoot", "release " + Btn + "shoot");
        var bullet = Find("bullet");
        Assert.Equal("bullet_2", bullet.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(bullet.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal("1", Txt(Bar + "bullets/Text"));
        float x = bullet.transform.position.x;
        Run("wait 0.5");
        // In 0.5 s the bullet is expected 30 × 0.12 = 3.6 units further left, that is 7.2 units a
        // second.
        Assert.Equal(x - 30 * 0.12f, bullet.transform.position.x, 3);
        Run("wait 1.1");
        Assert.Null(Find("bullet")); // 1.5 s lifetime

        // Fired right into the walker, the bullet is removed, the hurt sound plays and a
        // bulletExplode clone appears; the walker, which takes three stomps to die, is left with 1
        // life.
        Run("key right", "press " + Btn + "shoot", "release " + Btn + "shoot", "touch bullet enemies/enemy1");
        Assert.Null(Find("bullet"));
        Assert.Equal(1, Get<Enemy>("enemies/enemy1").lives);
        Assert.Contains("enemyHurt", Playing(Find("game")));
        Assert.NotNull(Find("bulletExplode(Clone)"));

        // With the count at 0 a press fires nothing.
        Run("press " + Btn + "shoot", "release " + Btn + "shoot"); // none left
        Assert.Null(Find("bullet"));
        Assert.Equal("0", Txt(Bar + "bullets/Text"));
    }

    [Fact]
    public void PickupsFlyToTheirCountersAndBootsBoostWhileTheTimerRuns()
    {
        Level("b_money=5"); // coins count 150 %
        // Coins are added only when they reach the counter, so right after both touches the count
        // still reads 0.
        Run("touch pickups/Grid/money1 user", "touch pickups/Grid/money2 user");
        Assert.Equal("0", Txt(Bar + "money/Text")); // counted on arrival
        Assert.True(Find("pickups/Grid/money1").transform.position.y > 0); // flying up to it
        Run("touch pickups/Grid/health1 user", "touch pickups/Grid/bul1 user", "touch pickups/Grid/ant1 user", "wait 1.5");
        Assert.Null(Find("pickups/Grid/money1"));
        // Two coins at 150 % give 3, one coin being worth 1 with no bonus as the finish test
        // shows; health goes from 1 to 2, bullets from 0 to 3 and ants from 0 to 1.
        Assert.Equal("3", Txt(Bar + "money/Text"));
        Assert.Equal("2", Txt(Bar + "health/Text"));
        Assert.Equal("3", Txt(Bar + "bullets/Text"));
        Assert.Equal("1", Txt(Bar + "ants/Text"));

        Run("touch pickups/Grid/boots1 user", "key right");
        Assert.Null(Find("pickups/Grid/boots1"));
        Assert.True(Find(Bar + "timer/timer").activeSelf);
        // Boots raise the walk speed from 5 to 7 and start a 5-second timer, which reads "3s "
        // after 2 s; after 5 s it hides and the speed is 5 again.
        Assert.Equal("5s ", Txt(Bar + "timer/timer"));
        Assert.Equal(7f, Vel().x);
        Run("wait 2");
        Assert.Equal("3s ", Txt(Bar + "timer/timer"));
        Run("wait 3", "key right");
        Assert.False(Find(Bar + "timer/timer").activeSelf);
        Assert.Equal(5f, Vel().x);
    }

    [Fact]
    public void EnemiesTakeStompsHitBackDieAndChase()
    {
        Level("b_health=2");
        // the walker's brain chases the user, then turns back when it hits
        Run("move user 10 0", "touch enemies/enemy1/brain user", "part enemies/enemy1/brain user");
        // With the user at x 10 the walker's brain sends it right at 2 and flips its sprite.
        Assert.Equal(new Vector2(2, 0), Vel("enemies/enemy1"));
        Assert.True(Get<SpriteRenderer>("enemies/enemy1/Sprite").flipX);
        SideHit();
        Assert.Equal("2", Txt(Bar + "health/Text"));
        // A side hit from the left costs one health (3 → 2), throws the user to (-1, 5) and turns
        // the walker back to -2 with its flip cleared.
        Assert.Equal(new Vector2(-1, 5), Vel());
        Assert.Equal(new Vector2(-2, 0), Vel("enemies/enemy1"));
        Assert.False(Get<SpriteRenderer>("enemies/enemy1/Sprite").flipX);
        // One stomp takes the walker from 3 lives to 2 and bounces the user up at 7.
        Stomp(1);
        Assert.Equal(2, Get<Enemy>("enemies/enemy1").lives);
        Assert.Equal(7f, Vel().y);

        Stomp(2);
        // The third stomp plays kill and the die sound and removes the brain; the walker itself
        // goes only once the animation's kill event comes through send.
        Assert.Equal(new[] { "kill" }, Played("enemies/enemy1/Sprite"));
        Assert.Contains("enemyDie", Playing(Find("game")));
        Assert.Null(Find("enemies/enemy1/brain"));
        Run("send enemies/enemy1/Sprite kill");
        Assert.Null(Find("enemies/enemy1"));
        Assert.NotNull(Find("enemyDie(Clone)"));

        // the fish chases only in water
        Run("move user 14 -2", "touch enemies/fish1/brain user");
        // The user is inside the fish's brain, yet the fish stays still until it touches water,
        // then swims at 2 toward the user.
        Assert.Equal(Vector2.zero, Vel("enemies/fish1"));
        Run("touch enemies/fish1 water");
        Assert.Equal(2f, Vel("enemies/fish1").x, 3);
        Assert.True(Get<SpriteRenderer>("enemies/fish1/Sprite").flipX);

        // the spider drops on its web over the user and climbs back once it lands
        Run("part enemies/fish1/brain user", "move user 16.2 0", "wait 0.5");
        // With the user at x 16.2 the spider drops below 2.5 within 0.5 s and a web appears; once
        // its clip touches ground and the user leaves, it is back at 3 with no web 1.5 s later.
        Assert.True(Find("enemies/spider1").transform.position.y < 2.5f);
        Assert.NotNull(Find("web"));
        Run("touch enemies/spider1/clip ground", "move user 0 0", "wait 1.5");
        Assert.Equal(3f, Find("enemies/spider1").transform.position.y);
        Assert.Null(Find("web"));
    }

    [Fact]
    public void DetectorArrowPointsAtTheNearestLivingEnemyInRange()
    {
        Level("b_detector=1"); // 20 units
        var arrow = Find("user/enemyDetector/arrow");
        Assert.True(arrow.activeSelf);
        // 270° points the arrow right at the walker; with the walker dead and the user at the
        // origin, 260.5° points right and a little down at the fish, and at x -30 nothing living
        // is within 20 units, so the arrow hides.
        Assert.Equal(270f, arrow.transform.rotation.eulerAngles.z, 1); // the walker, right
        Stomp(3);
        Run("move user 0 0");
        Assert.Equal(260.5f, arrow.transform.rotation.eulerAngles.z, 1); // the fish, right and below
        Run("move user -30 0");
        Assert.False(arrow.activeSelf);
    }

    [Fact]
    public void ParachuteOpensOnFastFallsBrakesGlidesAndCloses()
    {
        Level("b_parachute=1"); // opens below -6, floats at -3
        // -5 is above the -6 opening speed, so there is no parachute; -8 opens it with its sound.
        Run("velocity user 0 -5");
        Assert.Null(Find("user/parachute"));
        Run("velocity user 0 -8");
        Assert.Equal(new[] { "open" }, Played("user/parachute"));
        Assert.Contains("parachuteOpen", Playing(Find("game")));
        Run("wait 0.5");
        // After 0.5 s the fall is braked to -3, and key left gives -5.2 sideways with a flipped
        // canopy, against 5 on the ground.
        Assert.Equal(-3f, Vel().y, 3);
        Run("key left");
        Assert.Equal(-5.2f, Vel().x, 3);
        Assert.True(Get<SpriteRenderer>("user/parachute").flipX);

        Run("touch user ground", "key right");
        Assert.Equal(5f, Vel().x);
        Run("part user ground", "velocity user 0 -8", "velocity user 0 2"); // rising
        Run("velocity user 0 -8", "touch user water", "velocity user 0 -8");
        // Each open comes at -8; the closes follow the ground touch, the rise at +2 and the water
        // touch, in that order.
        Assert.Equal(new[] { "open", "close", "open", "close", "open", "close" }, Played("user/parachute"));
        Assert.Equal(-8f, Vel().y); // no brake in water
    }

    [Fact]
    public void PlatformsRockSignRotatorBackgroundAndFpsDoTheirJobs()
    {
        Level();
        // The rotator and the background are read first so their change over 1.2 s can be checked:
        // 144° is 120° a second and 0.072 is 0.06 a second.
        float turn = Find("rotator").transform.rotation.eulerAngles.z;
        float scrolled = Get<SpriteRenderer>("background").material.mainTextureOffset.x;
        // the walker reaches its first waypoint, waits there facing the next one, then goes on
        Run("wait 1.2");
        // After 1.2 s the walker waits at its first waypoint, x 6, is still there 0.5 s later and
        // has moved on after another second.
        Assert.Equal(6f, X("enemies/enemy1"));
        Assert.True(Get<SpriteRenderer>("enemies/enemy1/Sprite").flipX);
        Assert.Equal(turn + 144, Find("rotator").transform.rotation.eulerAngles.z, 1);
        Assert.Equal(scrolled + 0.072f, Get<SpriteRenderer>("background").material.mainTextureOffset.x, 4);
        Assert.Matches(@"^FPS: \d+$", Txt("Canvas/fps"));
        Run("wait 0.5");
        Assert.Equal(6f, X("enemies/enemy1"));
        Run("wait 1");
        Assert.True(X("enemies/enemy1") > 6);

        // one plant is not enough; both start the platform and go
        Run("touch plant1 user", "wait 0.5");
        // With one plant touched platform1 stays at y 1; the second removes both plants and raises
        // it above 1.5.
        Assert.Equal(1f, Find("platform1").transform.position.y);
        Run("touch plant2 user", "wait 0.5");
        Assert.Null(Find("plant1"));
        Assert.Null(Find("plant2"));
        Assert.True(Find("platform1").transform.position.y > 1.5f);

        // platform2 waits for the walker to be gone; its particle goes by itself
        Run("wait 0.5");
        // platform2 holds at x 19 while the walker lives; three stomps and the kill event let it
        // pass 19.5 within 0.5 s, by which time the enemyDie clone is gone.
        Assert.Equal(19f, X("platform2"));
        Stomp(3);
        Run("send enemies/enemy1/Sprite kill", "wait 0.5");
        Assert.True(X("platform2") > 19.5f);
        Assert.Null(Find("enemyDie(Clone)"));

        Run("touch user Erock1");
        Assert.Contains("aboutToFall", Played("Erock1"));
        Assert.DoesNotContain("aboutToFall", Played("Erock2"));
        Run("touch Erock1 Erock2"); // a rock set off sets off a returned rock it touches
        Assert.Contains("aboutToFall", Played("Erock2"));
        Run("wait 1.6");
        // 1.6 s after being set off the rock's TargetJoint2D is disabled and it falls; 5 s later
        // the joint is on again and becomeNormal is the last animation played.
        Assert.False(Get<TargetJoint2D>("Erock1").enabled);
        Run("wait 5");
        Assert.True(Get<TargetJoint2D>("Erock1").enabled);
        Assert.Equal("becomeNormal", Played("Erock1")[^1]);

        Run("touch sign user", "wait 1.5");
        // The sign grows to full scale 1.5 s after the user touches it and shrinks to zero 1.5 s
        // after they part.
        Assert.Equal(Vector3.one, Find("sign").transform.localScale);
        Run("part sign user", "wait 1.5");
        Assert.Equal(Vector3.zero, Find("sign").transform.localScale);
    }

    [Fact]
    public void PauseStopsTimeAndItsButtonsResumeOrLeave()
    {
        Level();
        Run("key escape");
        // Pause stops time, opens the pause window and plays the menu music; the walker does not
        // move during the 0.5 s wait.
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(Find("Canvas/Pause(Clone)"));
        Assert.Equal(new[] { "mainMenuMusic" }, Playing(Find("game")));
        float x = X("enemies/enemy1");
        Run("wait 0.5");
        Assert.Equal(x, X("enemies/enemy1"));
        // Back closes the window and brings back time and the game music; the on-screen pause
        // button opens it again, and exit returns to the menu with time at 1.
        Run("click Canvas/Pause(Clone)/c/btn_back");
        Assert.Null(Find("Canvas/Pause(Clone)"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("gameMusic", Playing(Find("game")));

        Run("click Canvas/pause");
        Assert.Equal(0f, Time.timeScale);
        Run("click Canvas/Pause(Clone)/c/btn_exit");
        Assert.Equal("MainMenu", Scene());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void DeathOpensGameOverWhoseButtonsReviveRestartOrLeave()
    {
        Level();
        SideHit();
        // One side hit takes the base health of 1 to 0: time stops, game over opens with the lose
        // music, and key right leaves the knockback x of -1 in place.
        Assert.Equal("0", Txt(Bar + "health/Text"));
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(Find("Canvas/GameOver(Clone)"));
        Assert.Equal(new[] { "loseMusic" }, Playing(Find("game")));
        Run("key right");
        Assert.Equal(-1f, Vel().x); // can't move

        // focus true: AdManadger keeps its paused state across tests
        Run("focus true", "click Canvas/GameOver(Clone)/btn_revive", "wait 1.1");
        // Revive, 1.1 s later, has closed the window and restarted time and the game music, with 1
        // health and the user back at the origin.
        Assert.Null(Find("Canvas/GameOver(Clone)"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("1", Txt(Bar + "health/Text"));
        Assert.Equal(Vector3.zero, Find("user").transform.position);
        Assert.Contains("gameMusic", Playing(Find("game")));
        Run("key right");
        Assert.Equal(5f, Vel().x);

        SideHit();
        // Again reloads level1 within 0.05 s with health, window and time reset; menu returns to
        // MainMenu with time at 1.
        Run("click Canvas/GameOver(Clone)/btn_again", "wait 0.05");
        Assert.Equal("level1", Scene());
        Assert.Null(Find("Canvas/GameOver(Clone)"));
        Assert.Equal("1", Txt(Bar + "health/Text"));
        Assert.Equal(1f, Time.timeScale);

        SideHit();
        Run("click Canvas/GameOver(Clone)/btn_menu");
        Assert.Equal("MainMenu", Scene());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void FinishSavesAndShowsTheRunAndItsButtonsPayOrGoOn()
    {
        Level();
        Run("touch pickups/Grid/money1 user", "wait 1", "touch user finish");
        Assert.Single(Find("Canvas").transform); // only the window is left
        // One coin gives money 1, lvl moves to 2 and level 1 records 1 star.
        Assert.Equal(1, PlayerPrefs.GetInt("money"));
        Assert.Equal(2, PlayerPrefs.GetInt("lvl"));
        Assert.Equal(1, PlayerPrefs.GetInt("lvl_1"));
        Assert.Equal(new[] { "winMusic" }, Playing(Find("game")));
        Run("wait 2");
        // After 2 s the window shows the coin, an ad offer of +1, half the coins in yellow, no
        // kills in red and the first star popped.
        Assert.Equal("1", Txt(Fin + "money/text"));
        Assert.Equal("+1", Txt(Fin + "btn_ad/text"));
        Assert.Equal("- 50%", Txt(Fin + "collectables/moneyPrc/value"));
        Assert.Equal(Yellow, Get<Text>(Fin + "collectables/moneyPrc/value").color);
        Assert.Equal("- 0%", Txt(Fin + "collectables/killedPrc/value"));
        Assert.Equal(Red, Get<Text>(Fin + "collectables/killedPrc/value").color);
        Assert.Equal(new[] { "pop" }, Played(Fin + "stars/star_1"));
        Assert.Empty(Played(Fin + "stars/star_2"));

        Run("focus true", "click " + Fin + "btn_ad", "wait 2.5");
        // Taking the ad offer adds its +1 to both the saved money and the window's count.
        Assert.Equal(2, PlayerPrefs.GetInt("money"));
        Assert.Equal("2", Txt(Fin + "money/text"));

        Run("click " + Fin + "btn_next");
        Assert.Equal("level2", Scene());
    }

    [Fact]
    public void BulletPassesItsOwnTeamAndWaterAndEndsOnGround()
    {
        Level("b_bullet=1");
        // With no controls pref the left-hand buttons are built; the bullet passes the user, its
        // own team, and water, and only ground ends it, its explosion clone gone within 0.6 s.
        Run("press Canvas/move buttons L(Clone)/shoot", "touch bullet user", "touch bullet water");
        Assert.NotNull(Find("bullet"));
        Assert.Equal("1", Txt(Bar + "health/Text"));
        Run("touch bullet ground");
        Assert.Null(Find("bullet"));
        Assert.NotNull(Find("bulletExplode(Clone)"));
        Run("wait 0.6");
        Assert.Null(Find("bulletExplode(Clone)"));
    }

    [Fact]
    public void StompOnlyBouncesWhileSideHitsHurtAndPushAway()
    {
        Level("b_health=1");
        Run("velocity user 3 0", "move user 8 3", "touch user enemies/enemy1");
        // The stomp keeps the x speed of 3 and sets y to 7; a second velocity while still touching
        // bounces again with no more damage to either side.
        Assert.Equal(new Vector2(3, 7), Vel());
        // staying on top keeps bouncing without hurting anyone again
        Run("velocity user 3 0");
        Assert.Equal(new Vector2(3, 7), Vel());
        Assert.Equal(2, Get<Enemy>("enemies/enemy1").lives);
        Assert.Equal("2", Txt(Bar + "health/Text"));

        Run("part user enemies/enemy1", "move user 9.5 0", "touch user enemies/enemy1");
        // From (9.5, 0), right of the walker, the hit throws the user to (1, 5), costs one health
        // and tints the user until 0.3 s later.
        Assert.Equal(new Vector2(1, 5), Vel());
        Assert.Equal("1", Txt(Bar + "health/Text"));
        Assert.Equal(2, Get<Enemy>("enemies/enemy1").lives);
        Assert.NotEqual(Color.white, Get<SpriteRenderer>("user").color);
        Run("wait 0.3");
        Assert.Equal(Color.white, Get<SpriteRenderer>("user").color);
    }

    [Fact]
    public void FinishColoursPercentagesAndNeverLowersBestStarsOrProgress()
    {
        Level("lvl_1=3", "lvl=5");
        Run("touch pickups/Grid/money1 user", "touch pickups/Grid/money2 user", "wait 1");
        Run("touch user finish", "part user finish", "touch user finish", "wait 2");
        Assert.Single(Find("Canvas").transform); // finished once
        // Both coins give 100 % in green and the score of 50 gives two stars, yet lvl_1 stays 3
        // and lvl stays 5, both saved higher before this run.
        Assert.Equal("- 100%", Txt(Fin + "collectables/moneyPrc/value"));
        Assert.Equal(Green, Get<Text>(Fin + "collectables/moneyPrc/value").color);
        Assert.Equal(Red, Get<Text>(Fin + "collectables/killedPrc/value").color);
        Assert.Equal(new[] { "pop" }, Played(Fin + "stars/star_2")); // score 50: two stars
        Assert.Empty(Played(Fin + "stars/star_3"));
        Assert.Equal(3, PlayerPrefs.GetInt("lvl_1"));
        Assert.Equal(5, PlayerPrefs.GetInt("lvl"));
        Assert.Equal(2, PlayerPrefs.GetInt("money"));
    }

    [Fact]
    public void NextOnTheLastLevelGoesToTheMenu()
    {
        Start("level2");
        // level2 is the last level, so next opens the menu and lvl becomes 3.
        Run("touch user finish", "click " + Fin + "btn_next");
        Assert.Equal("MainMenu", Scene());
        Assert.Equal(3, PlayerPrefs.GetInt("lvl"));
    }

    [Fact]
    public void EscapeWhilePausedPressesBackAndNeverPausesAGameOver()
    {
        Level();
        // The second escape acts as back: the window closes and time and the game music return.
        Run("key escape", "key escape");
        Assert.Null(Find("Canvas/Pause(Clone)"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("gameMusic", Playing(Find("game")));
        SideHit();
        // During game over escape opens no pause window and time stays 0.
        Run("key escape");
        Assert.Null(Find("Canvas/Pause(Clone)"));
        Assert.NotNull(Find("Canvas/GameOver(Clone)"));
        Assert.Equal(0f, Time.timeScale);
    }
}
