public class HoleObject : MapObject {
}
