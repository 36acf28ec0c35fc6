public class RedKeyObject : MapObject {
}
