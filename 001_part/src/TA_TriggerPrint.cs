/*
 * Logs a configurable message under the trigger debug category when fired and returns no delay.
 */
using UnityEngine;

public class TA_TriggerPrint : TriggerAction
{
    #region Variables (serialized)

    public string MessageToPrint = "[dummy print]";
    #endregion variables

    public override float Trigger()
    {
        #region Debug

        CustomDebug.Log(MessageToPrint, DebugType.Triggers, this);

        #endregion debug

        return 0f;
    }
}
