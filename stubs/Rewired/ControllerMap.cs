// Stand-in for Rewired.ControllerMap (Rewired input library): one map of a player's controller, with its layout and enabled state.
namespace Rewired
{
    public class ControllerMap
    {
        public readonly ControllerType controllerType;
        public readonly int controllerId;
        public readonly int categoryId;
        public readonly int layoutId;
        public bool enabled = true;

        public ControllerMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId)
        {
            this.controllerType = controllerType;
            this.controllerId = controllerId;
            this.categoryId = categoryId;
            this.layoutId = layoutId;
        }
    }
}
