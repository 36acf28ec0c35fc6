// The host's part that Unity plays for the scripts, and no more: the scene its scene file would hold,
// the frames and the mouse. Reads gestures from standard input, one a line: BUTTON DX DY.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program {

    private static readonly Vector3 screenCentre = new Vector3(480f, 270f, 0f);

    public static readonly List<int> soundsPlayed = new List<int>();

    public static void Main(string[] args) {
        Start(args.Length > 0 ? args[0] : null);
        string line;
        while ((line = Console.ReadLine()) != null) {
            string[] gesture = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Press(int.Parse(gesture[0]), float.Parse(gesture[1], CultureInfo.InvariantCulture), float.Parse(gesture[2], CultureInfo.InvariantCulture));
            RunFrames(5f);
        }
    }

    // Builds the scene on the level mapName (GameManager's own when null) and runs the intro.
    public static void Start(string mapName) {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Engine.LoadScene(() => BuildScene(mapName));
        RunFrames(5f);
    }

    // Presses the button at the screen's centre for a frame; it is released DX, DY pixels away in the next.
    public static void Press(int button, float dx, float dy) {
        Input.mousePosition = screenCentre;
        Input.PressMouseButton(button);
        Engine.RunFrame();
        Input.mousePosition = screenCentre + new Vector3(dx, dy, 0f);
        Input.ReleaseMouseButton(button);
    }

    // Runs the frames and prints where the player and the box are, and which sounds played.
    public static void RunFrames(float seconds) {
        soundsPlayed.Clear();
        for (int frame = 0; frame < seconds / Time.deltaTime; frame++) {
            GameObject[] sounds = GetGameManager().soundList;
            Engine.RunFrame();
            for (int id = 0; id < sounds.Length; id++) {
                if (sounds[id].activeSelf && !soundsPlayed.Contains(id)) {
                    soundsPlayed.Add(id);
                }
            }
        }
        GameManager gameManager = GetGameManager();
        Console.WriteLine("player " + gameManager.playerPosition + " box " + gameManager.boxPosition + " sounds " + string.Join(",", soundsPlayed));
    }

    public static GameManager GetGameManager() {
        return UnityEngine.Object.FindObjectsOfType<GameManager>()[0];
    }

    private static void BuildScene(string mapName) {
        GameObject gameObject = new GameObject();
        gameObject.name = "Game Manager";
        GameManager gameManager = gameObject.AddComponent<GameManager>();
        gameManager.prefabs = new GameObject[30];
        for (int i = 0; i < gameManager.prefabs.Length; i++) {
            gameManager.prefabs[i] = new GameObject();
        }
        gameManager.soundList = new GameObject[7];
        for (int i = 0; i < gameManager.soundList.Length; i++) {
            gameManager.soundList[i] = new GameObject();
            gameManager.soundList[i].AddComponent<SoundObject>();
            gameManager.soundList[i].SetActive(false);
        }
        gameManager.laserBeam = new GameObject();
        gameManager.laserBeam.AddComponent<RingAnimationManager>();
        gameManager.playerModel = new GameObject();
        gameManager.playerMaterial = new Material();
        gameManager.wallMaterial = new Material();
        if (mapName != null) {
            gameManager.mapName = mapName;
        }
    }
}
