// Sound ids; an id's clip is Resources/Sounds/<names[id]>
public class SoundConfig
{
    public enum SoundType { music, sound }

    public static int mainMenuMusic = 0, gameMusic = 1, winMusic = 2, loseMusic = 3;
    public static int btnClick = 4, collectMoney = 5, collectHealth = 6, collectbullet = 7, collectBug = 8,
        enemyDie = 9, enemyHurt = 10, parachuteOpen = 11, parachuteClose = 12;

    // clip names by id, the same as the fields
    public static string[] names = { "mainMenuMusic", "gameMusic", "winMusic", "loseMusic", "btnClick",
        "collectMoney", "collectHealth", "collectbullet", "collectBug", "enemyDie", "enemyHurt",
        "parachuteOpen", "parachuteClose" };

    // the four musics come first
    public static SoundType type(int id)
    {
        return id <= loseMusic ? SoundType.music : SoundType.sound;
    }
}
