/// <summary>
/// アイテム・装備データテーブル
/// </summary>
public partial class gameSystem
{
	/// <summary>
	/// One row per item of item_nam_tbl: 0 kind bits (1 weapon, 2 armour, 4 accessory, 0x10 usable
	/// on the field), 1 rank, 2 effect kind (1..5 heal item_heal_hp_add_tbl[kind - 1]), 3 the
	/// characters who can equip it, one bit each. Weapons are 90..169, armour 170..225,
	/// accessories 226..289. Item 0 heals and item 90 is a weapon; the other rows hold only their
	/// kind.
	/// </summary>
	private int[][] item_dat_tbl = item_dat_tbl_make();

	private static int[][] item_dat_tbl_make()
	{
		int[][] tbl = new int[item_nam_tbl.Length][];
		for (int i = 0; i < tbl.Length; i++)
		{
			if (i >= 90 && i < 170)
				tbl[i] = new int[] { 1, 0, 0, 255 };
			else if (i >= 170 && i < 226)
				tbl[i] = new int[] { 2, 0, 0, 255 };
			else if (i >= 226 && i < 290)
				tbl[i] = new int[] { 4, 0, 0, 255 };
			else
				tbl[i] = new int[] { 0, 0, 0, 0 };
		}
		tbl[0] = new int[] { 0x10, 0, 1, 0 };
		return tbl;
	}

	/// <summary>
	/// scr_hensu base of each equipment slot: 0 weapon, 1 armour, 2 and 3 accessories, 4 the
	/// customised piece, 5 second weapon.
	/// </summary>
	private int[] soubi_idx_tbl = new int[] { 675, 683, 691, 627, 755, 985 };

	/// <summary>
	/// item_list_make group of each menu column: 0 items, 1 equipment, 2 skills.
	/// </summary>
	private int[] item_grp_tbl = new int[] { 0, 1, 2 };

	/// <summary>
	/// Per character (and per weapon rank): variable index, minimum value, weapon item. Index 0
	/// means no condition.
	/// </summary>
	private int[][] soubi_wep_chk_tbl = new int[][]
	{
		new int[] { 0, 0, 0 },
		new int[] { 0, 0, 0 },
		new int[] { 0, 0, 0 },
		new int[] { 0, 0, 0 },
	};

	/// <summary>
	/// HP and SP healed by the effect kinds from 14, row 0 HP, row 1 SP.
	/// </summary>
	private short[][] item_heal_hmp_add_tbl = new short[][]
	{
		new short[] { 30, 100, 300, 1000, 9999 },
		new short[] { 10, 30, 100, 300, 999 },
	};
}
