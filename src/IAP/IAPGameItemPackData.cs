namespace IAP
{
	/// <summary>
	/// One entry of an item pack: count pieces of one game item.
	/// </summary>
	public class IAPGameItemPackData
	{
		public GameItemID itemID;
		public int count;
	}
}
