/*
 * Counts rounds in which the player touches both PointA and PointB while WallChecker does not
 * overlap WallCollider, and grants the MovingWall achievement once the count exceeds
 * RUN_COUNT_RECORD. Every Update checks validity first: a wall overlap, or a death reported
 * through OnDying, sets the count back to zero. A completed round clears only the touch flags and
 * keeps the count.
 */
using UnityEngine;

public class MovingWallAchievement : MonoBehaviour
{
    [Header("Settings")]
    public BoxCollider WallChecker;
    public BoxCollider WallCollider;
    public BoxCollider PointA;
    public BoxCollider PointB;

    [Header("Runcount")]
    [ReadOnly]
    public int RunCount;
    /// <summary>
    /// RunCount must be strictly greater than this value, so the seventh round grants the
    /// achievement.
    /// </summary>
    private const int RUN_COUNT_RECORD = 6;

    private bool _hasTouchedA;
    private bool _hasTouchedB;

    private void OnEnable()
    {
        Player_Behavior_Respawn.OnDying += ResetAllOnDeath;
    }

    private void OnDisable()
    {
        Player_Behavior_Respawn.OnDying -= ResetAllOnDeath;
    }

    private void Update()
    {
        if (RunIsValid())
        {
            CheckIfHaveTouchedBothPoints();
        }
    }

    private void CheckIfHaveTouchedBothPoints()
    {
        if (LightChecker.CheckIfCollidersOverlap(Player_Manager.Instance.Common.PlayerCollider, PointA))
        {
            _hasTouchedA = true;
        }

        if (LightChecker.CheckIfCollidersOverlap(Player_Manager.Instance.Common.PlayerCollider, PointB))
        {
            _hasTouchedB = true;
        }

        // The points can be touched in either order and across different frames.
        if (_hasTouchedA && _hasTouchedB)
        {
            HasMadeFullRound();
        }
    }

    private void HasMadeFullRound()
    {
        RunCount++;

        if (RunCount > RUN_COUNT_RECORD)
        {
            RecordHasBeenBeaten();
        }

        Reset(false);
    }

    private void RecordHasBeenBeaten()
    {
        Player_Manager.Instance.Common.AchievementManager.TriggerAchievement(AchievementData.AchievementName.MovingWall);
        // Deactivating the object stops Update and, through OnDisable, removes the death
        // subscription, so the achievement is granted only once.
        gameObject.SetActive(false);
    }

    private void ResetAllOnDeath()
    {
        Reset(true);
    }

    private void Reset(bool resetTotalCount)
    {
        _hasTouchedA = false;
        _hasTouchedB = false;
        if (resetTotalCount)
        {
            RunCount = 0;
        }
    }

    /// <summary>
    /// An overlap makes the run invalid: the count and flags are reset and the touch checks are
    /// skipped for this frame.
    /// </summary>
    private bool RunIsValid()
    {
        bool valid = LightChecker.CheckIfCollidersOverlap(WallChecker, WallCollider);
        if (valid)
        {
            Reset(true);
        }
        return !valid;
    }
}
