public class DiamondObject : MapObject {
}
