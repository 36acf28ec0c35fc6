using UnityEngine;

public class MapObject : MonoBehaviour {

    public int x;

    public int y;

    public int plane;

    public void SetMap(int x, int y, int plane) {
        this.x = x;
        this.y = y;
        this.plane = plane;
    }

    public void Remove() {
        GameManager.tileMap[x, y, plane] = "0";
    }
}
