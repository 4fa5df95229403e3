/// <summary>
/// ストア連携
/// The game's connection to the Steam store, the ConsumerCommerce that the premium shop and the
/// options ask. What the player has bought is read in two steps (LoadBuyItem asks, GetCommerce
/// takes the answer), and the point checkout is opened with DisplayShop and closed with
/// FinishShop, which gives the points sold. The store itself is BillingService.
/// </summary>
public partial class gameSystem
{
	public class CSteamCommerce
	{
		/// <summary>
		/// Store items the game asks about: the options sold in the store.
		/// </summary>
		private const int ITEM_MAX = 7;

		private bool _japan;

		private bool[] _buyItem = new bool[ITEM_MAX];

		private bool _loadBuyItem = false;

		private bool _displayShop = false;

		private bool _finishShop = false;

		private int _buyPoint = 0;

		public CSteamCommerce(bool aJapan)
		{
			_japan = aJapan;
		}

		public void LoadBuyItem()
		{
			_loadBuyItem = true;
		}

		/// <summary>
		/// True while a LoadBuyItem request has not been taken by GetCommerce.
		/// </summary>
		public bool IsLoadBuyItem()
		{
			return _loadBuyItem;
		}

		public void GetCommerce()
		{
			if (!_loadBuyItem)
			{
				return;
			}
			for (int i = 0; i < ITEM_MAX; i++)
			{
				_buyItem[i] = BillingService.IsBought(i);
			}
			_loadBuyItem = false;
		}

		public bool IsBuyItem(int aItemNum)
		{
			if (aItemNum < 0 || aItemNum >= ITEM_MAX)
			{
				return false;
			}
			return _buyItem[aItemNum];
		}

		/// <summary>
		/// true opens the store's point checkout; its answer is kept until FinishShop.
		/// </summary>
		public void DisplayShop(bool aDisplay)
		{
			_displayShop = aDisplay;
			_finishShop = false;
			_buyPoint = 0;
			if (aDisplay)
			{
				_buyPoint = BillingService.Checkout();
				_finishShop = true;
			}
		}

		public bool IsDisplayShop()
		{
			return _displayShop;
		}

		public bool IsFinishShop()
		{
			return _finishShop;
		}

		/// <summary>
		/// Closes the checkout and returns the points sold there (0 when it was not paid).
		/// </summary>
		public int FinishShop()
		{
			int point = _buyPoint;
			_displayShop = false;
			_finishShop = false;
			_buyPoint = 0;
			return point;
		}
	}
}
