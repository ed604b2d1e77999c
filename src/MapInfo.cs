using System;

namespace MapGm {
	/// <summary>
	/// One piece of a level, at a grid point (row up, column right). Saved by DataUtil.SaveMap.
	/// </summary>
	[Serializable]
	public class MapInfo {
		public const int GROUND = 0;
		public const int DOMINO = 1;
		public const int LADDER = 2;
		public const int IN_DOOR = 3;		// entrance
		public const int OUT_DOOR = 4;		// exit
		public const int FIX_STICK = 5;		// wall that turns a stick round

		public int type;
		public int row;
		public int col;
		public StickControl.StickType stickType;
		public bool moveNo;
		public bool pushNo;

		public MapInfo(int type, int row, int col) {
			this.type = type;
			this.row = row;
			this.col = col;
		}
	}
}
