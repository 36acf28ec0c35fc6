public class BlueKeyObject : MapObject {
}
