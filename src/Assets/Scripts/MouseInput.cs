using UnityEngine;

public static class MouseInput {

    public enum Direction {
        None,
        Right,
        Forwards,
        Up,
        Left,
        Backwards,
        Down
    }

    private const float minimumLength = 20f;

    // The 60-degree sectors of the screen, counter-clockwise from 0 degrees (screen right).
    private static readonly Direction[] sectors = {
        Direction.Forwards, Direction.Up, Direction.Left, Direction.Backwards, Direction.Down, Direction.Right
    };

    private static int pressButton = -1;

    private static Vector3 pressPosition;

    private static bool pull;

    public static Direction GetMove() {
        for (int button = 0; button < 2; button++) {
            if (Input.GetMouseButtonDown(button)) {
                pressButton = button;
                pressPosition = Input.mousePosition;
            }
        }
        if (pressButton < 0 || !Input.GetMouseButtonUp(pressButton)) {
            return Direction.None;
        }
        pull = pressButton == 1;
        pressButton = -1;
        Vector3 drag = Input.mousePosition - pressPosition;
        if (Vector3.Distance(drag, Vector3.zero) < minimumLength) {
            return Direction.None;
        }
        float angle = Mathf.Atan2(drag.y, drag.x) * Mathf.Rad2Deg;
        return sectors[(int)((angle + 360f) % 360f / 60f)];
    }

    public static bool GetPull() {
        return pull;
    }
}
