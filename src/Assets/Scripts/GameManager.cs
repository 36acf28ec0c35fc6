/*
 * Runs a grid puzzle where the player is a point in a cube of mapSize cells per side, drawn as its
 * projections onto three walls, one for each plane of tileMap. Start reads a text map into the
 * static tileMap, builds the tiles and player visuals, and takes the player's and box's start
 * cells from that map. Update then smooths the drawn player and box toward their grid cells each
 * frame and turns one mouse move into at most one step. A step is allowed when the target's
 * projections are empty on all three planes, or when exactly one projection holds a key, diamond
 * or hole and the other two are empty; any other target makes the player shake. A state machine in
 * holeAnimationState runs sinking into one hole and rising at its partner, and no input is read
 * while it or the intro is running.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Rendering;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Cells per side of each plane. A size= line in the map file replaces it, and every clamp and
    /// bound check in Update uses it.
    /// </summary>
    private int mapSize = 8;

    /// <summary>
    /// While true, Update only glides the player from the origin toward its start cell with its
    /// projection objects hidden, then shows them and clears the flag.
    /// </summary>
    public bool introCheck = true;

    /// <summary>
    /// Start creates primitives for the three bar fields and replaces any value assigned here. Each
    /// bar is rescaled every frame so it stretches from one wall toward the player.
    /// </summary>
    public GameObject floorPlayerObject;

    public GameObject rightPlayerObject;

    public GameObject leftPlayerObject;

    /// <summary>
    /// Start builds these markers from laserBeam, and each stays on one wall's surface under the
    /// player. The one named right sits at x = -0.25 beside the plane-0 tiles, and the one named
    /// left sits at z = 0.25 beside the plane-2 tiles.
    /// </summary>
    public GameObject floorPlayerPlaneObject;

    public GameObject rightPlayerPlaneObject;

    public GameObject leftPlayerPlaneObject;

    /// <summary>
    /// Indexed by PlaySound, and each entry needs a SoundObject component.
    /// </summary>
    public GameObject[] soundList;

    public GameObject playerModel;

    /// <summary>
    /// Start replaces this with an instance of playerModel, which is drawn at the jittered
    /// position.
    /// </summary>
    public GameObject centerPlayerObject;

    public GameObject laserBeam;

    /// <summary>
    /// Seconds of shake left. A blocked move sets it to 1.5, jitter shows only while it is above 1
    /// (the first half second), and new moves wait until it drops below 0.1.
    /// </summary>
    public float playerShake;

    /// <summary>
    /// 0 means idle, 1 walking onto the hole, 2 sinking and jumping to the exit hole, and 3 rising
    /// at the exit. Any nonzero value makes Update skip input.
    /// </summary>
    public int holeAnimationState;

    public Material playerMaterial;

    public Material wallMaterial;

    /// <summary>
    /// The box spawned from the last C cell that Start visits; Update repositions it every frame.
    /// </summary>
    private GameObject boxGameObject;

    /// <summary>
    /// Plane of that box (0, 1 or 2). The box only moves within that plane, so boxPosition keeps
    /// that plane's own axis at zero.
    /// </summary>
    private int boxPlane;

    /// <summary>
    /// Containers that SetTransform parents each plane's tiles under.
    /// </summary>
    private GameObject floorMap;

    private GameObject leftMap;

    private GameObject rightMap;

    /// <summary>
    /// Tile prefabs set in the inspector. SetCubeType uses indices 0 to 4 for floors, 10 to 14 for
    /// walls and 20 to 29 for keys, doors, hole, diamond, trigger and box, so the list needs at
    /// least 30 entries.
    /// </summary>
    public GameObject[] prefabs;

    /// <summary>
    /// Loaded from assets/maps/&lt;mapName&gt;.txt. StreamReader resolves this relative path
    /// against the working directory.
    /// </summary>
    public string mapName = "level2";

    /// <summary>
    /// Plane of the hole being entered, or -1 when no hole matched.
    /// </summary>
    public int holeAnimationPlane = -1;

    /// <summary>
    /// Cell of the partner hole through which the player leaves.
    /// </summary>
    public Vector3 holeAnimationNextPosition = Vector3.zero;

    /// <summary>
    /// Logical cell of the player in grid units. Grid z is drawn at world -z.
    /// </summary>
    public Vector3 playerPosition = new Vector3(0f, 0f, 0f);

    public Vector3 boxPosition = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Drawn player position, moved 5% of the way toward playerPosition on each
    /// UpdatePlayerPosition call and floored at -2 on every axis.
    /// </summary>
    public Vector3 tweenPlayerPosition = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Drawn box position in world space, so its z is already negated.
    /// </summary>
    public Vector3 tweenboxPosition = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// World rotations for tiles on the plane-0 (left), plane-1 (floor) and plane-2 (right) walls.
    /// SetTransform adds a random quarter turn on top of these.
    /// </summary>
    private Quaternion leftRotation = Quaternion.Euler(new Vector3(180f, 270f, 270f));

    private Quaternion floorRotation = Quaternion.Euler(new Vector3(270f, 0f, 0f));

    private Quaternion rightRotation = Quaternion.Euler(new Vector3(180f, 0f, 0f));

    /// <summary>
    /// Grid of cell codes indexed [first, second, plane]: plane 0 holds the (y, z) projection,
    /// plane 1 the (x, z) and plane 2 the (x, y). Being static, it is reachable without an
    /// instance, and Load writes into whatever array is current unless a size line reallocates it.
    /// </summary>
    public static string[,,] tileMap = new string[8, 8, 3];

    /// <summary>
    /// Sets the logical cell and plays sound 6. The drawn player catches up over later frames.
    /// </summary>
    private void movePlayer(Vector3 pos) {
        playerPosition = pos;
        PlaySound(6);
    }

    /// <summary>
    /// Exponential smoothing applied once per call, so the speed depends on frame rate. Moving from
    /// 0 toward 4 on one axis, the drawn value goes 0.2, 0.39, 0.57 and needs about 86 frames to
    /// get within 0.05.
    /// </summary>
    private void UpdatePlayerPosition() {
        tweenPlayerPosition.x = tweenPlayerPosition.x * 0.95f + playerPosition.x * 0.05f;
        tweenPlayerPosition.y = tweenPlayerPosition.y * 0.95f + playerPosition.y * 0.05f;
        tweenPlayerPosition.z = tweenPlayerPosition.z * 0.95f + playerPosition.z * 0.05f;
        // The -2 floor keeps a player sent to -4 by the hole animation from sinking out of view.
        // It also stops the distance to such a target from falling below 2, which the 2.1 check in
        // state 2 of Update relies on.
        if (tweenPlayerPosition.x < -2f) {
            tweenPlayerPosition.x = -2f;
        }
        if (tweenPlayerPosition.y < -2f) {
            tweenPlayerPosition.y = -2f;
        }
        if (tweenPlayerPosition.z < -2f) {
            tweenPlayerPosition.z = -2f;
        }

        // Jitter applies only while playerShake is above 1. The timer keeps counting down below
        // that, so Update can go on blocking moves.
        Vector3 shake = new Vector3(0f, 0f, 0f);
        if (playerShake > 0f) {
            playerShake -= Time.deltaTime;
            if (playerShake > 1f) {
                shake = new Vector3(Random.Range(-0.04f, 0.04f), Random.Range(-0.04f, 0.04f), Random.Range(-0.04f, 0.04f));
            }
        }

        // Only the center model and the x length of the right bar use the jittered position;
        // everything else uses the smooth one.
        Vector3 shaken = tweenPlayerPosition + shake;
        Vector3 pos = tweenPlayerPosition;

        // Each bar is a cube whose length on one axis equals the matching coordinate, centered
        // half that length off its wall, so it spans from the wall toward the player. For example,
        // at y = 3 the floor bar is 3 long and centered at 1.75, covering 0.25 to 3.25.
        floorPlayerObject.transform.position = new Vector3(pos.x, 0.25f + pos.y / 2f, -pos.z);
        floorPlayerObject.transform.localScale = new Vector3(0.025f, pos.y, 0.025f);
        rightPlayerObject.transform.position = new Vector3(-0.25f + pos.x / 2f, 0.5f + pos.y, -pos.z);
        rightPlayerObject.transform.localScale = new Vector3(shaken.x + 0.025f, 0.025f, 0.025f);
        leftPlayerObject.transform.position = new Vector3(pos.x, 0.5f + pos.y, 0.25f - pos.z / 2f);
        leftPlayerObject.transform.localScale = new Vector3(0.025f, 0.025f, pos.z + 0.025f);
        centerPlayerObject.transform.position = new Vector3(shaken.x, 0.5f + shaken.y, -shaken.z);
        // Markers stay on their wall surfaces and follow only the two coordinates that their wall
        // shows.
        floorPlayerPlaneObject.transform.position = new Vector3(pos.x, 0.25f, -pos.z);
        rightPlayerPlaneObject.transform.position = new Vector3(-0.25f, 0.5f + pos.y, -pos.z);
        leftPlayerPlaneObject.transform.position = new Vector3(pos.x, 0.5f + pos.y, 0.25f);
    }

    /// <summary>
    /// Load must run first because the tile loop reads tileMap and Load may change mapSize. A
    /// failed read throws here, before any object is created.
    /// </summary>
    private void Start() {
        Load("assets/maps/" + mapName + ".txt");

        // The player bars are plain cubes with shadows off and colliders destroyed, so they
        // neither cast shadows nor take part in physics.
        leftPlayerObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
        leftPlayerObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        leftPlayerObject.name = "Player YZ Object";
        leftPlayerObject.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
        Destroy(leftPlayerObject.GetComponent<BoxCollider>());

        floorPlayerObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
        floorPlayerObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        floorPlayerObject.name = "Player XZ Object";
        floorPlayerObject.transform.parent = transform.parent;
        floorPlayerObject.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
        Destroy(floorPlayerObject.GetComponent<BoxCollider>());

        rightPlayerObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
        rightPlayerObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        rightPlayerObject.name = "Player XY Object";
        rightPlayerObject.transform.parent = transform.parent;
        rightPlayerObject.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
        Destroy(rightPlayerObject.GetComponent<BoxCollider>());

        leftPlayerPlaneObject = Instantiate<GameObject>(laserBeam, transform);
        leftPlayerPlaneObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        leftPlayerPlaneObject.name = "Player YZ Plane Object";
        leftPlayerObject.transform.parent = transform.parent;
        leftPlayerPlaneObject.transform.localRotation = leftRotation;

        floorPlayerPlaneObject = Instantiate<GameObject>(laserBeam, transform);
        floorPlayerPlaneObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        floorPlayerPlaneObject.name = "Player XZ Plane Object";
        floorPlayerPlaneObject.transform.localRotation = Quaternion.Euler(180f, 0f, 0f);

        rightPlayerPlaneObject = Instantiate<GameObject>(laserBeam, transform);
        rightPlayerPlaneObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        rightPlayerPlaneObject.name = "Player XY Plane Object";
        rightPlayerPlaneObject.transform.localRotation = Quaternion.Euler(180f, 0f, 90f);

        centerPlayerObject = Instantiate<GameObject>(playerModel, transform);
        centerPlayerObject.name = "Player XYZ Object";

        // This call still uses the default origin, because the start cell is only known after the
        // tile loop below.
        movePlayer(playerPosition);

        floorPlayerObject.GetComponent<MeshRenderer>().material = playerMaterial;
        rightPlayerObject.GetComponent<MeshRenderer>().material = playerMaterial;
        leftPlayerObject.GetComponent<MeshRenderer>().material = playerMaterial;

        // Empty parents for each plane's tiles, created before the loop that fills them.
        leftMap = new GameObject();
        leftMap.name = "Left Map";
        leftMap.transform.parent = transform.parent;
        floorMap = new GameObject();
        floorMap.name = "Floor Map";
        floorMap.transform.parent = transform.parent;
        rightMap = new GameObject();
        rightMap.name = "Right Map";
        rightMap.transform.parent = transform.parent;

        // Visits x in the outer loop, y in the inner loop, then planes 0 to 2. When a code occurs
        // more than once, the later visit wins; for example, the box comes from the last C found.
        for (int x = 0; x < mapSize; x++) {
            for (int y = 0; y < mapSize; y++) {
                string tileName = "tile (" + x + "," + y + ")";
                SetCubeType(0, x, y, tileName);
                SetCubeType(1, x, y, tileName);
                SetCubeType(2, x, y, tileName);
            }
        }

        // Plays the move sound again now that SetCubeType has filled playerPosition from the P
        // cells.
        movePlayer(playerPosition);
    }

    /// <summary>
    /// Builds the visuals for one cell of one plane and turns the start codes into game state.
    /// Every cell except a hole gets a floor tile first. P, T and C are then rewritten to 0 so they
    /// count as empty for movement, and because the final switch reads the rewritten value, T and C
    /// get no further object from it.
    /// </summary>
    private void SetCubeType(int plane, int x, int y, string name) {
        GameObject tile = null;

        if (tileMap[x, y, plane] != "H") {
            switch (plane) {
                case 0:
                    // Random.Range with int bounds excludes the maximum, so this picks prefab 0 or
                    // 1, and plane 2 below picks 3 or 4.
                    tile = Instantiate<GameObject>(prefabs[Random.Range(0, 2)], transform);
                    break;
                case 1:
                    tile = Instantiate<GameObject>(prefabs[2], transform);
                    break;
                case 2:
                    tile = Instantiate<GameObject>(prefabs[Random.Range(3, 5)], transform);
                    break;
            }
            SetTransform(tile, plane, x, y, name);
        }

        // Each plane shows only two of the player's axes, so a P sets those two. On plane 0, cell
        // [x, y] means player y = x and z = y. A P on two planes sets their shared axis twice, and
        // the later plane wins.
        if (tileMap[x, y, plane] == "P") {
            switch (plane) {
                case 0:
                    playerPosition.y = x;
                    playerPosition.z = y;
                    tileMap[x, y, plane] = "0";
                    break;
                case 1:
                    playerPosition.x = x;
                    playerPosition.z = y;
                    tileMap[x, y, plane] = "0";
                    break;
                case 2:
                    playerPosition.x = x;
                    playerPosition.y = y;
                    tileMap[x, y, plane] = "0";
                    break;
            }
        }

        if (tileMap[x, y, plane] == "T") {
            tile = Instantiate<GameObject>(prefabs[28], transform);
            SetTransform(tile, plane, x, y, name);
            tileMap[x, y, plane] = "0";
            // The trigger, and the diamond, keys, doors and hole below, each receive their own
            // cell and plane through SetMap.
            TriggerObject trigger = tile.AddComponent<TriggerObject>();
            trigger.SetMap(x, y, plane);
        }

        if (tileMap[x, y, plane] == "C") {
            tile = Instantiate<GameObject>(prefabs[29], transform);
            tile.AddComponent<BoxObject>();
            SetTransform(tile, plane, x, y, name);
            tileMap[x, y, plane] = "0";
            boxGameObject = tile;
            boxPlane = plane;
            // The box gets grid coordinates with its own plane's axis at zero, matching how that
            // plane indexes tileMap.
            if (plane == 1) {
                boxPosition = new Vector3(x, 0f, y);
            }
            if (plane == 0) {
                boxPosition = new Vector3(0f, x, y);
            }
            if (plane == 2) {
                boxPosition = new Vector3(x, y, 0f);
            }
        }

        // W and the key, door, diamond and hole codes stay in tileMap, so movement reads them
        // later. H is the only one of these without the floor tile placed above.
        switch (tileMap[x, y, plane]) {
            case "W":
                switch (plane) {
                    case 0:
                        tile = Instantiate<GameObject>(prefabs[Random.Range(10, 12)], transform);
                        break;
                    case 1:
                        tile = Instantiate<GameObject>(prefabs[12], transform);
                        break;
                    case 2:
                        tile = Instantiate<GameObject>(prefabs[Random.Range(13, 15)], transform);
                        break;
                }
                SetTransform(tile, plane, x, y, name);
                break;
            case "D":
                tile = Instantiate<GameObject>(prefabs[27], transform);
                SetTransform(tile, plane, x, y, name);
                DiamondObject diamond = tile.AddComponent<DiamondObject>();
                diamond.SetMap(x, y, plane);
                break;
            case "r":
                tile = Instantiate<GameObject>(prefabs[20], transform);
                SetTransform(tile, plane, x, y, name);
                RedKeyObject redKey = tile.AddComponent<RedKeyObject>();
                redKey.SetMap(x, y, plane);
                break;
            case "R":
                tile = Instantiate<GameObject>(prefabs[21], transform);
                SetTransform(tile, plane, x, y, name);
                RedDoorObject redDoor = tile.AddComponent<RedDoorObject>();
                redDoor.SetMap(x, y, plane);
                break;
            case "g":
                tile = Instantiate<GameObject>(prefabs[22], transform);
                SetTransform(tile, plane, x, y, name);
                GreenKeyObject greenKey = tile.AddComponent<GreenKeyObject>();
                greenKey.SetMap(x, y, plane);
                break;
            case "G":
                tile = Instantiate<GameObject>(prefabs[23], transform);
                SetTransform(tile, plane, x, y, name);
                GreenDoorObject greenDoor = tile.AddComponent<GreenDoorObject>();
                greenDoor.SetMap(x, y, plane);
                break;
            case "b":
                tile = Instantiate<GameObject>(prefabs[24], transform);
                SetTransform(tile, plane, x, y, name);
                BlueKeyObject blueKey = tile.AddComponent<BlueKeyObject>();
                blueKey.SetMap(x, y, plane);
                break;
            case "B":
                tile = Instantiate<GameObject>(prefabs[25], transform);
                SetTransform(tile, plane, x, y, name);
                BlueDoorObject blueDoor = tile.AddComponent<BlueDoorObject>();
                blueDoor.SetMap(x, y, plane);
                break;
            case "H":
                tile = Instantiate<GameObject>(prefabs[26], transform);
                SetTransform(tile, plane, x, y, name);
                HoleObject hole = tile.AddComponent<HoleObject>();
                hole.SetMap(x, y, plane);
                break;
        }
    }

    /// <summary>
    /// Puts a tile under its plane's container at the world point for its cell, then turns it by a
    /// random 0, 90, 180 or 270 degrees about its local z. For example, plane-1 cell (3, 5) goes to
    /// (3, 0, -5).
    /// </summary>
    private void SetTransform(GameObject tile, int plane, int x, int y, string name) {
        switch (plane) {
            case 0:
                tile.transform.parent = leftMap.transform;
                tile.transform.position = xyToLeft(x, y);
                tile.transform.rotation = leftRotation;
                tile.transform.name = name;
                break;
            case 1:
                tile.transform.parent = floorMap.transform;
                tile.transform.position = xyToFloor(x, y);
                tile.transform.rotation = floorRotation;
                tile.transform.name = name;
                break;
            case 2:
                tile.transform.parent = rightMap.transform;
                tile.transform.position = xyToRight(x, y);
                tile.transform.rotation = rightRotation;
                tile.transform.name = name;
                break;
        }
        tile.transform.Rotate(0f, 0f, Random.Range(0, 4) * 90);
    }

    /// <summary>
    /// Shows or hides the three bars and the three markers; the center model is never hidden here.
    /// </summary>
    private void SetPlayerObjectsActive(bool active) {
        floorPlayerObject.SetActive(active);
        leftPlayerObject.SetActive(active);
        rightPlayerObject.SetActive(active);
        floorPlayerPlaneObject.SetActive(active);
        leftPlayerPlaneObject.SetActive(active);
        rightPlayerPlaneObject.SetActive(active);
    }

    /// <summary>
    /// The box is updated first so it keeps gliding during the intro and hole animation, which
    /// return early. After that the checks run in order: intro, the three hole states, then input.
    /// </summary>
    private void Update() {
        // The box is smoothed 5% per frame like the player. Its z is negated here, so
        // tweenboxPosition is already in world space.
        tweenboxPosition.x = tweenboxPosition.x * 0.95f + boxPosition.x * 0.05f;
        tweenboxPosition.y = tweenboxPosition.y * 0.95f + boxPosition.y * 0.05f;
        tweenboxPosition.z = tweenboxPosition.z * 0.95f + -boxPosition.z * 0.05f;
        boxGameObject.transform.position = tweenboxPosition;

        if (introCheck) {
            if (Vector3.Distance(playerPosition, tweenPlayerPosition) < 0.05f) {
                SetPlayerObjectsActive(true);
                PlaySound(0);
                introCheck = false;
            } else {
                SetPlayerObjectsActive(false);
            }
            UpdatePlayerPosition();
            return;
        }

        // State 1 waits until the drawn player reaches the hole cell, then drops the target to -4
        // on the hole plane's own axis. If holeAnimationPlane is -1, the target is left unchanged.
        if (holeAnimationState == 1) {
            if (Vector3.Distance(playerPosition, tweenPlayerPosition) < 0.05f) {
                switch (holeAnimationPlane) {
                    case 0:
                        playerPosition.x = -4f;
                        break;
                    case 1:
                        playerPosition.y = -4f;
                        break;
                    case 2:
                        playerPosition.z = -4f;
                        break;
                }
                holeAnimationState = 2;
            }
            UpdatePlayerPosition();
            return;
        }

        // State 2: the drawn position is floored at -2 while the target is -4, so the gap on that
        // axis shrinks toward 2 and never below; the 2.1 test fires once the other axes have also
        // caught up. For example, a plane-0 hole at x = 3 starts about 7 away, so sound 1 and
        // hiding begin when the gap drops below 6 and repeat every frame after that.
        if (holeAnimationState == 2) {
            UpdatePlayerPosition();
            if (Vector3.Distance(playerPosition, tweenPlayerPosition) < 6f) {
                PlaySound(1);
                SetPlayerObjectsActive(false);
            }
            if (Vector3.Distance(playerPosition, tweenPlayerPosition) < 2.1f) {
                // Jumps the drawn player to the exit cell but at -4 on the hole's axis. The next
                // UpdatePlayerPosition clamps it to -2, and it rises from there.
                tweenPlayerPosition = holeAnimationNextPosition;
                switch (holeAnimationPlane) {
                    case 0:
                        tweenPlayerPosition.x = -4f;
                        break;
                    case 1:
                        tweenPlayerPosition.y = -4f;
                        break;
                    case 2:
                        tweenPlayerPosition.z = -4f;
                        break;
                }
                playerPosition = holeAnimationNextPosition;
                holeAnimationState = 3;
            }
            return;
        }

        // State 3 ends once the player is within 0.25 of the exit cell, then restores every bar
        // and marker and plays sound 0.
        if (holeAnimationState == 3) {
            UpdatePlayerPosition();
            if (Vector3.Distance(playerPosition, tweenPlayerPosition) < 0.25f) {
                holeAnimationState = 0;
                SetPlayerObjectsActive(true);
                PlaySound(0);
            }
            return;
        }

        Vector3 target = new Vector3(playerPosition.x, playerPosition.y, playerPosition.z);
        MouseInput.Direction direction = MouseInput.GetMove();
        bool pull = false;
        // Pull is read only when a move direction was given.
        if (direction != MouseInput.Direction.None) {
            pull = MouseInput.GetPull();
        }

        switch (direction) {
            case MouseInput.Direction.Right:
                target.x += 1f;
                break;
            case MouseInput.Direction.Forwards:
                target.z -= 1f;
                break;
            case MouseInput.Direction.Left:
                target.x -= 1f;
                break;
            case MouseInput.Direction.Backwards:
                target.z += 1f;
                break;
            case MouseInput.Direction.Up:
                target.y += 1f;
                break;
            case MouseInput.Direction.Down:
                target.y -= 1f;
                break;
        }

        // Clamping keeps the target inside the cube. A move against an edge leaves the target
        // equal to playerPosition, so the distance test below drops it without any shake.
        target.x = Mathf.Max(0f, Mathf.Min(mapSize - 1, target.x));
        target.y = Mathf.Max(0f, Mathf.Min(mapSize - 1, target.y));
        target.z = Mathf.Max(0f, Mathf.Min(mapSize - 1, target.z));

        // A distance over 0.5 separates a one-cell step from no step. A playerShake below 0.1
        // means the roughly 1.4 s lockout after a blocked move has passed.
        if (Vector3.Distance(target, playerPosition) > 0.5f && playerShake < 0.1f) {
            if (InMap((int)target.x, (int)target.y, (int)target.z, "0")) {
                Vector3 box = boxPosition;
                bool pulled = false;

                // Push: when the target's plane-1 projection lands on the box, the box moves by
                // the same x and z step. For example, a player at (2, 3, 4) moving Right to (3, 3,
                // 4) with the box at (3, 0, 4) gives dx = 1, dz = 0 and next (4, 0, 4). That cell
                // must be inside the grid and 0 on plane 1, or the whole move is cancelled. An Up
                // or Down step over the box gives dx = dz = 0, so the box stays where it is.
                if (boxPlane == 1) {
                    if (box.x == target.x && box.z == target.z) {
                        float dx = box.x - playerPosition.x;
                        float dz = box.z - playerPosition.z;
                        Vector3 next = new Vector3(boxPosition.x + dx, 0f, boxPosition.z + dz);
                        if (next.x < 0f || next.z < 0f || next.x >= mapSize || next.z >= mapSize) {
                            return;
                        }
                        if (tileMap[(int)next.x, (int)next.z, 1] != "0") {
                            return;
                        }
                        boxPosition = next;
                        PlaySound(4);
                    }
                    // Pull: the box must sit one step behind the player on this plane. It then
                    // takes the player's old cell, with its plane's axis zeroed.
                    if (pull) {
                        Vector3 step = target - playerPosition;
                        Vector3 behind = playerPosition - step;
                        if (box.x == behind.x && box.z == behind.z) {
                            boxPosition = playerPosition;
                            boxPosition.y = 0f;
                            pulled = true;
                            PlaySound(4);
                        }
                    }
                }

                // Same push and pull rules on plane 0, where the box moves in y and z with x held
                // at 0.
                if (boxPlane == 0) {
                    if (box.y == target.y && box.z == target.z) {
                        float dy = box.y - playerPosition.y;
                        float dz = box.z - playerPosition.z;
                        Vector3 next = new Vector3(0f, boxPosition.y + dy, boxPosition.z + dz);
                        if (next.y < 0f || next.z < 0f || next.y >= mapSize || next.z >= mapSize) {
                            return;
                        }
                        if (tileMap[(int)next.y, (int)next.z, 0] != "0") {
                            return;
                        }
                        PlaySound(4);
                        boxPosition = next;
                    }
                    if (pull) {
                        Vector3 step = target - playerPosition;
                        Vector3 behind = playerPosition - step;
                        if (box.y == behind.y && box.z == behind.z) {
                            boxPosition = playerPosition;
                            boxPosition.x = 0f;
                            pulled = true;
                            PlaySound(4);
                        }
                    }
                }

                // Same rules on plane 2, where the box moves in x and y with z held at 0.
                if (boxPlane == 2) {
                    if (box.x == target.x && box.y == target.y) {
                        float dx = box.x - playerPosition.x;
                        float dy = box.y - playerPosition.y;
                        Vector3 next = new Vector3(boxPosition.x + dx, boxPosition.y + dy, 0f);
                        if (next.x < 0f || next.y < 0f || next.x >= mapSize || next.y >= mapSize) {
                            return;
                        }
                        if (tileMap[(int)next.x, (int)next.y, 2] != "0") {
                            return;
                        }
                        PlaySound(4);
                        boxPosition = next;
                    }
                    if (pull) {
                        Vector3 step = target - playerPosition;
                        Vector3 behind = playerPosition - step;
                        if (box.x == behind.x && box.y == behind.y) {
                            boxPosition = playerPosition;
                            boxPosition.z = 0f;
                            pulled = true;
                            PlaySound(4);
                        }
                    }
                }

                // A pull with no box behind cancels the step, so pulling away from empty space
                // does nothing.
                if (pull && !pulled) {
                    return;
                }
                playerPosition = target;
                movePlayer(playerPosition);
            } else if (InMapPlane((int)target.x, (int)target.y, (int)target.z, "r")) {
                PlaySound(2);
                foreach (RedKeyObject key in FindObjectsOfType<RedKeyObject>()) {
                    key.Remove();
                    Destroy(key.gameObject);
                }
                foreach (RedDoorObject door in FindObjectsOfType<RedDoorObject>()) {
                    door.Remove();
                    Destroy(door.gameObject);
                }
                playerPosition = target;
                movePlayer(playerPosition);
            } else if (InMapPlane((int)target.x, (int)target.y, (int)target.z, "D")) {
                PlaySound(5);
                SceneManager.ResetScene();
                Debug.Log("Level End");
                foreach (DiamondObject diamond in FindObjectsOfType<DiamondObject>()) {
                    diamond.Remove();
                    Destroy(diamond.gameObject);
                }
                playerPosition = target;
                movePlayer(playerPosition);
            } else if (InMapPlane((int)target.x, (int)target.y, (int)target.z, "g")) {
                PlaySound(2);
                foreach (GreenKeyObject key in FindObjectsOfType<GreenKeyObject>()) {
                    key.Remove();
                    Destroy(key.gameObject);
                }
                foreach (GreenDoorObject door in FindObjectsOfType<GreenDoorObject>()) {
                    door.Remove();
                    Destroy(door.gameObject);
                }
                playerPosition = target;
                movePlayer(playerPosition);
            } else if (InMapPlane((int)target.x, (int)target.y, (int)target.z, "b")) {
                PlaySound(2);
                foreach (BlueKeyObject key in FindObjectsOfType<BlueKeyObject>()) {
                    key.Remove();
                    Destroy(key.gameObject);
                }
                foreach (BlueDoorObject door in FindObjectsOfType<BlueDoorObject>()) {
                    door.Remove();
                    Destroy(door.gameObject);
                }
                playerPosition = target;
                movePlayer(playerPosition);
            } else if (InMapPlane((int)target.x, (int)target.y, (int)target.z, "H")) {
                int holePlane = -1;
                foreach (HoleObject hole in FindObjectsOfType<HoleObject>()) {
                    switch (hole.plane) {
                        case 0:
                            if (target.x == playerPosition.x && hole.x == target.y && hole.y == target.z) {
                                foreach (HoleObject other in FindObjectsOfType<HoleObject>()) {
                                    if (other != hole && other.plane == hole.plane) {
                                        playerPosition = new Vector3(target.x, other.x, other.y);
                                        holePlane = hole.plane;
                                    }
                                }
                            }
                            break;
                        case 1:
                            if (target.y == playerPosition.y && hole.x == target.x && hole.y == target.z) {
                                foreach (HoleObject other in FindObjectsOfType<HoleObject>()) {
                                    if (other != hole && other.plane == hole.plane) {
                                        playerPosition = new Vector3(other.x, target.y, other.y);
                                        holePlane = hole.plane;
                                    }
                                }
                            }
                            break;
                        case 2:
                            if (target.z == playerPosition.z && hole.x == target.x && hole.y == target.y) {
                                foreach (HoleObject other in FindObjectsOfType<HoleObject>()) {
                                    if (other != hole && other.plane == hole.plane) {
                                        playerPosition = new Vector3(other.x, other.y, target.z);
                                        holePlane = hole.plane;
                                    }
                                }
                            }
                            break;
                    }
                }

                // During the fall, only the bar perpendicular to the hole's plane stays visible.
                if (holePlane >= 0) {
                    SetPlayerObjectsActive(false);
                    switch (holePlane) {
                        case 0:
                            rightPlayerObject.SetActive(true);
                            break;
                        case 1:
                            floorPlayerObject.SetActive(true);
                            break;
                        case 2:
                            leftPlayerObject.SetActive(true);
                            break;
                    }
                }

                // The player first walks onto the hole cell, and the animation in Update then
                // moves it to holeAnimationNextPosition. If no hole matched, that position is the
                // cell just left, so the player steps in and is put back.
                holeAnimationPlane = holePlane;
                holeAnimationState = 1;
                holeAnimationNextPosition = playerPosition;
                playerPosition = target;
                movePlayer(playerPosition);
            } else {
                // Blocked: the player shakes for 1.5 s, sound 3 plays, and the marker of each wall
                // whose projection is not 0 rings; for example, a wall code on plane 1 only rings
                // the floor marker. Door and wall codes, and any cell with two non-empty
                // projections, end up here.
                playerShake = 1.5f;
                PlaySound(3);
                int x = (int)target.x;
                int y = (int)target.y;
                int z = (int)target.z;
                if (tileMap[y, z, 0] != "0") {
                    rightPlayerPlaneObject.GetComponent<RingAnimationManager>().PlayAnimation();
                }
                if (tileMap[x, z, 1] != "0") {
                    floorPlayerPlaneObject.GetComponent<RingAnimationManager>().PlayAnimation();
                }
                if (tileMap[x, y, 2] != "0") {
                    leftPlayerPlaneObject.GetComponent<RingAnimationManager>().PlayAnimation();
                }
            }
        }

        UpdatePlayerPosition();
    }

    /// <summary>
    /// True when all three projections of (x, y, z) equal type. The coordinates must lie inside
    /// mapSize.
    /// </summary>
    private bool InMap(int x, int y, int z, string type) {
        return tileMap[y, z, 0] == type && tileMap[x, z, 1] == type && tileMap[x, y, 2] == type;
    }

    /// <summary>
    /// Logs the three projections of a cell in plane order 0, 1, 2.
    /// </summary>
    private void PrintMap(int x, int y, int z) {
        Debug.Log(tileMap[y, z, 0] + " " + tileMap[x, z, 1] + " " + tileMap[x, y, 2]);
    }

    /// <summary>
    /// True when exactly one projection equals type and the other two are 0. With type "0" it
    /// matches the same cells as InMap.
    /// </summary>
    private bool InMapPlane(int x, int y, int z, string type) {
        if (tileMap[y, z, 0] == type && tileMap[x, z, 1] == "0" && tileMap[x, y, 2] == "0") {
            return true;
        }
        if (tileMap[y, z, 0] == "0" && tileMap[x, z, 1] == type && tileMap[x, y, 2] == "0") {
            return true;
        }
        if (tileMap[y, z, 0] == "0" && tileMap[x, z, 1] == "0" && tileMap[x, y, 2] == type) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Grid-to-world conversion for each wall: tile rows run along world -z, and the two side walls
    /// sit half a cell out, at x = -0.5 and z = 0.5.
    /// </summary>
    private Vector3 xyToFloor(float x, float y) {
        return new Vector3(x, 0f, -y);
    }

    private Vector3 xyToRight(float x, float y) {
        return new Vector3(x, y + 0.5f, 0.5f);
    }

    private Vector3 xyToLeft(float x, float y) {
        return new Vector3(-0.5f, x + 0.5f, -y);
    }

    /// <summary>
    /// Reads the map line by line after stripping all spaces. A line with = is a setting, and
    /// size=N sets mapSize and allocates a fresh N by N by 3 tileMap, so it must come before the
    /// rows. A line with - holds one row for each plane, with planes split by - and cells split by
    /// ., and it advances row. The method returns true whenever it finishes, while a missing file
    /// throws.
    /// </summary>
    private bool Load(string fileName) {
        string line;
        int row = 0;
        using (StreamReader reader = new StreamReader(fileName, Encoding.Default)) {
            do {
                line = reader.ReadLine();
                if (line != null) {
                    line = line.Replace(" ", string.Empty);
                    string[] planes = line.Split('-');
                    string[] setting = line.Split('=');

                    if (setting.Length > 1) {
                        switch (setting[0]) {
                            case "size":
                                mapSize = int.Parse(setting[1]);
                                tileMap = new string[mapSize, mapSize, 3];
                                break;
                        }
                    }

                    if (planes.Length > 1) {
                        int plane = 0;
                        foreach (string planeRow in planes) {
                            string[] cells = planeRow.Split('.');
                            int column = 0;
                            foreach (string cell in cells) {
                                switch (plane) {
                                    case 0:
                                        // Plane 0 is stored flipped on both axes and plane 2 on
                                        // the row axis. With mapSize 8, the first cell of the
                                        // first row goes to [7, 7] on plane 0, [0, 0] on plane 1
                                        // and [0, 7] on plane 2. More than mapSize cells or rows
                                        // index out of range and throw, and groups past the third
                                        // are ignored.
                                        tileMap[mapSize - 1 - column, mapSize - 1 - row, plane] = cell;
                                        break;
                                    case 1:
                                        tileMap[column, row, plane] = cell;
                                        break;
                                    case 2:
                                        tileMap[column, mapSize - 1 - row, plane] = cell;
                                        break;
                                }
                                column++;
                            }
                            plane++;
                        }
                        row++;
                    }
                }
            } while (line != null);
            reader.Close();
            return true;
        }
    }

    /// <summary>
    /// Debug dump that logs one line per first index of each plane, with each cell in brackets.
    /// </summary>
    private void ConsoleMap() {
        for (int plane = 0; plane < 3; plane++) {
            for (int x = 0; x < mapSize; x++) {
                string text = string.Empty;
                for (int y = 0; y < mapSize; y++) {
                    text = text + "[" + tileMap[x, y, plane] + "]";
                }
                Debug.Log(text);
            }
        }
    }

    /// <summary>
    /// Returns the first BoxObject that Unity finds in the scene, or null when there is none.
    /// </summary>
    public BoxObject GetBox() {
        BoxObject[] boxes = FindObjectsOfType<BoxObject>();
        if (boxes.Length > 0) {
            return boxes[0];
        }
        return null;
    }

    /// <summary>
    /// Activates the sound object and sets its SoundObject timer to 0.5; the id must be inside
    /// soundList. Update uses 0 when the player appears, 1 while falling into a hole, 2 for keys, 3
    /// for a blocked move, 4 for the box and 5 for a diamond, and movePlayer uses 6 for each step.
    /// </summary>
    private void PlaySound(int id) {
        soundList[id].SetActive(true);
        soundList[id].GetComponent<SoundObject>().timer = 0.5f;
    }
}
