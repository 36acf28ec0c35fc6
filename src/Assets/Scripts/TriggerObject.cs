public class TriggerObject : MapObject {
}
