public class BlueDoorObject : MapObject {
}
