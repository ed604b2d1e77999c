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
		public const int ENTRANCE = 3;		// door the character comes out of
		public const int EXIT = 4;			// door the character leaves through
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
