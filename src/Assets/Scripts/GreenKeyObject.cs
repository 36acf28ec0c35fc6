public class GreenKeyObject : MapObject {
}
