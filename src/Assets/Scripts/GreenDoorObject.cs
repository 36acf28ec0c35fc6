public class GreenDoorObject : MapObject {
}
