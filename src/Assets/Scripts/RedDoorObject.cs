public class RedDoorObject : MapObject {
}
