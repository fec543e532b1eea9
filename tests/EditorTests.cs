/*
 * Drives the map editor scene through its buttons and checks what ends up under
 * EditScript/MapRoot: placing track pieces, obstacles and decorations, undoing, saving to
 * StreamingAssets/mapres.txt, reading a level back and clearing. Each test launches the Edit scene
 * fresh and clicks grid buttons. It then reads MapRoot's children by index, so Piece(i) assumes
 * they are in placement order. The asserted positions are world positions, with each new piece
 * chained to the previous piece's end.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
    // The piece buttons: "Grid/Bt" is left 90, the first "Grid/Bt(Clone)" right 90.
    const string Left90 = "Grid/Bt";
    const string Right90 = "Grid/Bt(Clone)";

    static Transform MapRoot
    {
        // Found again on every access rather than cached, so it always reads the editor's live
        // root.
        get { return Host.Find("EditScript/MapRoot").transform; }
    }

    static Transform Piece(int i)
    {
        return MapRoot.GetChild(i);
    }

    [Fact]
    public void PlaceUndoSaveReadAndClearAMap()
    {
        Launch("Edit");
        Host.Click(Left90);
        Host.Click(Right90);
        Host.Click("Grid/BtAbs3");
        Host.Click("GridDecorate/Bt(Clone)");
        Host.Run(0.1f);
        // Four children: the two track pieces, the abs3 obstacle holding its Coin, and one
        // decoration.
        Assert.Equal(4, MapRoot.childCount);
        Assert.True(Shown("MapRoot/abs3/Coin"));

        Host.Click("Grid/Bt_Rest");
        Host.Run(0.1f);
        // Undo removes the last track piece, here the right turn, even though an obstacle and a
        // decoration were placed after it.
        Assert.False(Shown("MapRoot/Edit#R#90(Clone)"));

        Host.Click("Grid/BtSave");
        // SaveClick dumps the map with Debug.LogError on purpose.
        Errors.Clear();
        var saved = new MapItemConfig();
        saved.Unserialized(File.ReadAllText(Path.Combine(Dir, "StreamingAssets", "mapres.txt")));
        // After the undo only the left piece, ResIndex 0, is saved in list, next to one abs entry
        // with index 3 and one decoration with index 0.
        Assert.Equal(new[] { 0 }, saved.list.Select(p => p.ResIndex));
        Assert.Equal(3, saved.abslist.Single().ResIndex);
        Assert.Equal(0, saved.decoratelist.Single().ResIndex);

        // Reading a level replaces the current map; the input names the level by number.
        Host.Type("Grid/InputPath", "1");
        Host.Click("Grid/BtDuQu");
        Host.Run(0.1f);
        // Level 1 of MapConfig/mapres: five pieces, a coin, decoration 7.
        Assert.Equal(7, MapRoot.childCount);
        Assert.True(Shown("MapRoot/Edit#ZhongDian(Clone)/End"));
        Assert.True(Shown("MapRoot/abs3/Coin"));
        Assert.True(Shown("MapRoot/7"));

        Host.Click("Grid/BtShanchu");
        Host.Run(0.1f);
        // Clearing empties MapRoot completely, including the level's coin and decoration.
        Assert.Equal(0, MapRoot.childCount);
        Assert.False(Shown("7"));
    }

    [Fact]
    public void TheNextPieceSitsAtThePreviousEndTurnedByThePreviousAngle()
    {
        Launch("Edit");
        Host.Click(Left90);
        Host.Click(Right90);
        Host.Click(Left90);
        Assert.Equal(Vector3.zero, Piece(0).position);
        // Worked chain: the left piece at the origin ends at (-1.4, 0, 1.4) heading 270, so the
        // right piece sits there with that yaw; the right turn brings the heading back to 0 for
        // the third piece at (-2.8, 0, 2.8).
        Assert.Equal(new Vector3(-1.4f, 0, 1.4f), Piece(1).position);
        Assert.Equal(270, Piece(1).eulerAngles.y, 3);
        Assert.Equal(new Vector3(-2.8f, 0, 2.8f), Piece(2).position);
        Assert.Equal(0, Piece(2).eulerAngles.y, 3);
    }

    [Fact]
    public void UndoChainsTheNextPieceToThePieceBeforeAndKeepsTheFirst()
    {
        Launch("Edit");
        Host.Click(Left90);
        Host.Click(Left90);
        Host.Click("Grid/Bt_Rest");
        // Two undos on two pieces leave one child, because the first piece is kept.
        Host.Click("Grid/Bt_Rest");
        Host.Run(0.1f);
        Assert.Equal(1, MapRoot.childCount);
        Host.Click(Right90);
        // The new piece chains to the surviving first piece's end, exactly as it would have
        // without the undone piece.
        Assert.Equal(new Vector3(-1.4f, 0, 1.4f), Piece(1).position);
        Assert.Equal(270, Piece(1).eulerAngles.y, 3);
    }

    [Fact]
    public void ReadingAMissingLevelLeavesTheMapEmptyAndTheNextPieceAtTheOrigin()
    {
        Launch("Edit");
        Host.Click(Left90);
        Host.Click("Grid/BtAbs1");
        Host.Type("Grid/InputPath", "99");
        Host.Click("Grid/BtDuQu");
        Host.Run(0.1f);
        // A level that cannot be read still clears the map, including the obstacle placed before
        // it.
        Assert.Equal(0, MapRoot.childCount);
        Host.Click(Right90);
        // The chain is reset too, so the next piece starts at the origin with no turn.
        Assert.Equal(Vector3.zero, Piece(0).position);
        Assert.Equal(0, Piece(0).eulerAngles.y, 3);
    }
}
