// Stand-in for the Steam store's billing service (its checkout and the record of what a player
// has bought). The store is not rebuilt: it answers unpaid. Nothing is bought and no points are
// granted, unless a test's own call to SetPaidForTest says otherwise.
public static class BillingService
{
	private static bool paid = false;
	private static int paidPoints = 0;

	/// <summary>For tests only: makes the checkout answer paid with the given points, and every
	/// item read as bought. SetPaidForTest(false, 0) puts the store back to unpaid.</summary>
	public static void SetPaidForTest(bool isPaid, int points)
	{
		paid = isPaid;
		paidPoints = points;
	}

	/// <summary>Opens the store's checkout and returns the points bought there; 0 means the
	/// purchase was not paid.</summary>
	public static int Checkout()
	{
		return paid ? paidPoints : 0;
	}

	/// <summary>Whether the player owns the store item itemNum.</summary>
	public static bool IsBought(int itemNum)
	{
		return paid;
	}
}
