/// <summary>
/// Sets the inherited translation target to the player's hand position at Start.
/// </summary>
public class TA_FlyTowardsPlayer : TA_TranslateObj2Obj {

    void Start() {
        TransformToTranslateTo = Player_Manager.Instance.HandPosition;
    }
}
