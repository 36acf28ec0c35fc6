using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The map and the engine stand-in's scene are static: one test at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameManagerTests {

    private static readonly Vector3 originalScale = new Vector3(0.5f, 0.5f, 0.5f);

    // Starts a level whose rows of the file are given a cell a letter, as a floor row (z = 0, 1, ...) or as
    // left-floor-right; the cells not given are free, but for the box in the floor's last cell when no row holds one.
    private static GameManager Start(params string[] rows) {
        return Start(8, rows);
    }

    private static GameManager Start(int size, params string[] rows) {
        List<string> lines = new List<string> { "size=" + size };
        for (int row = 0; row < size; row++) {
            string cells = row < rows.Length ? rows[row] : row == size - 1 && !string.Concat(rows).Contains('C') ? "C".PadLeft(size, '0') : "";
            string[] planes = cells.Contains('-') ? cells.Split('-') : new[] { "", cells, "" };
            lines.Add(string.Join("-", Array.ConvertAll(planes, plane => string.Join(".", plane.PadRight(size, '0').ToCharArray()))));
        }
        Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "assets/maps"));
        File.WriteAllLines(Path.Combine(AppContext.BaseDirectory, "assets/maps/test.txt"), lines);
        Program.Start("test");
        return Program.GetGameManager();
    }

    private static void Drag(int button, float dx, float dy) {
        Program.Press(button, dx, dy);
        Program.RunFrames(5f);
    }

    private static void Right() {
        Drag(0, 50f, -30f);
    }

    [Fact]
    public void TheDefaultLevelAndALargerOneLoadAndTheIntroEndsAtItsPlayer() {
        Program.Start(null);
        GameManager gameManager = Program.GetGameManager();
        Assert.False(gameManager.introCheck);
        Assert.Equal(new Vector3(1f, 0f, 1f), gameManager.playerPosition);
        Assert.Contains(0, Program.soundsPlayed);
        gameManager = Start(9, "0000000P");
        Right();
        Assert.Equal(new Vector3(8f, 0f, 0f), gameManager.playerPosition);
    }

    [Fact]
    public void ADragMovesThePlayerAlongItsSectorAndAShortOneDoesNot() {
        GameManager gameManager = Start("P");
        Right();
        Assert.Equal(new Vector3(1f, 0f, 0f), gameManager.playerPosition);
        Drag(0, 0f, 50f);
        Assert.Equal(new Vector3(1f, 1f, 0f), gameManager.playerPosition);
        Drag(0, 5f, 5f);
        Assert.Equal(new Vector3(1f, 1f, 0f), gameManager.playerPosition);
        Assert.Empty(Program.soundsPlayed);
    }

    [Fact]
    public void AKeyOpensItsDoorsAndADoorStillClosedBlocks() {
        GameManager gameManager = Start("PrR0G");
        Right();
        Assert.Equal("0", GameManager.tileMap[2, 0, 1]);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<RedDoorObject>());
        Assert.Contains(2, Program.soundsPlayed);
        Right();
        Right();
        Right();
        Assert.Equal(new Vector3(3f, 0f, 0f), gameManager.playerPosition);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GreenDoorObject>());
    }

    [Fact]
    public void AHoleTakesThePlayerToTheOtherHoleOfItsPlane() {
        GameManager gameManager = Start("PH000H");
        Right();
        Assert.Equal(0, gameManager.holeAnimationState);
        Assert.Equal(new Vector3(5f, 0f, 0f), gameManager.playerPosition);
        Assert.Contains(1, Program.soundsPlayed);
    }

    [Fact]
    public void TheDiamondEndsTheLevelAndItStartsOver() {
        GameManager gameManager = Start("PrRD");
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        Right();
        Right();
        Right();
        Console.SetOut(console);
        Assert.Contains("Level End", output.ToString());
        GameManager again = Program.GetGameManager();
        Assert.NotSame(gameManager, again);
        Assert.Equal(Vector3.zero, again.playerPosition);
        Assert.Equal("r", GameManager.tileMap[1, 0, 1]);
        Assert.Equal("R", GameManager.tileMap[2, 0, 1]);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<RedDoorObject>());
    }

    [Fact]
    public void ABumpIntoAWallShakesThePlayerAndRingsItsPlane() {
        GameManager gameManager = Start("PW");
        Program.Press(0, 50f, -30f);
        for (int frame = 0; frame < 10; frame++) {
            Engine.RunFrame();
        }
        Assert.True(gameManager.playerShake > 0f);
        Assert.True(gameManager.soundList[3].activeSelf);
        Assert.NotEqual(originalScale, gameManager.floorPlayerPlaneObject.transform.localScale);
        Assert.Equal(originalScale, gameManager.leftPlayerPlaneObject.transform.localScale);
        Program.RunFrames(5f);
        Assert.Equal(originalScale, gameManager.floorPlayerPlaneObject.transform.localScale);
        Assert.Equal(Vector3.zero, gameManager.playerPosition);
    }

    [Fact]
    public void APushMovesTheBoxUnlessAWallOrTheEdgeIsNext() {
        GameManager gameManager = Start("", "0PC0W");
        Right();
        Assert.Equal(new Vector3(3f, 0f, 1f), gameManager.boxPosition);
        Assert.Equal(new Vector3(2f, 0f, 1f), gameManager.playerPosition);
        Assert.Contains(4, Program.soundsPlayed);
        Assert.True(Vector3.Distance(new Vector3(3f, 0f, -1f), gameManager.GetBox().transform.position) < 0.01f);
        Right();
        Assert.Equal(new Vector3(3f, 0f, 1f), gameManager.boxPosition);
        Assert.Equal(new Vector3(2f, 0f, 1f), gameManager.playerPosition);
        gameManager = Start("", "000000PC");
        Right();
        Assert.Equal(new Vector3(7f, 0f, 1f), gameManager.boxPosition);
        Assert.Equal(new Vector3(6f, 0f, 1f), gameManager.playerPosition);
        // On the floor's edge row, where the right wall's rule must not push it too, and on each wall.
        gameManager = Start("PC0W");
        Right();
        Assert.Equal(new Vector3(2f, 0f, 0f), gameManager.boxPosition);
        gameManager = Start("", "", "", "", "00000CP--");
        Drag(0, 0f, 50f);
        Assert.Equal(new Vector3(0f, 3f, 3f), gameManager.boxPosition);
        gameManager = Start("", "", "", "", "", "", "--PC");
        Right();
        Assert.Equal(new Vector3(2f, 1f, 0f), gameManager.boxPosition);
    }

    [Fact]
    public void APullBringsTheBoxBehindAndMovesNothingWithoutIt() {
        GameManager gameManager = Start("", "0CP");
        Drag(1, 50f, -30f);
        Assert.Equal(new Vector3(3f, 0f, 1f), gameManager.playerPosition);
        Assert.Equal(new Vector3(2f, 0f, 1f), gameManager.boxPosition);
        Drag(1, -50f, -30f);
        Assert.Equal(new Vector3(3f, 0f, 1f), gameManager.playerPosition);
        Assert.Equal(new Vector3(2f, 0f, 1f), gameManager.boxPosition);
    }
}
