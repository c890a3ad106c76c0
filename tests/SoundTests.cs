/*
 * Checks that SoundManager drops a second click while one plays but lets two money sounds play,
 * and that the click plays again once all clips end and their objects are removed.
 */
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    [Fact]
    public void CopiesOfASoundAreCappedUntilOneEnds()
    {
        PlayerPrefs.SetFloat("sound", 0.5f);
        var owner = new GameObject("sounds");
        var sm = owner.AddComponent<SoundManager>();
        sm.loadSounds();
        sm.playSound(SoundConfig.btnClick);
        sm.playSound(SoundConfig.btnClick);
        // With these arguments a second copy is not dropped, as the assertion below shows.
        sm.playSound(SoundConfig.collectMoney, false, -1);
        sm.playSound(SoundConfig.collectMoney, false, -1);
        Engine.Frame();
        Assert.Equal(new[] { "btnClick", "collectMoney", "collectMoney" }, Playing(owner));
        // The first source's volume comes from the saved "sound" preference.
        Assert.Equal(0.5f, owner.transform.GetChild(0).GetComponent<AudioSource>().volume);

        // the clips end, their Sound objects go and tell the manager, so the click plays again
        for (int i = 0; i < 40; i++) Engine.Frame();
        Assert.Equal(0, owner.transform.childCount);
        sm.playSound(SoundConfig.btnClick);
        Assert.Equal(new[] { "btnClick" }, Playing(owner));
    }
}
