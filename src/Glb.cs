namespace Glb
{
	public class Def
	{
		// Frame rates: the field and menus, and the battle (paint_sub switches at 34 and 47).
		public const int FPS = 30;
		public const int BFPS = 60;

		// Blend kinds of the 2D fills.
		public const int SPR_BLEND_NORMAL = 0;
		public const int SPR_BLEND_ADD = 1;
		public const int SPR_BLEND_YOKO = 2;

		// Steps of map_img_set, in the order the map load runs them.
		public const int IMG_MAP_SET_FONT = 0;
		public const int IMG_MAP_SET_JYOU = 1;
		public const int IMG_MAP_SET_HIJYOU = 2;
		public const int IMG_MAP_SET_HIJYOU2 = 3;
	}

	public class Wk
	{
		// The running game, set by gameSystem's start.
		public static gameSystem game_system;
	}
}
