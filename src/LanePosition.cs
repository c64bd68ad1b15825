/*
 * Models the three road lanes as fixed shared instances, each holding its central X coordinate and
 * two tolerances used while steering into it. Lane changes go through LaneOn, which looks up the
 * current lane in nested dictionaries keyed by direction. Instances are compared by reference, so
 * the constructor is private and only the three statics exist.
 */
using System.Collections.Generic;
using System;

public class LanePosition
{
    private static readonly LanePosition left = new LanePosition(-1.8f, 0.0f, 0.0f);
    private static readonly LanePosition right = new LanePosition(1.8f, 0.0f, 0.0f);
    /// <summary>
    /// Only the middle lane has non-zero thresholds, giving a tolerance band around X = 0.
    /// </summary>
    private static readonly LanePosition middle = new LanePosition(0.0f, 0.25f, 0.15f);

    private float centralLanePosition;
    private float movementThreshold;
    private float rotationThreshold;

    private static float laneSize = 1.8f;

    /// <summary>
    /// Moving left from the left lane maps back to the left lane, so LaneOn returns the same
    /// instance and MovementController makes no move.
    /// </summary>
    private static readonly Dictionary<MovementDirection, LanePosition> availableLanesFromLeft =
        new Dictionary<MovementDirection, LanePosition> {
            { MovementDirection.Right, middle }, { MovementDirection.Left, left } };

    private static readonly Dictionary<MovementDirection, LanePosition> availableLanesFromRight =
        new Dictionary<MovementDirection, LanePosition> {
            { MovementDirection.Right, right }, { MovementDirection.Left, middle } };

    private static readonly Dictionary<MovementDirection, LanePosition> availableLanesFromMiddle =
        new Dictionary<MovementDirection, LanePosition> {
            { MovementDirection.Right, right }, { MovementDirection.Left, left } };

    /// <summary>
    /// Keyed by instance reference; Lanes returns these keys.
    /// </summary>
    private static readonly Dictionary<LanePosition, Dictionary<MovementDirection, LanePosition>> availableLanesFromCurrent =
        new Dictionary<LanePosition, Dictionary<MovementDirection, LanePosition>>  {
            { LanePosition.middle, availableLanesFromMiddle },
            { LanePosition.right, availableLanesFromRight },
            { LanePosition.left, availableLanesFromLeft } };

    private LanePosition(float centralLanePosition, float movementThreshold, float rotationThreshold) {
        this.centralLanePosition = centralLanePosition;
        this.movementThreshold = movementThreshold;
        this.rotationThreshold = rotationThreshold;
    }

    public static LanePosition Left {
        get { return LanePosition.left; }
    }

    public static LanePosition Right {
        get { return LanePosition.right; }
    }

    public static LanePosition Middle {
        get { return LanePosition.middle; }
    }

    public static float LaneSize {
        get { return LanePosition.laneSize; }
    }

    public float CentralLanePosition {
        get { return this.centralLanePosition; }
    }

    public float MovementThreshold {
        get { return this.movementThreshold; }
    }

    public float RotationThreshold {
        get { return this.rotationThreshold; }
    }

    public static LanePosition[] Lanes {
        get {
            // Builds a new array on each call, in dictionary key order, so callers may change it
            // freely.
            LanePosition[] lanes = new LanePosition[availableLanesFromCurrent.Count];
            availableLanesFromCurrent.Keys.CopyTo(lanes,0);
            return lanes;
        }
    }

    public LanePosition LaneOn (MovementDirection direction) {
        // A null direction, which MovementDirection returns for a move to the same lane, yields
        // the current lane.
        if (direction == null)
            return this;
        return availableLanesFromCurrent[this][direction];
    }
}
