/*
 * Represents left and right moves as two shared instances compared by reference, with a private
 * constructor so no others exist. From captures a lane's index in left, middle, right order, and
 * To compares it with a target given as a LanePosition or a Controller.Position. To returns Right
 * for a higher index, Left for a lower one, and null for the same lane.
 */
using UnityEngine;

public class MovementDirection {
    private MovementDirection() {}

    private static readonly MovementDirection right = new MovementDirection();
    private static readonly MovementDirection left = new MovementDirection();

    public static MovementDirection Right {
        get { return MovementDirection.right; }
    }

    public static MovementDirection Left {
        get { return MovementDirection.left; }
    }

	public static MovementDirectionHelper From(LanePosition fromLane) {
		return new MovementDirectionHelper (fromLane);
	}

	public class MovementDirectionHelper {
		private int fromLaneIndex;

		public MovementDirectionHelper(LanePosition fromLane) {
			this.fromLaneIndex = this.getIndexFromLane(fromLane);
		}

		private static LanePosition[] lanes = {LanePosition.Left, LanePosition.Middle, LanePosition.Right};

		/// <summary>
		/// Same order as lanes, so both overloads share indices.
		/// </summary>
		private static Controller.Position[] oldLanes = {Controller.Position.Left, Controller.Position.Middle, Controller.Position.Right};

		public MovementDirection To(Controller.Position toLane) {
			int toLaneIndex = this.getIndexFromLane (toLane);
			if (toLaneIndex == this.fromLaneIndex)
				return null;
			return toLaneIndex > this.fromLaneIndex ? MovementDirection.right : MovementDirection.left;
		}

		public MovementDirection To(LanePosition toLane) {
			int toLaneIndex = this.getIndexFromLane (toLane);
			if (toLaneIndex == this.fromLaneIndex)
				return null;
			return toLaneIndex > this.fromLaneIndex ? MovementDirection.right : MovementDirection.left;
		}

		/// <summary>
		/// A lane not in the table yields index 3, so To reports it as Right of any lane.
		/// </summary>
		private int getIndexFromLane(LanePosition lanePosition) {
			int index = 0;
			while (index < lanes.Length && lanes [index] != lanePosition)
				index++;
			return index;
		}

		private int getIndexFromLane(Controller.Position lanePosition) {
			int index = 0;
			while (index < oldLanes.Length && oldLanes [index] != lanePosition)
				index++;
			return index;
		}
	}
}
