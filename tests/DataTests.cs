/*
 * Checks DataManager's save modes on one record, "levels", and its three read shapes: one key,
 * keys by prefix and the whole record.
 */
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void SavesAndReadsEachWay()
    {
        var data = new GameObject("data").AddComponent<DataManager>();
        data.saveData("levels", "lvl1", "3", SaveTypes.replace);
        data.saveData("levels", "lvl2", "a", SaveTypes.replace);
        data.saveData("levels", "lvl2", "b", SaveTypes.add);
        data.saveData("levels", "lvl2", "b", SaveTypes.ifnoadd);
        // The duplicate "b" is not added again by ifnoadd while the new "c" is, which leaves
        // a;b;c.
        data.saveData("levels", "lvl2", "c", SaveTypes.ifnoadd);
        data.saveData("levels", "lvl1", "5", SaveTypes.replace);
        data.saveData("levels", "lvl1", "7", SaveTypes.replacei);

        Assert.Equal("7", data.readData("levels", "lvl1", ReadTypes.def));
        Assert.Equal("a;b;c", data.readData("levels", "lvl2", ReadTypes.def));
        // The values of keys starting with lvl are joined by '|', lvl1's first.
        Assert.Equal("7|a;b;c", data.readData("levels", "lvl", ReadTypes.startsWith));
        Assert.Equal("lvl1?7\nlvl2?a;b;c", data.readData("levels", "", ReadTypes.def));
        Assert.Equal("", data.readData("missing", "lvl1", ReadTypes.def));
    }
}
