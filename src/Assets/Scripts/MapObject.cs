using UnityEngine;

public class MapObject : MonoBehaviour {

    public int x;

    public int y;

    public int i;

    public void SetMap(int x, int y, int i) {
        this.x = x;
        this.y = y;
        this.i = i;
    }

    public void Remove() {
        GameManager.tileMap[x, y, i] = "0";
    }
}
