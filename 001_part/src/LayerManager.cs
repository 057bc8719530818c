/// <summary>
/// The names of the tags and layers the code sets and compares against.
/// </summary>
public static class LayerManager
{
    #region Tags
    /// <summary>
    /// Each string has to match a tag defined in the project's Tags and Layers settings exactly,
    /// case included.
    /// </summary>
    public const string PLAYER_TAG = "Player";
    public const string PLAYER_TRIGGER_TAG = "PlayerTrigger";
    public const string KILLZONE_TAG = "Killzone";
    public const string CHECKPOINT_TAG = "Checkpoint";
    public const string TITLE_LOGO_TAG = "TitleLogo";
    public const string GLOBAL_SECTR_MANAGER = "GlobalSectrManager";
    #endregion

    #region Layers
    /// <summary>
    /// Converted to an index with LayerMask.NameToLayer, a name that is not defined in the project
    /// gives -1.
    /// </summary>
    public const string DEFAULT_LAYER = "Default";
    public const string DEFAULT_NOSHADOW_LAYER = "DefaultNoShadow";
    /// <summary>
    /// Same text as PLAYER_TRIGGER_TAG; tags and layers are separate lists in Unity, so both have
    /// to exist.
    /// </summary>
    public const string PLAYER_TRIGGER_LAYER = "PlayerTrigger";
    public const string TRIGGER_LAYER = "Trigger";
    public const string KILLZONE_LAYER = "Killzone";
    public const string CHECKPOINT_LAYER = "Checkpoint";
    public const string LIGHT_COLLIDER_LAYER = "LightCollider";
    public const string PHOTON_CONNECTOR_CRYSTAL_BALL_LAYER = "PhotonConnectorCrystalBall";
    /// <summary>
    /// Holds a layer name, not a mask value.
    /// </summary>
    public const string ZONE_WHERE_OBJECTS_CANT_BE_PLACED_LAYERMASK = "ZoneWhereObjectsCantBePlaced";
    #endregion
}
