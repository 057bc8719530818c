/*
 * Save condition met when the player stands near any active light-beam crystal ball. The balls are
 * found once in Start, so balls created later are never checked.
 */
using UnityEngine;

public class SaveCondition_PlayerIsNearLightBeam : SaveCondition_Base
{
    public float MaxDistanceToLightBeamForCheckpointToBeValid = 1.5f;
    private CrystalBall[] _allLightBeamCrystalBallsInScene;
    private Transform _playerTransform;

    /*** UNITY METHODS ***/

    void Start()
    {
        _playerTransform = Player_Manager.Instance.Common.PlayerBodyTransform;
        _allLightBeamCrystalBallsInScene = GameObject.FindObjectsOfType<CrystalBall>();
    }

    public override bool ConditionIsMet()
    {
        // Returns true at the first match. An empty array gives false.
        for (int i = 0; i < _allLightBeamCrystalBallsInScene.Length; i++)
        {
            float distance = StaticHelperClass.CalculateDistance(_allLightBeamCrystalBallsInScene[i].gameObject.transform.position, _playerTransform.position);

            // The check is inclusive, so a distance of exactly 1.5 with the default value passes.
            if (_allLightBeamCrystalBallsInScene[i].Active && distance <= MaxDistanceToLightBeamForCheckpointToBeValid)
            {
                return true;
            }
        }

        return false;
    }

    public override string ErrorMessageWhenConditionIsNotMet()
    {
        return "Player is not close to a connected lightbeam";
    }
}
