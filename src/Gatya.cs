using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ演出
/// The lottery's result object: Init places it on screen with its opening effect, the draws are
/// added with SetItemList, StartAnimation plays the reveal and EndAnimation cuts it short. The
/// results are shown in two rows, the first holding the larger half.
/// </summary>
public class Gatya
{
	public class Item
	{
		public int Rarity;
		public int ItemID;
		public string text = "";

		public Item(int rarity, int itemID)
		{
			Rarity = rarity;
			ItemID = itemID;
		}
	}

	public class Object : MonoBehaviour
	{
		/// <summary>
		/// Frames the reveal plays before it ends by itself.
		/// </summary>
		private const int ANIMATION_FRAME = 120;

		private const int RESULT_STEP_X = 150;
		private const int RESULT_W = 100;
		private const int RESULT_OFS_Y0 = -240;
		private const int RESULT_OFS_Y1 = 140;

		/// <summary>
		/// True once the reveal has ended, by itself or through EndAnimation.
		/// </summary>
		public bool endAnimation = false;

		/// <summary>
		/// True once EndAnimation has put the results in their final state.
		/// </summary>
		public bool endFlag = false;

		/// <summary>
		/// Result under the cursor.
		/// </summary>
		public int select = 0;

		public int effect = 0;

		private List<Item> _list = new List<Item>();

		private bool _play = false;

		private int _frame = 0;

		public static Gatya.Object Init(int x, int y, int effect)
		{
			GameObject obj = new GameObject("Gatya");
			obj.transform.position = new Vector3((float)x, (float)y, 0f);
			Gatya.Object gatya = obj.AddComponent<Gatya.Object>();
			gatya.effect = effect;
			return gatya;
		}

		public void SetItemList(Item item)
		{
			_list.Add(item);
		}

		public List<Item> GetList()
		{
			return _list;
		}

		public void StartAnimation()
		{
			_play = true;
			_frame = 0;
			endAnimation = false;
			endFlag = false;
			select = 0;
		}

		public void EndAnimation()
		{
			_play = false;
			endAnimation = true;
			endFlag = true;
		}

		private void Update()
		{
			if (!_play)
			{
				return;
			}
			_frame++;
			if (_frame >= ANIMATION_FRAME)
			{
				_play = false;
				endAnimation = true;
			}
		}

		/// <summary>
		/// Left edge of result idx in a row centred on center_x.
		/// </summary>
		public int GetResultPosX(int idx, int center_x)
		{
			int half = _list.Count / 2 + _list.Count % 2;
			int col = idx;
			int num = half;
			if (idx >= half)
			{
				col = idx - half;
				num = _list.Count - half;
			}
			return center_x - num * RESULT_STEP_X / 2 + col * RESULT_STEP_X + (RESULT_STEP_X - RESULT_W) / 2;
		}

		/// <summary>
		/// Top edge of result idx: the first row above center_y, the second below it.
		/// </summary>
		public int GetResultPosY(int idx, int center_y)
		{
			int half = _list.Count / 2 + _list.Count % 2;
			if (idx < half)
			{
				return center_y + RESULT_OFS_Y0;
			}
			return center_y + RESULT_OFS_Y1;
		}

		public void Destroy()
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
