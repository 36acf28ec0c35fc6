using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The map and the engine stand-in's scene are static: one test at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameManagerTests {

    private const string free = "0.0.0.0.0.0.0.0";

    private static readonly Vector3 originalScale = new Vector3(0.5f, 0.5f, 0.5f);

    // Starts a level whose walls are free and whose floor rows (z = 0, 1, ...) are given a cell a letter;
    // the cells not given are free, but for the box at (7, 7) when no row holds one.
    // A box off the floor's edges (x, z > 0), as the walls' own box rules apply there too.
    private static GameManager Start(params string[] floor) {
        List<string> lines = new List<string> { "size=8" };
        for (int row = 0; row < 8; row++) {
            string cells = row < floor.Length ? floor[row] : row == 7 && !string.Concat(floor).Contains('C') ? "0000000C" : "";
            lines.Add(free + "-" + string.Join(".", cells.PadRight(8, '0').ToCharArray()) + "-" + free);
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
    public void TheDefaultLevelLoadsAndTheIntroEndsAtItsPlayer() {
        Program.Start(null);
        GameManager gameManager = Program.GetGameManager();
        Assert.False(gameManager.introCheck);
        Assert.Equal(new Vector3(1f, 0f, 1f), gameManager.playerPosition);
        Assert.Contains(0, Program.soundsPlayed);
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
